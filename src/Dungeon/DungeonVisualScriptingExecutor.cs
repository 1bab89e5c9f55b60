using DalreDex.Core;
using DalreDex.Core.Signal;
using DalreDex.Dungeon.Messages;
using DalreDex.Saving;
using DalreDex.VisualScripting;

namespace DalreDex.Dungeon
{
    /// <summary>
    /// Class used to run visual scripting systems for dungeons
    /// </summary>
    public class DungeonVisualScriptingExecutor : DungeonObjectComponent
    {
        /// <summary>
        /// Forcing the full save type makes sure this object's script state is saved in every save
        /// pass.
        /// </summary>
        protected override void Initialize()
        {
            // set the save type and save state flags of this object, since we need everything to be saved etc.
            AttachedDungeonObject.SetSaveType(SaveTypeUtilities.GetAllSaveType());

            // get the data component
            m_DataComponent = this.GetRequiredComponent<VisualScriptingDataComponent>();

            // link all required signals
            AttachedDungeonObject.AttachedDungeonManager.DungeonMessageSignaller.Link<DungeonLevelPostLevelLoad>(ref m_OnLevelFinishedLoadingLink, OnLevelFinishedLoading);
        }

        /// <summary>
        /// Called when the dungeon level has been loaded
        /// </summary>
        /// <param name="a_Message">The message signal</param>
        private void OnLevelFinishedLoading(DungeonLevelPostLevelLoad a_Message)
        {
            // create all available systems and signal the visual scripting system that the level has been loaded
            m_DataComponent.CreateAllAvailableSystems(a_Message.LevelChunk.LevelID);
            // Systems must exist before this signal is sent, otherwise none of them would receive
            // it.
            m_DataComponent.Signal(new DungeonLevelFinishedLoading(a_Message.LevelChunk));
        }

        /// <summary>
        /// Called when this component is destroyed
        /// </summary>
        protected override void OnComponentDestroyed()
        {
            // reset the signal link
            m_OnLevelFinishedLoadingLink.Reset();
        }

        protected override void DoUpdate()
        {
            // update all systems in the data component
            int systemCount = m_DataComponent.GetSystemCount();

            // The count is read once, so systems created during this loop are not updated until
            // the next tick.
            for (int i = 0; i < systemCount; ++i)
            {
                m_DataComponent.GetSystemByIndex(i).UpdateSystem();
            }
        }

        protected override void SerializeData(SavableObjectSerializer a_Serializer)
        {
            // On read, the serializer fills the buffer, which is then loaded. On write, the
            // runtime data is produced first and then serialized. Both directions use
            // CurrentSaveType.
            if (a_Serializer.SerializationState == Core.Serialization.ESerializerState.Read)
            {
                byte[] data = null;
                a_Serializer.Serialize(ref data);

                m_DataComponent.LoadRuntimeData(data, CurrentSaveType);
            }
            else
            {
                byte[] data = m_DataComponent.SaveRuntimeData(CurrentSaveType);
                a_Serializer.Serialize(ref data);
            }
        }

        #region Member variables
        /// <summary>
        /// The data component containing the systems and its object link we want to run
        /// </summary>
        private VisualScriptingDataComponent m_DataComponent;

        /// <summary>
        /// Signal link to OnLevelFinishedLoading
        /// </summary>
        private SignalLink m_OnLevelFinishedLoadingLink = new SignalLink();
        #endregion
    }
}
