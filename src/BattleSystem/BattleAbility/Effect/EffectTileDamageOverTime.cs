using DalreDex.StaticData;
using DalreDex.BattleSystem.Grid;
using DalreDex.BattleSystem.TargetFilter;
using System.Collections.Generic;
using UnityEngine;


namespace DalreDex.BattleSystem.BattleAbility.Effect
{
    /// <summary>
    /// The attribute registers this class with EffectFactory under the tile-effect-over-time type.
    /// </summary>
    [EffectType(EEffectType.TileEffectOverTime)]
    //! Creates battle effect over time instances that will occupy a specific amount of tiles on the battle grid
    //! and apply a set of effects to each entered and remaining unit in a specific tick cycle
    public class EffectTileDamageOverTime : EffectBase
    {
        //! Effects applied by the effect over time instance each tick
        private EffectBase[] m_AdditionalEffects;

        //! Lifetime of the effect over time instance in seconds
        private float m_EffectLifeTime;

        //! Seconds between each application of the additional effects
        private float m_EffectTickRate;

        //! Constructor
        public EffectTileDamageOverTime()
        {
        }

        //! Initialize from static data
        protected override void OnInitialize(BattleAbilityEffectData a_StaticData)
        {
            base.OnInitialize(a_StaticData);

            // The nested effects are built through the same factory and initialized from their own
            // static data, so they can nest further.
            var effects = a_StaticData.Attributes.GetValue<BattleAbilityEffectData[]>(EBattleAbilityAttribute.AdditionalEffect);
            m_AdditionalEffects = new EffectBase[effects.Length];

            for (int i = 0; i < effects.Length; ++i)
            {
                m_AdditionalEffects[i] = Core.Factory.AttributeTypeFactory<EffectFactory, EffectTypeAttribute, EEffectType, EffectBase>.Construct(effects[i].EffectType);
                m_AdditionalEffects[i].InitializeFromStaticData(effects[i]);
            }

            // Both values must be present; a tick rate of zero or less is also rejected later by
            // the instance's Initialize assert.
            Core.Assert.Check(a_StaticData.Attributes.HasValue(EBattleAbilityAttribute.LifeTime), "Lifetime must be specified for Effect over Time effect");
            Core.Assert.Check(a_StaticData.Attributes.HasValue(EBattleAbilityAttribute.TickRate), "TickRate must be specified for Effect over Time effect");

            m_EffectLifeTime = a_StaticData.Attributes.GetValue<float>(EBattleAbilityAttribute.LifeTime);            
            m_EffectTickRate = a_StaticData.Attributes.GetValue<float>(EBattleAbilityAttribute.TickRate);
        }

        //! Apply the effect on the battle unit
        public override void ApplyEffects(Unit.BattleUnit a_SourceUnit, TargetFilter.TargetList a_TargetList)
        {
            // Instantiate a effect over time instance
            List<AxialCoordinate> coordinates = new List<AxialCoordinate>();
            foreach (TargetEntry entry in a_TargetList)
            {
                coordinates.Add(entry.TargetGridCoordinate);
            }
            CoordinateList coordinateList = new CoordinateList(coordinates);

            // The instance is only initialized here; it reads the grid and subscribes to events in
            // OnStart, which runs after this.
            var effectoverTimeInstance = BattleEntity.CreateEntity<BattleAbilityTileEffectOverTimeInstance>();
            effectoverTimeInstance.Initialize(coordinateList, m_EffectLifeTime, m_EffectTickRate, m_AdditionalEffects, a_SourceUnit);
        }

        //! Count the effects of all additional effects
        public override void CountNumEffects(BattleAbilityRawUnitEffects a_UnitEffects)
        {
            // Each nested effect is counted once, not once per tick.
            foreach (EffectBase effect in m_AdditionalEffects)
            {
                effect.CountNumEffects(a_UnitEffects);
            }
        }

        //! Append an effect string given a unit effect context
        public override void ApplyRawEffects(RawAbilityEffect a_EffectEntry)
        {
            // Floor gives the number of whole ticks in the lifetime, for example a lifetime of 5
            // with a tick rate of 2 gives 2. The live instance may tick a different number of
            // times, because it uses strict comparisons.
            int numIterations = Mathf.FloorToInt(m_EffectLifeTime / m_EffectTickRate);


            foreach (EffectBase effect in m_AdditionalEffects)
            {
                for (int i = 0; i < numIterations; ++i)
                {
                    effect.ApplyRawEffects(a_EffectEntry);
                }
            }
            
        }
    }
}
