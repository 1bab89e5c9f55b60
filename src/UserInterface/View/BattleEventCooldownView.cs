/*
 * Keeps a list of cooldown entry widgets keyed by battle event ID, built from the
 * "BattleEventCooldownContainerWidget" layout. Registering an event creates its widget, appends it
 * to the "EntryList" element and stores it in the dictionary; later calls for cooldown data, order
 * icons, status effects and highlights find the entry by that ID. Unregistering removes the widget
 * from the list and destroys it. The list element is resolved when layout data loads, and every
 * registration depends on it. SortList reorders the widgets by absolute cooldown, and moved
 * entries slide to their new place linearly over 0.5 seconds.
 */
using System;
using System.Collections.Generic;
using DalreDex.Core;
using DalreDex.Localization;
using DalreDex.UserInterface.Core;
using DalreDex.UserInterface.Tweening;
using DalreDex.UserInterface.UIElement;
using DalreDex.UserInterface.Widget;
using UnityEngine;

namespace DalreDex.UserInterface.View
{

public class BattleEventCooldownView : UserInterfaceViewBase
{
	public BattleEventCooldownView ( ) : base( )
	{
		CreateFromStaticData( "BattleEventCooldownContainerWidget", SubstitutionList.Empty );
	}

	protected override void OnWidgetLayoutDataLoaded( )
	{
		base.OnWidgetLayoutDataLoaded( );

		m_EntryListElement = GetChildByName<UIElementList>( new HashCode( "EntryList" ), true );
		m_EntryListElement.SetPositionChangeTween( UIElementList.MoveTweenLinear, 0.5f );
	}

	public void RegisterEvent ( int                  a_EventID,
                                string               a_BattleUnitPortraitPath,
                                Color                a_BorderColor,
	                            TextLabel            a_DisplayName )
	{
		EventEntry newEntry = new EventEntry();
		newEntry.m_EventID = a_EventID;
		newEntry.m_Widget = new BattleEventCooldownEntryWidget( a_BattleUnitPortraitPath, a_BorderColor, a_DisplayName );

		newEntry.m_HighlightTween = new Tween();

		m_EntryListElement.AddToList( newEntry.m_Widget, null );

		// Dictionary.Add throws if the event ID is already present, so an ID must be unregistered
		// before it is used again.
		m_UnitEntryDictionary.Add( a_EventID, newEntry );
	}

	public void UnregisterEvent ( int a_EventID )
	{
		EventEntry eventEntry = GetBattleEventEntry( a_EventID );
		// The widget leaves the list before it is destroyed, and the dictionary entry goes last so
		// the ID is free for a new registration.
		m_EntryListElement.RemoveFromList( eventEntry.m_Widget );
		eventEntry.m_Widget.Destroy( );

		m_UnitEntryDictionary.Remove( a_EventID );
	}

	private EventEntry FindBattleEventEntry ( int a_EventID )
	{
		EventEntry eventEntry;
        // TryGetValue leaves the entry null when the ID is absent, so unknown IDs return null
        // instead of throwing.
        m_UnitEntryDictionary.TryGetValue( a_EventID, out eventEntry);
		return eventEntry;
	}

	private EventEntry GetBattleEventEntry ( int a_EventID )
	{
		EventEntry eventEntry = FindBattleEventEntry( a_EventID );
		// Used by every public per-event call, which all expect the ID to be registered; the
		// assert reports any missing entry with its ID.
		Assert.Check( eventEntry != null, "Could not get EventEntry for EventID: " + a_EventID + " in BattleEventCooldownView" );
		return eventEntry;
	}

	public void UpdateData ( int   a_EventID,
	                         float a_CooldownAbsolute,
	                         float a_CooldownUnit,
		  				     float a_CurrentHP,
							 float a_MaxHP,
							 float a_CurrentMana,
							 float a_MaxMana )
	{
		EventEntry eventEntry = GetBattleEventEntry( a_EventID );
		eventEntry.m_Widget.UpdateData( a_CooldownAbsolute,
										a_CooldownUnit,
										a_CurrentHP,
										a_MaxHP,
										a_CurrentMana,
										a_MaxMana );
	}

	public void SortList ( )
	{
		Comparison<UIEventHandler> compareHandler = ( UIEventHandler lhs, UIEventHandler rhs ) =>
		{
			BattleEventCooldownEntryWidget lhsWidget = ( BattleEventCooldownEntryWidget )lhs;
			BattleEventCooldownEntryWidget rhsWidget = ( BattleEventCooldownEntryWidget )rhs;
			// Sorts in ascending order, so an entry with 1.5 seconds left comes before one with
			// 4.0. The casts assume every list child is an entry widget.
			return lhsWidget.AbsoluteCooldown.CompareTo( rhsWidget.AbsoluteCooldown );
		};

		m_EntryListElement.CustomSort( compareHandler );
	}

	public void SetOrderIcon ( int    a_EventID,
	                           string a_IconPath )
	{
		GetBattleEventEntry( a_EventID ).m_Widget.SetOrderIcon( a_IconPath );
	}

	public void UpdateStatusEffects ( int          a_EventID,
	                                  StatusEffectWidget.Effect [ ] a_UpdateData )
	{
		GetBattleEventEntry( a_EventID ).m_Widget.UpdateStatusEffects( a_UpdateData );
	}

	public void HighlightEvent ( int a_EventID, float a_Duration, Color a_Color )
	{
		EventEntry eventEntry = GetBattleEventEntry( a_EventID );

		// A running highlight is stopped so a new request restarts from the beginning with its own
		// colour and duration.
		if( eventEntry.m_HighlightTween.IsRunning )
		{
			eventEntry.m_HighlightTween.Stop( );
		}

		eventEntry.m_HighlightTween.Duration = a_Duration;
		eventEntry.m_HighlightTween.OnUpdate = UpdateHighlightFunction( a_Color, eventEntry.m_Widget );
		// The tween runs from 0 to 1 over the duration, and each step calls the delegate built
		// below.
		eventEntry.m_HighlightTween.ZeroToOne( );
	}

	private Tween.UpdateDelegate UpdateHighlightFunction ( Color a_Color, BattleEventCooldownEntryWidget a_Widget )
	{
		return delegate( float a_UpdateUnit )
		{
			// The unit is inverted so the highlight fades out: at 0.25 of the way through the
			// strength is 0.75, and at the end it reaches 0.
			a_Widget.DoPortraitHighlight( a_Color, 1.0f - a_UpdateUnit );
		};
	}

	/// <summary>
	/// Gives each event its own tween, so highlights on different events run independently.
	/// </summary>
	private class EventEntry
	{
		public int m_EventID;
		public BattleEventCooldownEntryWidget m_Widget;
		public Tween m_HighlightTween;
	}

	private UIElementList m_EntryListElement;

	private Dictionary<int, EventEntry> m_UnitEntryDictionary = new Dictionary<int, EventEntry>();
}

}//namespace
