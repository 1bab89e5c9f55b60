/*
 * Shows elapsed battle time and a game-speed label from the "BattleGameTimerWidget" layout. Speed
 * increase and decrease input events are passed to the attached BattleGameTimeController. Both
 * labels are resolved when layout data loads, so SetTime and SetGameSpeedLabel need that step to
 * have run first.
 */
using System;
using DalreDex.Core;
using DalreDex.InputSystem;
using DalreDex.UserInterface.Core;
using DalreDex.UserInterface.UIElement;
using DalreDex.Localization;
using DalreDex.UserInterface.Events;
using DalreDex.UserInterface.Controller;

namespace DalreDex.UserInterface.View
{

public class BattleGameTimeView : UserInterfaceViewBase
{
	public BattleGameTimeView ( ) : base ( )
	{
		CreateFromStaticData( "BattleGameTimerWidget", SubstitutionList.Empty );
	}

	private static readonly HashCode TIME_LABEL_NAME = new HashCode( "TimeLabel" );
	private static readonly HashCode GAME_SPEED_LABEL_NAME = new HashCode( "GameSpeedLabel" );

	protected override void OnWidgetInitialized ( )
	{
		base.OnWidgetInitialized ( );

		RegisterInputEventHandler<UIInputEvent>( new UIEventHandler.InputEventHandler [ ]
		{
			new UIEventHandler.InputEventHandler( EInputEvent.BattleGameSpeedIncrease, OnIncreaseBattleGameSpeed ),
			new UIEventHandler.InputEventHandler( EInputEvent.BattleGameSpeedDecrease, OnDecreaseBattleGameSpeed )
		} );

	}//OnWidgetInitialized()

	protected override void OnWidgetLayoutDataLoaded ( )
	{
		base.OnWidgetLayoutDataLoaded ( );

		m_GameTimeLabel = GetChildByName<UIElementLabel>( TIME_LABEL_NAME, true );
		m_GameSpeedLabel = GetChildByName<UIElementLabel>( GAME_SPEED_LABEL_NAME, true );
	}
	public void SetTime ( float a_Time )
	{
		TimeSpan timespan = TimeSpan.FromSeconds( a_Time );
		// Minutes are the truncated total minutes, and seconds are the remainder with two
		// decimals. For example, 125.5 seconds gives "02:05.50". Minutes keep counting past an
		// hour, so 3700 seconds gives "61:40.00".
		string timeString = string.Format( "{0,2}:{1,2}", ( ( int ) timespan.TotalMinutes ).ToString( "D2" ), ( timespan.TotalSeconds % 60.0 ).ToString( "00.00" ) );
		m_GameTimeLabel.SetLabel( new LocalizedText( timeString ) );
	}

	public void SetGameSpeedLabel ( TextLabel a_TextLabel )
	{
		m_GameSpeedLabel.SetLabel( a_TextLabel );
	}

	private void OnIncreaseBattleGameSpeed ( UIInputEvent a_Event )
	{
		// The view holds no speed state of its own; both handlers leave every change to the
		// controller.
		this.GetController<BattleGameTimeController>( ).IncreaseGameSpeed( );
	}

	private void OnDecreaseBattleGameSpeed ( UIInputEvent a_Event )
	{
		this.GetController<BattleGameTimeController>( ).DecreaseGameSpeed( );
	}

	private UIElementLabel m_GameTimeLabel;
	private UIElementLabel m_GameSpeedLabel;

}//class

}//namespace
