/*
 * Lists utility abilities in a dungeon menu and sends the player's choice out through two
 * callbacks set by the caller. Entries are added through RegisterAbility, which builds a
 * SelectableListEntryWidget for each ability and appends it to the list element. The same entry is
 * also recorded in m_AbilityEntryList, so the list's selected index addresses both collections.
 * Confirm and pointer clicks report the selected ability only if it is available. The two quickbar
 * inputs pass the selected ability and slot 0 or 1 to the quickbar callback whether or not it is
 * available. Both callbacks are asserted when input arrives, so they must be set before the list
 * receives input.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using DalreDex.UserInterface;
using DalreDex.Core;
using DalreDex.StaticData;
using DalreDex.Localization;
using DalreDex.UserInterface.Core;
using DalreDex.UserInterface.UIElement;
using DalreDex.UserInterface.Style;
using DalreDex.UserInterface.Events;
using DalreDex.InputSystem;



namespace DalreDex.UserInterface.Widget
{

	public class DungeonMenuUtilityAbilitySelectionWidget  : UserInterfaceWidgetBase
	{
		//*********************************************************************
		//
		private static readonly HashCode ABILITY_LIST_NAME				= new HashCode("AbilityList");
		private static readonly HashCode ABILITY_DESCRIPTION_NAME		= new HashCode("UtilityAbilityDescription");
		private static readonly HashCode ABILITY_ENTRY_NAME_LABEL		= new HashCode("AbilityNameLabel");
		private static readonly HashCode ABILITY_ENTRY_MANA_COST_LABEL	= new HashCode("ManaCostLabel");


		//================= Datatypes ==========================

		public delegate void ChangeQuickbarCallback(int a_QuickbarID, EUtilityAbilityID a_UtilityAbility);

		//*************************************************************************
		//
		private List<AbilityListEntry>	m_AbilityEntryList					= new List<AbilityListEntry>();
		/// <summary>
		/// Receives the quickbar slot and the ability to place in it; see OnSetQuickbar.
		/// </summary>
		private ChangeQuickbarCallback	m_ChangeQuickbarCallback;

		private UIElementList			m_AbilityListElement;
		private UIElementLabel			m_AbilityDescriptionElement;

		/// <summary>
		/// Invoked with the ability id on Confirm or click, but only for available entries.
		/// </summary>
		private Action<EUtilityAbilityID> m_AbilitySelectedCallback;


		//*************************************************************************
		//
		public DungeonMenuUtilityAbilitySelectionWidget()
		{
			// Field initializers run before this body, so m_AbilityEntryList already exists when
			// the load calls OnWidgetInitialized and OnWidgetLayoutDataLoaded.
			CreateFromStaticData( "DungeonMenuUtilityAbilitySelectionWidget", SubstitutionList.Empty );
		}

		//*************************************************************************
		//
		protected override void OnWidgetInitialized()
		{
			// OnWidgetInitialized runs only on the first load, not on a layout reload, so these
			// handlers are registered once and the cached children stay the ones built at
			// creation.
			m_AbilityListElement			= GetChildByName<UIElementList>( ABILITY_LIST_NAME, true );
			m_AbilityDescriptionElement		= GetChildByName<UIElementLabel>( ABILITY_DESCRIPTION_NAME, true );

			// Marking the tab-left and tab-right events handled consumes them here while the list
			// has input.
			m_AbilityListElement.RegisterInputEventHandler<UIInputEvent>
			(
				new UIEventHandler.InputEventHandler( EInputEvent.Confirm, OnAbilitySelected ),
				new UIEventHandler.InputEventHandler( EInputEvent.DungeonUtilityAbilityQuickbar1, OnSetQuickbar( 0 ) ),
				new UIEventHandler.InputEventHandler( EInputEvent.DungeonUtilityAbilityQuickbar2, OnSetQuickbar( 1 ) ),

				new UIEventHandler.InputEventHandler( EInputEvent.MenuTabLeft, IgnoreEvent ),
				new UIEventHandler.InputEventHandler( EInputEvent.MenuTabRight, IgnoreEvent )
			);

			// Clicks take the same path as Confirm, acting on whatever index the list reports as
			// selected.
			m_AbilityListElement.RegisterPointerEventHandler
			(
				new UIEventHandler.PointerEventHandler( EUIPointerEvent.Click, OnAbilitySelected  )
			);
		}

		public void ClearAbilityList()
		{
			// Both collections are cleared together because OnAbilitySelected and
			// GetSelectedUtilityAbilityID index one by the other's selection.
			m_AbilityEntryList.Clear();
			m_AbilityListElement.ClearList();
		}

		public void RegisterAbility( TextLabel a_AbilityName, EUtilityAbilityID a_AbilityID, string a_AbilityIconPath, float a_AbilityCost, TextLabel a_AbilityDescription, bool a_IsAvailable )
		{
			AbilityListEntry l_NewListEntry = new AbilityListEntry();
			l_NewListEntry.m_AbilityID		= a_AbilityID;
			l_NewListEntry.m_IsAvailable	= a_IsAvailable;

			SubstitutionList l_ArgumentList	= new SubstitutionList();
			l_ArgumentList.AddArgument( new HashCode( "AbilityName" ), a_AbilityName );
			l_ArgumentList.AddArgument(  new HashCode( "AbilityIcon" ), a_AbilityIconPath );
			// The cost is formatted with float.ToString in the current culture, for example 5f
			// becomes "5" and 2.5f becomes "2.5".
			l_ArgumentList.AddArgument(  new HashCode( "ManaCost" ), new TextLabel( a_AbilityCost.ToString() ) );

			SelectableListEntryWidget l_EntryWidget	= WidgetFactory.CreateWidget<SelectableListEntryWidget>( "DungeonMenuUtilityAbilityEntryWidget", l_ArgumentList );
			// Only the name and mana cost labels are tinted by availability; the icon keeps its
			// color.
			l_EntryWidget.AddAvailableModifiedElements	(  ABILITY_ENTRY_NAME_LABEL   );
			l_EntryWidget.AddAvailableModifiedElements	(  ABILITY_ENTRY_MANA_COST_LABEL );
			// SetAvailable tints only elements already registered, so it must come after the two
			// Add calls.
			l_EntryWidget.SetAvailable( a_IsAvailable  );
			l_NewListEntry.m_Element	= l_EntryWidget;

			m_AbilityEntryList.Add( l_NewListEntry  );
			// Appended in the same order as m_AbilityEntryList, so list index n is entry n.
			m_AbilityListElement.AddToList(
				l_EntryWidget,
				( bool a_Selected ) => 
				{
					// The closure captures this entry's widget and description, so selecting it
					// highlights it and shows its own text, and deselecting only removes the
					// highlight.
					l_EntryWidget.Highlight( a_Selected );
					if( a_Selected )
					{
						m_AbilityDescriptionElement.SetLabel( a_AbilityDescription );
					}

				}
			);
		}

		public void SetAbilityAvailable( EUtilityAbilityID a_AbilityID, bool a_IsAvailable )
		{
			// Find returns the first entry with this id, so if an id was registered twice only the
			// first entry changes.
			AbilityListEntry l_Entry	= m_AbilityEntryList.Find( ( AbilityListEntry obj ) => obj.m_AbilityID == a_AbilityID );
			Assert.Check( l_Entry != null, "Could not find ability entry for id " + a_AbilityID );

			l_Entry.m_IsAvailable		= a_IsAvailable;
			l_Entry.m_Element.SetAvailable( a_IsAvailable );
		}

		public void SetAbilitySelectedCallback( Action<EUtilityAbilityID> a_Callback )
		{
			m_AbilitySelectedCallback	= a_Callback;
		}

		//*************************************************************************
		//
		private void OnAbilitySelected( UIEventMessageBase a_Event )
		{
			Assert.Check( m_AbilitySelectedCallback != null, "Ability selected callback is not set" );

			// The list's selected index is used directly as an index into m_AbilityEntryList.
			AbilityListEntry l_Entry	= m_AbilityEntryList[m_AbilityListElement.GetSelectedIndex()];
			// An unavailable entry still consumes the event but does not call the callback.
			if( l_Entry.m_IsAvailable )
			{
				m_AbilitySelectedCallback( l_Entry.m_AbilityID );
			}
			
			// Marked handled in both cases.
			a_Event.EventIsHandled	= true;
		}

		//*******************************************
		//
		private void IgnoreEvent( UIInputEvent a_Event  )
		{
			a_Event.EventIsHandled = true;
		}

		private EUtilityAbilityID GetSelectedUtilityAbilityID()
		{
			return m_AbilityEntryList[m_AbilityListElement.GetSelectedIndex()].m_AbilityID;
		}

		//*************************************************************************
		//
		public void SetChangeQuickbarCallback( ChangeQuickbarCallback a_Callback )
		{
			m_ChangeQuickbarCallback	= a_Callback;
		}

		//*******************************************
		//
		Action<UIInputEvent>	OnSetQuickbar( int a_QuickbarID )
		{
			// Each closure captures its own slot id, so OnSetQuickbar(0) and OnSetQuickbar(1)
			// produce separate handlers.
			return ( UIInputEvent a_Event ) =>
			{
				Assert.Check( m_ChangeQuickbarCallback != null, "Change quickbar callback not set" );

				m_ChangeQuickbarCallback.Invoke( a_QuickbarID, GetSelectedUtilityAbilityID() );
				a_Event.EventIsHandled = true;
			};
		}


		//*************************************************************************************************************
		//
		private class AbilityListEntry
		{
			public EUtilityAbilityID			m_AbilityID;
			public SelectableListEntryWidget	m_Element;
			/// <summary>
			/// Kept in step with the entry widget's tint by RegisterAbility and
			/// SetAbilityAvailable.
			/// </summary>
			public bool							m_IsAvailable;
		}
	}
}
