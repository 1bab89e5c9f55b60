/*
 * Static battle tuning: three float settings followed by a list of game speeds, read in that order
 * from a StaticDataSerializer.
 */
namespace DalreDex.StaticData
{
    [StaticDataPath("BattleData/BattleConfigurationData//")]
    public class BattleConfigurationData : StaticDataStructure
    {
        public float SimulationSpeedMultiplier
        {
            get;
            private set;
        }
        public float TurnSpeedMultiplier
        {
            get;
            private set;
        }
        public float TurnEaseTime
        {
            get;
            private set;
        }
        public float[] GameSpeeds
        {
            get;
            private set;
        }

        public override void Deserialize(StaticDataSerializer a_Serializer)
        {
            // Each float is boxed so the type-driven overload can fill it, then unboxed into the
            // property.
            object simulationSpeedMultiplier = SimulationSpeedMultiplier;
            a_Serializer.Serialize(typeof(float), ref simulationSpeedMultiplier);
            SimulationSpeedMultiplier = (float)simulationSpeedMultiplier;

            object turnSpeedMultiplier = TurnSpeedMultiplier;
            a_Serializer.Serialize(typeof(float), ref turnSpeedMultiplier);
            TurnSpeedMultiplier = (float)turnSpeedMultiplier;

            object turnEaseTime = TurnEaseTime;
            a_Serializer.Serialize(typeof(float), ref turnEaseTime);
            TurnEaseTime = (float)turnEaseTime;

            // Game Speeds
            int numGameSpeeds = 0;
            a_Serializer.Serialize(ref numGameSpeeds);
            // A count of 0 gives an empty array; each element starts at 0 and is replaced by the
            // value read.
            GameSpeeds = new float[numGameSpeeds];
            for (int i = 0; i < numGameSpeeds; ++i)
            {
                object speed = GameSpeeds[i];
                a_Serializer.Serialize(typeof(float), ref speed);
                GameSpeeds[i] = (float)speed;
            }
        }
    }
}
