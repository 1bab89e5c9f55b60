/*
 * Builds utility abilities from static data: the generic base factory constructs the class whose
 * UtilityAbilityTypeAttribute matches the data's ability type, keyed through
 * GetInputTypeFromAttribute, and the new instance then loads its own values.
 */
using DalreDex.StaticData;
using DalreDex.Core;
using DalreDex.Core.Factory;

namespace DalreDex.Dungeon.UtilityAbility
{
    public class UtilityAbilityFactory : AttributeTypeFactory<UtilityAbilityFactory, UtilityAbilityTypeAttribute, EUtilityAbilityType, UtilityAbilityBase>
    {
        public UtilityAbilityFactory()
        {
        }

        public static UtilityAbilityBase CreateFromStaticData( UtilityAbilityData a_UtilityAbilityData )
        {
            var newinstance = Construct( a_UtilityAbilityData.AbilityType );
            newinstance.LoadFromStaticData( a_UtilityAbilityData );
            return newinstance;
        }

        protected override EUtilityAbilityType GetInputTypeFromAttribute( UtilityAbilityTypeAttribute a_Attribute )
        {
            return a_Attribute.AbilityType;
        }
    }
}
