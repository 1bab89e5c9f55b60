using DalreDex.BattleSystem.BattleAbility.EffectVisual;
using DalreDex.BattleSystem.Grid;
using DalreDex.BattleSystem.TargetFilter;
using DalreDex.BattleSystem.Unit;
using DalreDex.Core;
using DalreDex.StaticData;


namespace DalreDex.BattleSystem.BattleAbility.Effect
{
    //! Base class of any effect. 
    public abstract class EffectBase
    {
        //! Visualization attached to this effect
        private EffectVisualBase[] m_EffectVisuals;

        //! Type of this effect instance
        public EEffectType EffectType { get; private set; }

        //! (optional) Target filter collection
        public TargetFilterCollection TargetFilterCollection { get; private set; }

        //! Area of effect radius (0 = self only, 1 = neighbours etc.) 
        public int AreaOfEffect { get; private set; }

        //! Initialize this effect instance
        public void InitializeFromStaticData(BattleAbilityEffectData a_StaticData)
        {
            // Reset first, so a re-initialized effect without filters does not keep a collection
            // from earlier data.
            TargetFilterCollection = null;

            EffectType = a_StaticData.EffectType;
            // This is read for every effect type, so the static data must supply an area of effect
            // even for effects that do not use it.
            AreaOfEffect = a_StaticData.Attributes.GetValue<int>(EBattleAbilityAttribute.AreaOfEffect);

            // Filters are optional; when they are absent, ApplyTargetFilters passes lists through
            // unchanged.
            if (a_StaticData.TargetFilters != null)
            {
                TargetFilterCollection = new TargetFilterCollection();
                TargetFilterCollection.Initialize(a_StaticData.TargetFilters);
            }

            // Without visuals, m_EffectVisuals stays null and ApplyVisuals does nothing.
            if (a_StaticData.Visuals != null)
            {
                m_EffectVisuals = new EffectVisualBase[a_StaticData.Visuals.Length];
                for (int i = 0; i < a_StaticData.Visuals.Length; ++i)
                {
                    BattleAbilityEffectData.VisualDefinition visualAttributes = a_StaticData.Visuals[i];
                    var visualInstance = EffectVisual.EffectVisualFactory.Construct(visualAttributes.VisualType);
                    visualInstance.Initialize(visualAttributes);

                    m_EffectVisuals[i] = visualInstance;
                }
            }

            // Subclass setup runs last, so overrides can rely on the base fields above being set.
            OnInitialize(a_StaticData);
        }

        //! Virtual that effect implementations can use to initialize their own data
        //! from static data
        protected virtual void OnInitialize(BattleAbilityEffectData a_StaticData)
        {
        }

        //! Create a target list based on the given context and the effect's target center
        public TargetList CreateTargetList(TargetFilterContext a_Context, AxialCoordinate a_CenterPosition)
        {
            // This builds every tile within the radius of the center, for example a radius of 1
            // gives the center tile and its six neighbours.
            TargetList targetList = TargetList.CreateTargetListForArea(MonoSingleton<BattleManager>.GetInstance().Grid, a_CenterPosition, AreaOfEffect);

            return ApplyTargetFilters(a_Context, targetList);
        }

        //! Filter a given target list using a center point for the effect and an existing target list
        public TargetList FilterTargets(TargetFilterContext a_Context, AxialCoordinate a_CenterPosition, TargetList a_InitialTargetList)
        {
            TargetList targetList = new TargetList();
            foreach (TargetEntry current in a_InitialTargetList)
            {
                // Targets are kept when their hex distance from the center is at most the radius,
                // so 0 keeps only the center tile.
                if (HexGrid.GetHexDistance(current.TargetGridCoordinate, a_CenterPosition) <= AreaOfEffect)
                {
                    targetList.AddTarget(current);
                }
            }
            return ApplyTargetFilters(a_Context, targetList);
        }

        //! Count the effects of this effect in the given unit effect context
        public abstract void CountNumEffects(BattleAbilityRawUnitEffects a_UnitEffects);

        //! Add the raw effects of this effect to the given effect entry
        public abstract void ApplyRawEffects(RawAbilityEffect a_EffectEntry);

        //! Filter target list through target filters
        private TargetList ApplyTargetFilters(TargetFilterContext a_Context, TargetList a_TargetList)
        {
            if (TargetFilterCollection != null)
            {
                // The filter collection returns a new list that replaces the input; callers must
                // use the returned list.
                a_TargetList = TargetFilterCollection.FilterTargets(a_Context, a_TargetList);
            }
            return a_TargetList;
        }

        //! Apply visuals using the given a target list
        public void ApplyVisuals(TargetList a_TargetList)
        {
            if (m_EffectVisuals != null)
            {
                foreach (var visual in m_EffectVisuals)
                {
                    visual.ApplyVisual(a_TargetList);
                }
            }
        }

        //! Apply the effect on the battle unit
        public abstract void ApplyEffects(BattleUnit a_SourceUnit, TargetList a_TargetList);
    }
}
