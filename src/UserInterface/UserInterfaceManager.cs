using DalreDex.Core;
using DalreDex.UserInterface.Core;
using DalreDex.InputSystem;
using UnityEngine;

namespace DalreDex.UserInterface
{
public class UserInterfaceManager : MonoSingleton<UserInterfaceManager>
{
	/// <summary>
	/// All layouts are authored at this size and scaled to the real screen.
	/// </summary>
	private static readonly Vector2 NATIVE_GUI_RESOLUTION = new Vector2( 1280.0f, 720.0f );

	public UserInterfaceContext ActiveContext
	{
		get;
		private set;
	}

	protected void Awake ( )
	{
		//Create the user interface context
		SetActiveContext( new UserInterfaceContext( ) );
	}

	public void Start ( )
	{
		//request a global input handler for registering handling of user input
		MonoSingleton<InputManager>.GetInstance( ).AddGlobalInputHandler( ref m_InputLink,
			                                                              new InputLink.InputDelegate( HandleInputData ) );
	}//Start()

	public void Update ( )
	{
		if( ActiveContext != null && m_UserInterfaceIsEnabled )
		{
			ActiveContext.UpdateContext( );
		}
	}//Update()

	public void OnGUI ( )
	{
		if( m_UserInterfaceIsEnabled )
		{
			//Calculate the new GUI scale
			Matrix4x4 guiScaleMat = CalculateGUIScaleMatrix( );

			//Find the custom screen-resolution size in native GUI space
			Vector2 screenSizeGUISpace = guiScaleMat.inverse * new Vector2( Screen.width, Screen.height );

			//Update the GUI Size so it is tracking the native size, rather than always our internal native.
			if( ActiveContext.ScreenWidth != screenSizeGUISpace.x || ActiveContext.ScreenHeight != screenSizeGUISpace.y )
			{
				ActiveContext.SetContextScreenSize( screenSizeGUISpace.x, screenSizeGUISpace.y );
			}

			//Allow the actively running context to draw
			ActiveContext.OnContextGUI ( guiScaleMat );
		}
	}//OnGUI()

	/// <summary>
	/// Scales both axes by the same factor, fitting the 16:9 native size inside the screen. For
	/// example, 1920x1200 is narrower than 16:9, so the height used becomes 1080 and the scale
	/// becomes 1.5.
	/// </summary>
	private Matrix4x4 CalculateGUIScaleMatrix ( )
	{
		float nativeAspectRatio = NATIVE_GUI_RESOLUTION.x / NATIVE_GUI_RESOLUTION.y;
		float currentAspectRatio = ( float )Screen.width / ( float )Screen.height;

		float newScreenWidth = Screen.width;
		float newScreenHeight = Screen.height;

		if( nativeAspectRatio > currentAspectRatio )
		{
			newScreenHeight = newScreenWidth / nativeAspectRatio;
		}
		else
		{
			newScreenWidth = newScreenHeight * nativeAspectRatio;
		}
		
		float scaleX = newScreenWidth / NATIVE_GUI_RESOLUTION.x;
		float scaleY = newScreenHeight / NATIVE_GUI_RESOLUTION.y;

		return Matrix4x4.Scale( new Vector3( scaleX, scaleY, 1.0f ) );
	}//CalculateGUIScaleMatrix()

	private void SetActiveContext ( UserInterfaceContext a_Context )
	{
		if( ActiveContext != null )
		{
			ActiveContext.Deactivate( );
		}

		ActiveContext = a_Context;
		ActiveContext.Activate( );

		//Match the GUI space to the native GUI resolution
		ActiveContext.SetContextScreenSize( NATIVE_GUI_RESOLUTION.x, NATIVE_GUI_RESOLUTION.y );
	}//SetActiveContext()

	private EInputHandled HandleInputData ( InputData a_InputData )
	{
		// While the GUI is disabled, input is reported as not handled so other handlers can
		// receive it.
		return m_UserInterfaceIsEnabled? ActiveContext.HandleInput( a_InputData ) : EInputHandled.No;
	}//HandleInputData()
	
	public void DisableGUI ( )
	{
		m_UserInterfaceIsEnabled = false;
	}//DisableGUI()

	public void EnableGUI ( )
	{
		m_UserInterfaceIsEnabled = true;
	}//EnableGUI()

	private InputLink m_InputLink = new InputLink( );
	private bool m_UserInterfaceIsEnabled = true;
}//class

}//namespace
