/*
 * Loads level scenes additively inside a CCoroutine and tracks the one DungeonLevelChunk that is
 * currently loaded. A load publishes the manager and ID through LevelChunkLoadHelper, waits a
 * frame, clears them and picks the chunk flagged HasJustFinishedLoading. It signals
 * StartedLoading, PostLevelLoad and FinishedLoading in that order. A transition first moves the
 * player away and unloads the current chunk, then loads the new one and places the player at the
 * destination portal's spawn offset. Destroy expects the coroutine to be stopped and a chunk to be
 * loaded.
 */
using UnityEngine;
using System.Collections;
using DalreDex.Core;
using DalreDex.Core.CCoroutine;
using DalreDex.Dungeon.Messages;
using DalreDex.Dungeon.Player;

namespace DalreDex.Dungeon.Level
{

public class LevelLoader
{
	public LevelLoader( DungeonLevelManager a_DungeonManager )
	{
		m_DungeonManager = a_DungeonManager;
	}
	
	/// <summary>
	/// Set by StartLoadingLevel and by LoadLevelAsync, and cleared only at the end of
	/// LoadLevelAsync, just before FinishedLoading is signalled.
	/// </summary>
	public bool IsCurrentlyLoadingLevel
	{
		get
		{
			return m_IsCurrentlyLoadingLevel;
		}
	}

	public DungeonLevelChunk LoadedLevelChunk { get; private set; }

	public void Destroy()
	{
		// UnloadCurrentLevel asserts on a missing chunk, so Destroy also expects a loaded level.
		Assert.Check( m_LoadLevelCoroutine.IsStopped, "Trying to destroy levelloader while coroutine is still running" );
		m_LoadLevelCoroutine = null;
		UnloadCurrentLevel();
	}
	
	public void StartLoadingLevel( string a_LevelID )
	{
		m_IsCurrentlyLoadingLevel = true;
		m_LoadLevelCoroutine = new CCoroutine( LoadLevelAsync( a_LevelID ) );
	}
	
	//=========================================================================================
	//	TRANSITIONS LEVELS
	//=========================================================================================
	public void TransitionToLevel( PlayerAvatar a_Player, string a_LevelName, string a_DestinationPortalName )
	{
		// This does not set m_IsCurrentlyLoadingLevel itself; the flag turns on once the nested
		// load step starts.
		m_LoadLevelCoroutine = new CCoroutine( TransitionToLevelAsync( a_Player, a_LevelName, a_DestinationPortalName ) );
	}

	/// <summary>
	/// Returns true while the coroutine is still running.
	/// </summary>
	public bool IsLoadingLevel()
	{
		return !m_LoadLevelCoroutine.IsStopped;
	}

	private System.Collections.IEnumerator LoadLevelAsync( string a_LevelID )
	{
		m_DungeonManager.DungeonMessageSignaller.Signal( new DungeonLevelStartedLoading( a_LevelID ) );

		m_IsCurrentlyLoadingLevel = true;
		// The helper values stay set across the yield so the new chunk's Awake can read them;
		// clearing them afterwards frees the slot for the next load.
		LevelChunkLoadHelper.DungeonManagerLoading = m_DungeonManager;
		LevelChunkLoadHelper.CurrentLoadingLevelID = a_LevelID;
		Application.LoadLevelAdditive( a_LevelID );
		yield return null;
		LevelChunkLoadHelper.DungeonManagerLoading = null;
		// A marker value, so code reading the ID outside a load does not get the previous level's
		// ID.
		LevelChunkLoadHelper.CurrentLoadingLevelID = "INVALID_LEVEL_ID";
		
		LoadedLevelChunk = GetLevelRootObject();
		// Clearing the flag keeps this chunk from matching the next GetLevelRootObject search.
		LoadedLevelChunk.HasJustFinishedLoading = false;
		m_DungeonManager.DungeonMessageSignaller.Signal( new DungeonLevelPostLevelLoad( LoadedLevelChunk ) );
		
		m_IsCurrentlyLoadingLevel = false;
		m_DungeonManager.DungeonMessageSignaller.Signal( new DungeonLevelFinishedLoading( LoadedLevelChunk ) );
	}
	
	//-----------------------------------------------------------------------------------------
	private System.Collections.IEnumerator TransitionToLevelAsync( PlayerAvatar a_Player, string a_LevelName, string a_DestinationPortalName )
	{
		// The player is moved to PLAYER_TRANSITION_POSITION before the old chunk is destroyed.
		a_Player.transform.position = PLAYER_TRANSITION_POSITION;
		
		UnloadCurrentLevel();
		yield return null;

		// The steps below read LoadedLevelChunk, which the load step sets.
		yield return LoadLevelAsync( a_LevelName );
		
		// Find the level transition object that we can transition to
		LevelTransitionObject destinationObject = LoadedLevelChunk.GetLevelTransitionObjectWithPortalName( a_DestinationPortalName );

		// Move the player to the spawn offset
		a_Player.transform.position = destinationObject.transform.position + destinationObject.m_SpawnOffset;

		// Finish by sending a PlayerFinishedTransition message to everyone who wants to know
		m_DungeonManager.DungeonMessageSignaller.Signal( new DungeonPlayerLevelTransitionFinished( LoadedLevelChunk ) );
	}
	

	//-----------------------------------------------------------------------------------------
	private void UnloadCurrentLevel()
	{
		// StartedUnloading is signalled while the chunk still exists, so listeners can read it
		// before it is destroyed.
		Assert.Check( LoadedLevelChunk != null, "No level root node registered. Level might already be unloaded" );
		m_DungeonManager.DungeonMessageSignaller.Signal( new DungeonLevelStartedUnloading( LoadedLevelChunk ) );

		GameObject.Destroy( LoadedLevelChunk.gameObject );
		LoadedLevelChunk = null;
	}
	
	//-----------------------------------------------------------------------------------------
	private DungeonLevelChunk GetLevelRootObject()
	{
        // Every DungeonLevelChunk in the loaded scenes is found; exactly one is expected to carry
        // the just-loaded flag.
        DungeonLevelChunk[] levelChunks = GameObject.FindObjectsOfType< DungeonLevelChunk >();
		Assert.Check( levelChunks.Length > 0, "Could not find level root object. Please specify level root object by attaching a DungeonLevelChunk component to it" );

        DungeonLevelChunk foundLevelChunk = null;
        foreach( DungeonLevelChunk chunk in levelChunks )
        {
            if( chunk.HasJustFinishedLoading )
            {
                Assert.Check( foundLevelChunk == null, "Found multiple chunks that have just finished their load operations" );
                foundLevelChunk = chunk;
            }
        }

		Assert.Check( foundLevelChunk != null, "Could not find a suitable level chunk that has just finished loading" );
		return foundLevelChunk;
	}
	
	//-----------------------------------------------------------------------------------------
	public void SetLevelObjectsActive( bool a_ActiveState )
	{
		// The active state applies to the chunk's root GameObject, which switches its whole
		// hierarchy on or off.
		LoadedLevelChunk.gameObject.SetActive( a_ActiveState );
	}

// Member variables
	private static readonly Vector3			PLAYER_TRANSITION_POSITION = new Vector3( 65535, 65535, 65535);

	private bool							m_IsCurrentlyLoadingLevel = false;
	private CCoroutine						m_LoadLevelCoroutine = null;
	private DungeonLevelManager				m_DungeonManager;
}

}
