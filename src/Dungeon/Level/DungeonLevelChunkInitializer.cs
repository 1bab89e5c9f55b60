/*
 * A scene component that lets a chunk run on its own. It creates a DungeonLevelManager with a
 * fresh SaveGameChunkDungeonState under the level ID "TestLevel" and publishes both through
 * LevelChunkLoadHelper for a chunk that awakens afterwards. It then activates all objects and
 * updates the dungeon every frame.
 */
using UnityEngine;
using DalreDex.Saving;

namespace DalreDex.Dungeon.Level
{
public class DungeonLevelChunkInitializer : MonoBehaviour
{
    [SerializeField]
    private DungeonLevelChunk m_LevelChunk;

    private DungeonLevelManager m_LevelManager;

    private void Awake()
    {
        LevelChunkLoadHelper.CurrentLoadingLevelID = "TestLevel";
        m_LevelManager = new DungeonLevelManager( new SaveGameChunkDungeonState() );
        LevelChunkLoadHelper.DungeonManagerLoading = m_LevelManager;
    }

    private void Start()
    {
        m_LevelManager.SetAllObjectsActive( true );
    }

    private void Update()
    {
        m_LevelManager.UpdateDungeon();
    }
}

}
