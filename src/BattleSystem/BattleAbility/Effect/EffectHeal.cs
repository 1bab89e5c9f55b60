using DalreDex.StaticData;

namespace DalreDex.BattleSystem.BattleAbility.Effect
{
    /// <summary>
    /// The attribute registers this class with EffectFactory under the heal type.
    /// </summary>
    [EffectType(EEffectType.Heal)]
    //! Effect that heals HP to the target
    public class EffectHeal : EffectBase
    {
        //! Constructor
        public EffectHeal()
        {

        }

        //! Heal amount per application
        public float HealAmount { get; private set; }

        //! Initialize from static data
        protected override void OnInitialize(BattleAbilityEffectData a_StaticData)
        {
            base.OnInitialize(a_StaticData);

            HealAmount = a_StaticData.Attributes.GetValue<float>(EBattleAbilityAttribute.Amount);
        }

        //! Apply the effect on the battle unit
        public override void ApplyEffects(Unit.BattleUnit a_SourceUnit, TargetFilter.TargetList a_TargetList)
        {
            foreach (var target in a_TargetList)
            {
                // Entries for empty tiles have no unit and are skipped.
                if (target.TargetUnit != null)
                {
                    target.TargetUnit.Statistics.Heal(a_SourceUnit, HealAmount);
                }
            }
        }

        //! Count the amount of "heal" effects on one specific creature
        public override void CountNumEffects(BattleAbilityRawUnitEffects a_UnitEffects)
        {
            a_UnitEffects.NumHealEffects++;
        }

        //! Append an effect string given a unit effect context
        public override void ApplyRawEffects(RawAbilityEffect a_EffectEntry)
        {
            // Heal amounts accumulate across effects and ticks.
            a_EffectEntry.Heal += HealAmount;
        }
    }
}
