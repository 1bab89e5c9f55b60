using DalreDex.Core;
using DalreDex.StaticData;

namespace DalreDex.Dungeon
{
    /// <summary>
    /// Class which triggers random encounters based on the distance the player moved
    /// </summary>
    public class DungeonRandomEncounterDirector
    {
        /// <summary>
        /// Delegate used to trigger a battle based on an ID
        /// </summary>
        /// <param name="a_EncounterID">The encounter ID to get the encounter from</param>
        public delegate void TriggerBattleDelegate(EEncounterID a_EncounterID);

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="a_TriggerBattleDelegate">The delegate used for triggering a battle for a random encounter</param>
        /// <param name="a_RandomEncounterID">The random encounter data to start with</param>
        public DungeonRandomEncounterDirector(TriggerBattleDelegate a_TriggerBattleDelegate, ERandomEncounterTypeID a_RandomEncounterID)
        {
            m_TriggerBattleDelegate = a_TriggerBattleDelegate;

            // set the random encounter data
            SetRandomEncounterType(a_RandomEncounterID);
        }

        /// <summary>
        /// Sets the current random enocunter type, and computes a new random threshold for the encounter
        /// </summary>
        /// <param name="a_RandomEncounterID">The random enocunter type</param>
        public void SetRandomEncounterType(ERandomEncounterTypeID a_RandomEncounterID)
        {
            // The data key is the enum name as a string.
            m_CurrentRandomEncounterData = StaticDataManager.GetData<RandomEncounterData>(a_RandomEncounterID.ToString());

            // keep the ratio of the distance already travelled towards the next encounter
            float currentDistanceRatio = m_DistanceSinceLastEncounter / m_DistanceToNextEncounter;

            // This guards against a zero threshold, which gives infinity or NaN. Progress then
            // restarts from 0.
            if (float.IsNaN(currentDistanceRatio) || float.IsInfinity(currentDistanceRatio))
            { 
                currentDistanceRatio = 0.0f;
            }

            // create a new distance 
            m_DistanceToNextEncounter = GetNewDistanceToNextEncounter();
            m_DistanceSinceLastEncounter = currentDistanceRatio * m_DistanceToNextEncounter;
        }

        /// <summary>
        /// Computes a new distance to the next random encounter
        /// </summary>
        /// <returns>The distance to the next encounter</returns>
        private float GetNewDistanceToNextEncounter()
        {
            // These are float bounds, so Random.Range includes both the minimum and the maximum.
            return UnityEngine.Random.Range(m_CurrentRandomEncounterData.MinimalMoveUnitsBetweenEncounters,
                                            m_CurrentRandomEncounterData.MaximalMoveUnitsBetweenEncounters);
        }

        /// <summary>
        /// Needed to be called when the player moves across the world to determine when it's time for a random encounter
        /// </summary>
        /// <param name="a_Distance">The distance the player moved since the last tick</param>
        public void OnPlayerMoved(float a_Distance)
        {
            // add to the distance sampler
            m_DistanceSinceLastEncounter += a_Distance;

            // check if we are over our limit, then trigger a new random encounter
            if (m_DistanceSinceLastEncounter >= m_DistanceToNextEncounter)
            {
                StartRandomEncounter();

                // create a new random distance
                m_DistanceToNextEncounter = GetNewDistanceToNextEncounter();
                // The overshoot past the threshold is dropped. The count restarts at 0.
                m_DistanceSinceLastEncounter = 0.0f;
            }
        }

        /// <summary>
        /// Triggers a new random encounter battle
        /// </summary>
        private void StartRandomEncounter()
        {
            // check that we have encounters
            if (m_CurrentRandomEncounterData.Encounters.Length > 0)
            {
                // Data with no encounters still resets the distance, but no battle starts.
                m_TriggerBattleDelegate(GetRandomEncounterID(m_CurrentRandomEncounterData));
            }
        }

        /// <summary>
        /// Returns a random encounter id from the specified random encounter data
        /// </summary>
        /// <param name="a_Data">The random encounter data to grab an encounter from</param>
        /// <returns>A random encounter id</returns>
        private EEncounterID GetRandomEncounterID(RandomEncounterData a_Data)
        {
            Assert.Check(a_Data.Encounters.Length > 0, "RandomEncounterDirector cannot get random encounter with zero encounters specified in the data");

            // create a weighted random with all the encounters as the entry
            WeightedRandom<EEncounterID> randomEncounter = new WeightedRandom<EEncounterID>(a_Data.Encounters.Length);

            foreach (RandomEncounterData.EncounterTypes entry in a_Data.Encounters)
            {
                // Entries are added in data order, and the weights decide how likely each one is
                // to be picked.
                randomEncounter.AddEntry(entry.Weight, entry.EncounterID);
            }

            // grab a random encounter based on the weights
            return randomEncounter.GetRandom();
        }

        #region Member vars
        /// <summary>
        /// Delegate used to trigger battles through its owner
        /// </summary>
        private TriggerBattleDelegate m_TriggerBattleDelegate;

        /// <summary>
        /// The random encounter type we are currently using for computations
        /// </summary>
        private RandomEncounterData m_CurrentRandomEncounterData;

        /// <summary>
        /// The distance the player moved since the last encounter
        /// </summary>
        private float m_DistanceSinceLastEncounter = 0.0f;

        /// <summary>
        /// The distance the player must move before the next encounter might occur
        /// </summary>
        private float m_DistanceToNextEncounter = 1.0f;
        #endregion
    }
}
