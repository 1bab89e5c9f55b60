/*
 * A single option in an action selection list, built from the "TurnHandlerActionOptionWidget"
 * layout. The constructor fills in the label, icon path and cost text, then loads the layout.
 * Unavailable options have their action label tinted, and Highlight toggles the background image.
 */
using UnityEngine;
using System;
using DalreDex.Core;
using DalreDex.UserInterface;
using DalreDex.StaticData;
using DalreDex.Localization;
using DalreDex.UserInterface.Core;
using DalreDex.UserInterface.UIElement;
using DalreDex.UserInterface.Style;
using DalreDex.UserInterface.Events;


namespace DalreDex.UserInterface.Widget
{
	public class TurnHandlerActionSelectionEntryWidget : UserInterfaceWidgetBase
	{
		//*********************************************************************
		//
		private const string HIGHLIGHT_BACKGROUND_IMAGE_NAME						= "HighlightBackground";
		private const string ACTION_NAME_LABEL_NAME									= "ActionLabel";

		//*********************************************************************
		//
		private UIElementImage			m_HighlightBackgroundImage;
		private bool					m_IsAvailable;

		//*********************************************************************
		//
		public TurnHandlerActionSelectionEntryWidget( ELabelID a_TextLabel, string a_IconPath, bool a_IsAvailable, string a_CostLabel )
		{
			// Stored before CreateFromStaticData, because that call runs OnWidgetLayoutDataLoaded,
			// which reads this flag.
			m_IsAvailable						= a_IsAvailable;

			SubstitutionList l_SubList			= new SubstitutionList();
			l_SubList.AddArgument( new HashCode( "OptionLabel" ), new TextLabel( a_TextLabel ) );
			l_SubList.AddArgument( new HashCode( "ActionIconPath" ), a_IconPath );
			l_SubList.AddArgument( new HashCode( "ManaCost" ), new TextLabel( a_CostLabel ) );
			// The three substitutions fill the layout's OptionLabel, ActionIconPath and ManaCost
			// arguments.
			CreateFromStaticData( "TurnHandlerActionOptionWidget", l_SubList );
		}

		protected override void OnWidgetLayoutDataLoaded()
		{
			base.OnWidgetLayoutDataLoaded();

			m_HighlightBackgroundImage			= GetChildByName<UIElementImage>( HIGHLIGHT_BACKGROUND_IMAGE_NAME, true );

			// Runs on each layout load, so the unavailable tint is applied again after a reload.
			// Only the action label is tinted.
			if( m_IsAvailable == false )
			{
				GetChildByName<UIElementLabel>( ACTION_NAME_LABEL_NAME, true ).BlendColor = Palette.ListUnavailableColor;
			}
		}

		/// <summary>
		/// Shows the highlight background when true and hides it when false.
		/// </summary>
		public void Highlight( bool a_Highlighed )
		{
			m_HighlightBackgroundImage.Visible = a_Highlighed;
		}
	}

}
