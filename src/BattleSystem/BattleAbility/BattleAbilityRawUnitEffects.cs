using System.Collections.Generic;
using DalreDex.BattleSystem.BattleAbility.Effect;
using DalreDex.BattleSystem.Grid;
using DalreDex.BattleSystem.Unit;


namespace DalreDex.BattleSystem.BattleAbility
{
    //! Used for raw pre-calculation of which effects will produce on what unit
    //! Can be used to find out what visuals to show etc.
    //! Will not do anything like apply the actual effects
    public class BattleAbilityRawUnitEffects
    {
        //! Effect entry on one specific unit
        public class UnitEffect
        {
            //! Constructor
            public UnitEffect(BattleUnit a_Unit, AxialCoordinate a_Coordinate)
            {
                BattleUnit = a_Unit;
                Coordinate = a_Coordinate;
                RawEffects = new RawAbilityEffect();
            }

            //! The battle unit affected by these effects
            public BattleUnit BattleUnit { get; private set; }

            //! Grid coordinates of the unit affected by these effects
            public AxialCoordinate Coordinate { get; private set; }

            //! Raw effects to apply on the unit
            public RawAbilityEffect RawEffects { get; private set; }
        }

        /// <summary>
        /// Keyed by unit, so each unit has at most one entry; the per-unit raw effects accumulate
        /// in that single entry.
        /// </summary>
        private Dictionary<BattleUnit, UnitEffect> m_UnitEffects = new Dictionary<BattleUnit, UnitEffect>();

        //! Constructor
        public BattleAbilityRawUnitEffects()
        {
        }

        //! Amount of effects all together that will produce damage
        public int NumDamageEffects { get; set; }

        //! Amount of effects all together that will produce healing
        public int NumHealEffects { get; set; }

        //! Amount of effects all together that will cure status effects
        public int NumCuredStatusEffectEffects { get; set; }

        //! Amount of effects all together that will inflict status effects
        public int NumInflictedStatusEffectEffects { get; set; }

        //! Add an effect entry for a specific unit
        public UnitEffect AddAffectedUnit(BattleUnit a_Unit, AxialCoordinate a_Coordinate)
        {
            UnitEffect newUnitEffectEntry = new UnitEffect(a_Unit, a_Coordinate);
            // Dictionary.Add throws if the unit already has an entry, so callers must use
            // FindAffectedUnit first when a unit may be hit twice.
            m_UnitEffects.Add(a_Unit, newUnitEffectEntry);

            return newUnitEffectEntry;
        }

        //! Find an effect entry for a specific unit
        public UnitEffect FindAffectedUnit(BattleUnit a_Unit)
        {
            UnitEffect foundEffect;
            // The return value of TryGetValue is ignored; on a miss foundEffect stays null, so
            // callers get null for units that were never added.
            m_UnitEffects.TryGetValue(a_Unit, out foundEffect);

            return foundEffect;
        }

        //! Get a list of all unit effects
        public IEnumerable<UnitEffect> GetUnitEffects()
        {
            // Returns the live value collection, with no copy, so adding units while iterating
            // this will throw.
            return m_UnitEffects.Values;
        }
    }
}
