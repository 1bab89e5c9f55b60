/*
 * Class attribute that tags an ability class with its EUtilityAbilityType; UtilityAbilityFactory
 * reads it to map each type to its class.
 */
using System;

using DalreDex.Core.Factory;
using DalreDex.StaticData;

namespace DalreDex.Dungeon.UtilityAbility
{
    [AttributeUsage( AttributeTargets.Class )]
    public class UtilityAbilityTypeAttribute : Attribute
    {
        public UtilityAbilityTypeAttribute( EUtilityAbilityType a_AbilityType )
        {
            AbilityType = a_AbilityType;
        }

        public EUtilityAbilityType AbilityType
        {
            get;
            private set;
        }
    }
}
