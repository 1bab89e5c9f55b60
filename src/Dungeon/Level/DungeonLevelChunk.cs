/*
 * A root component of an additively loaded level scene. In Awake it takes the loading manager and
 * level ID from LevelChunkLoadHelper, hands the manager to every DungeonObject below it, and
 * caches its LevelTransitionObjects. It then raises HasJustFinishedLoading so LevelLoader can tell
 * it apart from chunks that were already loaded.
 */
using DalreDex.Core;
using UnityEngine;

namespace DalreDex.Dungeon.Level
{
public class DungeonLevelChunk : MonoComponent
{
    private bool m_IsInitialized;
    private LevelTransitionObject[] m_TransitionObjects;

	protected override void Awake()
	{
		base.Awake();
		// These static values are only meaningful while a loader has them set, so the chunk must
		// be awakened inside that window.
		Initialize( LevelChunkLoadHelper.DungeonManagerLoading,
					LevelChunkLoadHelper.CurrentLoadingLevelID );
		// LevelLoader.GetLevelRootObject finds the chunk by this flag and clears it afterwards.
		HasJustFinishedLoading = true;

		Assert.Check( m_IsInitialized, "DungeonLevelChunk was not initialized properly!" );
	}

	private void Initialize(DungeonLevelManager a_DungeonManager, string a_LevelID)
    {
        DungeonObject[] dungeonObjects = GetComponentsInChildren< DungeonObject >();
        foreach( DungeonObject dungeonObject in dungeonObjects )
        {
            dungeonObject.SetDungeonManager( a_DungeonManager );
        }

        // The transition objects are cached once here, so portal lookups see only the children
        // present at initialization.
        m_TransitionObjects = GetComponentsInChildren< LevelTransitionObject >();

        LevelManager = a_DungeonManager;
        LevelID = a_LevelID;

        m_IsInitialized = true;
    }

    /// <summary>
    /// This is the asserting form of the lookup; when nothing matches, it still returns null once
    /// the assert has run.
    /// </summary>
    public LevelTransitionObject GetLevelTransitionObjectWithPortalName(string a_PortalName)
    {
        LevelTransitionObject foundObject = FindLevelTransitionObjectWithPortalName(a_PortalName );
        Assert.Check( foundObject != null, "Could not find level transition object with portal name " + a_PortalName );
        return foundObject;
    }

    /// <summary>
    /// Returns the first cached transition object whose PortalName equals the argument by ordinal
    /// string comparison, or null.
    /// </summary>
    private LevelTransitionObject FindLevelTransitionObjectWithPortalName(string a_PortalName)
    {
        LevelTransitionObject foundObject = null;
        foreach( LevelTransitionObject transitionObject in m_TransitionObjects )
        {
            if( transitionObject.PortalName == a_PortalName )
            {
                foundObject = transitionObject;
                break;
            }
        }

        return foundObject;
    }

	public bool HasJustFinishedLoading { get; set; }
    public DungeonLevelManager LevelManager { get; private set; }
    public string LevelID { get; private set; }
}

}
