/*
 * The player's dungeon component. While it is active, it sits on the InputManager handler stack
 * and turns both sticks into a direction and a strength for PlayerMovement. It can also raycast to
 * use an object in a given direction.
 */
using UnityEngine;
using DalreDex.Core;
using DalreDex.Dungeon.Level;
using DalreDex.InputSystem;
using DalreDex.Saving;
using DalreDex.Utility;

namespace DalreDex.Dungeon.Player
{
public class PlayerAvatar : DungeonObjectComponent
{
	[SerializeField]
	private float						m_MaximumUseDistance = 1.0f;

	private PlayerMovement 				m_Movement;

    private InputLink m_InputLink = new InputLink();

    protected override void Initialize()
    {
        this.rigidbody.detectCollisions = true;
        // HandleInput calls m_Movement, so a PlayerMovement must sit on the same GameObject.
        m_Movement = GetComponent< PlayerMovement >();
    }

    protected override void SerializeData(SavableObjectSerializer a_Serializer)
    {
    }

    public override void OnActivate()
    {
        // The same m_InputLink is passed on removal, which pairs OnActivate with OnDeactivate.
        InputManager.GetInstance().AddToInputHandlerStack(ref m_InputLink, HandleInput);
    }

    public override void OnDeactivate()
    {
        InputManager.GetInstance().RemoveFromInputHandlerStack(ref m_InputLink);
    }
	
	public EInputHandled HandleInput( InputData a_InputData )
	{
		Vector3 movementDirection = new Vector3( 0, 0, 0 );

        // Both sticks are summed per axis. Stick X drives world x and stick Y drives world z.
        movementDirection.x = a_InputData.GetAxisValue(EAxis.Joy1XAxis) + a_InputData.GetAxisValue(EAxis.Joy2XAxis);
        movementDirection.z = a_InputData.GetAxisValue(EAxis.Joy1YAxis) + a_InputData.GetAxisValue(EAxis.Joy2YAxis);

		float magnitude = movementDirection.magnitude;
		Vector3 normalizedMovementDirection = movementDirection * ( 1.0f / magnitude );

		// The direction is normalized and the strength clamped to 1. For example, stick values
		// (1,0) and (0,1) give magnitude 1.414, direction (0.707, 0, 0.707) and strength 1.
		m_Movement.SetMovementDirectionAndStrength( normalizedMovementDirection, Mathf.Min( magnitude, 1.0f ) );

		// The input is always reported as not handled.
		return EInputHandled.No;		
	}

    public bool FindAndUseObjectInDirection(Vector3 a_Direction)
    {
        RaycastHit hit;
        Ray ray = new Ray( this.transform.position, a_Direction );
        // The ray starts at the avatar's position, reaches at most m_MaximumUseDistance and only
        // hits colliders in LayerManager's UseableMask.
        bool rayCastDidHit = Physics.Raycast( ray, out hit, m_MaximumUseDistance, (int) MonoSingleton< LayerManager >.GetInstance().UseableMask );
        if( rayCastDidHit )
        {
            UseableObject usedObject = hit.collider.GetComponent< UseableObject >();
            if( usedObject != null )
            {
                usedObject.UseObject();
                return true;
            }
            else
            {
                // A hit on the useable layer without a UseableObject asserts and counts as no use.
                Assert.Fail( "We found a collider with a useable layer, but no useable object component.\nObject: " + hit.collider.gameObject.name );
                return false;
            }
        }
        return false;
    }
}

}
