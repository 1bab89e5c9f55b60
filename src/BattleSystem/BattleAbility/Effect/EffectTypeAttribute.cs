using System;


namespace DalreDex.BattleSystem.BattleAbility.Effect
{
    //! Attribute that defines the effect type (used by the EffectFactory as rtti)
    [AttributeUsage(AttributeTargets.Class)]
    public sealed class EffectTypeAttribute : Attribute
    {
        public EffectTypeAttribute(EEffectType a_EffectID)
        {
            // Each effect class must carry exactly one type, and the factory keys the class by it.
            EffectID = a_EffectID;
        }

        public EEffectType EffectID { get; set; }
    }
}
