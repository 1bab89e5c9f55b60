/*
 * Builds EffectBase instances from an EEffectType, as EffectTileDamageOverTime does for its
 * additional effects.
 */
using DalreDex.Core.Factory;


namespace DalreDex.BattleSystem.BattleAbility.Effect
{
    //! Battle Ability Effect factory
    public class EffectFactory : AttributeTypeFactory<EffectFactory, EffectTypeAttribute, EEffectType, EffectBase>
    {
        /// <summary>
        /// The key is read from each class's EffectTypeAttribute.
        /// </summary>
        protected override EEffectType GetInputTypeFromAttribute(EffectTypeAttribute a_Attribute)
        {
            return a_Attribute.EffectID;
        }
    }
}
