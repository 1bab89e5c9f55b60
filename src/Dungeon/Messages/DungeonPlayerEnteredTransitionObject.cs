/*
 * Signalled by a two-way LevelTransitionObject when a PlayerAvatar enters its trigger.
 */
using DalreDex.Dungeon.Level;

namespace DalreDex.Dungeon.Messages
{
public class DungeonPlayerEnteredTransitionObject 
{
	public DungeonPlayerEnteredTransitionObject( LevelTransitionObject a_TransitionObject )
	{
		TransitionObject = a_TransitionObject;
	}

	public LevelTransitionObject TransitionObject 
    { 
        get; 
        private set; 
    }
}
}
