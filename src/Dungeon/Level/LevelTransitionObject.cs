/*
 * A portal component in a level chunk. It stores its own name, a scene name, a destination portal
 * name and a spawn offset. When it is marked two-way and a PlayerAvatar enters its trigger, it
 * signals DungeonPlayerEnteredTransitionObject through the attached dungeon manager. None of its
 * fields are written by SerializeData.
 */
using UnityEngine;
using DalreDex.Dungeon.Messages;
using DalreDex.Dungeon.Player;
using DalreDex.Saving;

namespace DalreDex.Dungeon.Level
{
public class LevelTransitionObject : DungeonObjectComponent
{
	[SerializeField]
	private string 						m_PortalName = "PORTAL NAME NOT SET";
	[SerializeField]
	private string 						m_SceneNameToLoad = "NOT SET";
    [SerializeField]
    private bool						m_IsTwoWayPortal = true;
	[SerializeField]
	private string 						m_DestinationPortalName = "DESTINATION NAME NOT SET";
	[SerializeField]
	public Vector3 						m_SpawnOffset = new Vector3( 0.0f, 0.0f, 0.0f );
	
	public string PortalName
	{
		get
		{
			return m_PortalName;
		}
		set
		{
			m_PortalName = value;
		}
	}
	public string SceneNameToLoad
	{
		get
		{
			return m_SceneNameToLoad;
		}
		set
		{
			m_SceneNameToLoad = value;
		}
	}
    public bool IsTwoWayPortal
    {
		get
		{
			return m_IsTwoWayPortal;
		}
		set
		{
            m_IsTwoWayPortal = value;
		}
	}
	public string DestinationPortalName
	{
		get
		{
			return m_DestinationPortalName;
		}
		set
		{
			m_DestinationPortalName = value;
		}
	}
	public Vector3 SpawnOffset
	{
		get
		{
			return m_SpawnOffset;
		}
		set
		{
			m_SpawnOffset = value;
		}
	}

	protected override void SerializeData( SavableObjectSerializer a_Serializer )
	{
		
	}
	
	void OnTriggerEnter(Collider a_Other)
	{
        // One-way portals ignore every entry; only colliders carrying a PlayerAvatar raise the
        // message.
        if( m_IsTwoWayPortal )
        {
            PlayerAvatar player = a_Other.GetComponent< PlayerAvatar >();
            if( player != null )
            {
                AttachedDungeonObject.AttachedDungeonManager.DungeonMessageSignaller.Signal( new DungeonPlayerEnteredTransitionObject( this ) );
            }
        }
	}
	
	void OnDrawGizmosSelected()
	{
		Gizmos.color = Color.green;
		// In the editor, marks the spawn point with a green sphere of radius 0.5.
		Gizmos.DrawSphere( GetPortalSpawnPosition(), 0.5f );
	}
	
	public Vector3 GetPortalSpawnPosition()
	{
		return transform.position + m_SpawnOffset;
	}
}

}
