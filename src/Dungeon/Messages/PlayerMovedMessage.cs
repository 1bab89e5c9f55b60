/*
 * A message that carries the distance the player moved, as a float.
 */
namespace DalreDex.Dungeon.Messages
{
public class PlayerMovedMessage 
{
	public PlayerMovedMessage( float a_DistanceMoved )
	{
		DistanceMoved = a_DistanceMoved;
	}
	
	public float DistanceMoved 
    { 
        get; 
        private set; 
    }
}
}
