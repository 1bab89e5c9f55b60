/*
 * Base for static data types, each of which reads itself through a StaticDataSerializer.
 */
namespace DalreDex.StaticData
{
    public abstract class StaticDataStructure
    {
        #region Methods (1) 

        public abstract void Deserialize(StaticDataSerializer a_Serializer);

        #endregion Methods 
    }
}
