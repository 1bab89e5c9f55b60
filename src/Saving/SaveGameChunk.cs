/*
 * Base for one section of a save game. LoadFrom must read fields in the same order that SaveTo
 * writes them.
 */
using DalreDex.Core.Serialization;

namespace DalreDex.Saving
{
    public abstract class SaveGameChunk
    {
        public abstract void LoadFrom(SavableObjectSerializer a_Serializer);

        public abstract void SaveTo(SavableObjectSerializer a_Serializer);
    }
}
