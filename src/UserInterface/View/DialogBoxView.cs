/*
 * Shows dialog text that types out a set number of characters per timer tick, optionally preceded
 * by a capped history of earlier messages. Initialize must run first: it stores the configuration,
 * creates the history queue and tick timer, builds the layout and joins the active context's
 * update pump, which OnDestroy leaves again. Non-passive dialogs take exclusive input and respond
 * to Confirm. Passive dialogs hide the continue button and call the dismissal callback on their
 * own once the text is complete.
 */
using DalreDex.UserInterface.Core;
using DalreDex.Localization;
using System.Collections.Generic;
using System;
using DalreDex.Core;
using DalreDex.UserInterface.Events;
using System.Text;
using System.Collections;
using DalreDex.UserInterface.UIElement;
using DalreDex.InputSystem;
using DalreDex.UserInterface.Widget;

namespace DalreDex.UserInterface.View
{

public class DialogBoxView : UserInterfaceViewBase, IUpdateable
{
	private static readonly HashCode DIALOG_TEXT_LABEL_NAME = new HashCode( "DialogTextLabel" );
	private static readonly HashCode CONTINUE_BUTTON_WIDGET_NAME = new HashCode( "ContinueButtonWidget" );

	public void Initialize ( Controller.DialogBoxController.DialogConfiguration a_Configuration,
							 Action a_OnDialogDismissed )
	{
		m_Configuration = a_Configuration;
		m_OnDialogDismissed = a_OnDialogDismissed;

		m_HistoryQueue = new Queue<LocalizedText>();
		// OnAddCharacters fires once per configured tick interval, driven by the delta time passed
		// into Update.
		m_CharAddTimer = new TickedTimer( OnAddCharacters, m_Configuration.TickInterval );

		// Starts empty so Update can set the label every frame before any text has been pushed.
		m_CurrentDisplayText = new LocalizedText( string.Empty );

		CreateFromStaticData( a_Configuration.LayoutTypeName, SubstitutionList.Empty );
		
		MonoSingleton<UserInterfaceManager>.GetInstance().ActiveContext.UpdatePump.AddToUpdate( this );
	}

	protected override void OnWidgetInitialized()
	{
		base.OnWidgetInitialized();

		// Only interactive dialogs request exclusive input from the context, and OnDestroy
		// releases it under the same condition.
		if( !m_Configuration.IsPassive )
		{
			MonoSingleton<UserInterfaceManager>.GetInstance().ActiveContext.RequestExclusiveInputEvents( this );

			RegisterInputEventHandler<UIInputEvent>( new UIEventHandler.InputEventHandler[ ]
			{
				new UIEventHandler.InputEventHandler( EInputEvent.Confirm, OnConfirmButtonDown ),
			} );
		}
	}//OnWidgetInitialized()

	protected override void OnWidgetLayoutDataLoaded ( )
	{
		base.OnWidgetLayoutDataLoaded ( );

		m_TextLabel = GetChildByName<UIElementLabel>( DIALOG_TEXT_LABEL_NAME, true );
		// FindChildByName may give null, and the null checks below let a layout have no continue
		// button.
		m_ContinueButtonWidget = ( ControlButtonWidget ) FindChildByName( CONTINUE_BUTTON_WIDGET_NAME, true );

		if( !m_Configuration.IsPassive )
		{
			if( m_ContinueButtonWidget != null )
			{
				m_ContinueButtonWidget.SetButtonImage( EInputEvent.Confirm ); 
			}
		}
		else
		{
			if( m_ContinueButtonWidget != null )
			{
				m_ContinueButtonWidget.Visible = false;
			}
		}
	}

	protected override void OnDestroy()
	{
		base.OnDestroy();

		MonoSingleton<UserInterfaceManager>.GetInstance().ActiveContext.UpdatePump.RemoveFromUpdate( this );

		if( !m_Configuration.IsPassive )
		{
			MonoSingleton<UserInterfaceManager>.GetInstance().ActiveContext.ReleaseExclusiveInputEvents( this );
		}
	}//OnDestroy()

	public void Update ( float a_DeltaTime )
	{
		m_CharAddTimer.Update( a_DeltaTime );

		// The label is set every frame from the cached string, which changes only when
		// BuildDialogString runs.
		m_TextLabel.SetLabel( m_CurrentDisplayText );
	}//Update()

	private void BuildDialogString ( )
	{
		StringBuilder currentMessage = new StringBuilder();

		foreach( LocalizedText historyText in m_HistoryQueue )
		{
			currentMessage.Append( historyText.Text );
			currentMessage.Append( "\n" );
		}

		// Each history message sits on its own line, followed by only the revealed prefix of the
		// current text.
		currentMessage.Append( m_CurrentDialogText.Text.Substring( 0, m_NumCharactersInDisplay ) );

		m_CurrentDisplayText = new LocalizedText( currentMessage.ToString() );
	}

	public void PushDialogText ( LocalizedText a_Text )
	{
		m_ReachedEnd = false;
		m_NumCharactersInDisplay = 0;

		//Only put items in the history queue if there's a need, otherwise just replace the current dialog text
		if( m_CurrentDialogText != null && m_Configuration.NumMessagesInHistory > 0 )
		{
			// The history is capped at NumMessagesInHistory. With a cap of 2 and two messages
			// stored, the oldest is dropped before the previous text is added. On the first push
			// the current text is null, so nothing is queued.
			if( m_HistoryQueue.Count == m_Configuration.NumMessagesInHistory )
			{
				m_HistoryQueue.Dequeue( );
			}

			m_HistoryQueue.Enqueue( m_CurrentDialogText );
		}

		m_CurrentDialogText = a_Text;
	}

	public bool HasText ( )
	{
		return m_CurrentDialogText != null;
	}

	private void OnAddCharacters ( )
	{
		//If we have a dialog text
		if( m_CurrentDialogText != null )
		{
			//check to see if we've added all the characters
			if( m_NumCharactersInDisplay + m_Configuration.CharsPerTick < m_CurrentDialogText.Text.Length )
			{
				// With 10 characters per tick and a 25-character text, the first two ticks reveal
				// 10 and then 20. The third tick fails the check, since 30 is not below 25, and
				// the next branch reveals all 25 and marks the end.
				m_NumCharactersInDisplay = m_NumCharactersInDisplay + m_Configuration.CharsPerTick;
				BuildDialogString();
			}
			//check to see if we have already finished adding the remaining characters
			else if( !m_ReachedEnd )
			{
				m_NumCharactersInDisplay = m_CurrentDialogText.Text.Length;
				m_ReachedEnd = true;

				BuildDialogString();
			}
			//if it's a passive dialog we'll want to auto continue when the timer has finished
			else if( m_Configuration.IsPassive )
			{
				// After the end is reached, each tick of a passive dialog invokes the dismissal
				// callback again until PushDialogText resets m_ReachedEnd.
				RequestNextMessage( );
			}
		}
	}

	private void OnConfirmButtonDown ( UIInputEvent a_Event )
	{
		// A Confirm while text is still typing reveals it all at once; a Confirm after the end
		// invokes the dismissal callback.
		if( !m_ReachedEnd )
		{
			//just set the text to the end
			m_NumCharactersInDisplay = m_CurrentDialogText.Text.Length;
			m_ReachedEnd = true;
			BuildDialogString();
		}
		else
		{
			RequestNextMessage();
		}
	}

	private void RequestNextMessage ( )
	{
		m_OnDialogDismissed.Invoke();
	}

	private Controller.DialogBoxController.DialogConfiguration m_Configuration;
	private Queue<LocalizedText> m_HistoryQueue;
	private LocalizedText m_CurrentDialogText;
	private TickedTimer m_CharAddTimer;

	/// <summary>
	/// Counts the revealed characters of the current text, and every push resets it to 0.
	/// </summary>
	private int m_NumCharactersInDisplay;
	/// <summary>
	/// Set once the full current text is shown; it decides whether the next tick or Confirm
	/// dismisses the dialog.
	/// </summary>
	private bool m_ReachedEnd;

	private LocalizedText m_CurrentDisplayText;

	//Dialog UI Elements
	private UIElementLabel m_TextLabel;
	private ControlButtonWidget m_ContinueButtonWidget;

	private Action m_OnDialogDismissed;
}//class

}//namespace
