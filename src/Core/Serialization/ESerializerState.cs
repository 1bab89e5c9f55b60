/*
 * Serializer direction: Write is the zero default, Unknown comes last.
 */
namespace DalreDex.Core.Serialization
{
    public enum ESerializerState {
        Write,
        Read,
        Unknown
    }
}
