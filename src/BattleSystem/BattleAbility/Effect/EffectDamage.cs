using DalreDex.StaticData;

namespace DalreDex.BattleSystem.BattleAbility.Effect
{
    /// <summary>
    /// The attribute registers this class with EffectFactory under the damage type.
    /// </summary>
    [EffectType(EEffectType.Damage)]
    //! Effect that inflicts spell damage to the target
    public class EffectDamage : EffectBase
    {
        //! Constructor
        public EffectDamage()
        {

        }

        //! Damage amount dealt per application
        public float DamageAmount { get; private set; }

        //! Initialize from static data
        protected override void OnInitialize(BattleAbilityEffectData a_StaticData)
        {
            base.OnInitialize(a_StaticData);

            DamageAmount = a_StaticData.Attributes.GetValue<float>(EBattleAbilityAttribute.Amount);
        }

        //! Apply the effect on the battle unit
        public override void ApplyEffects(Unit.BattleUnit a_SourceUnit, TargetFilter.TargetList a_TargetList)
        {
            foreach (var target in a_TargetList)
            {
                // Entries for empty tiles have no unit and are skipped.
                if (target.TargetUnit != null)
                {
                    target.TargetUnit.Statistics.DealSpellDamage(a_SourceUnit, DamageAmount);
                }
            }
        }

        //! Count the amount of "damage" effects on one specific creature
        public override void CountNumEffects(BattleAbilityRawUnitEffects a_UnitEffects)
        {
            a_UnitEffects.NumDamageEffects++;
        }

        //! Append an effect string given a unit effect context
        public override void ApplyRawEffects(RawAbilityEffect a_EffectEntry)
        {
            // Added, not assigned, so several damage effects, or repeated ticks, sum into one
            // total.
            a_EffectEntry.Damage += DamageAmount;
        }
    }
}
