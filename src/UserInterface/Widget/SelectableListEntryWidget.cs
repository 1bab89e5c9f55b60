/*
 * A list entry widget that can show a highlight background and tint a chosen set of its children
 * to mark the entry available or unavailable. Callers register children by name with
 * AddAvailableModifiedElements. They then call SetAvailable, which applies the normal or
 * unavailable palette color to every registered child.
 */
using UnityEngine;
using System.Collections.Generic;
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
	public class SelectableListEntryWidget : UserInterfaceWidgetBase
	{
		//*********************************************************************
		//
		private static readonly HashCode HIGHLIGHT_BACKGROUND_NAME	= new HashCode("HighlightBackground");

		//*********************************************************************
		//
		private List<UIElementBase	>	m_AvailableModifiedList		= new List<UIElementBase>();
		private UIElementImage			m_HighlightBackground;


		//*************************************************************************
		//
		protected override void OnWidgetLayoutDataLoaded()
		{
			base.OnWidgetLayoutDataLoaded();

			// Fetched on every layout load, so after a reload Highlight still refers to the
			// current background image.
			m_HighlightBackground			= GetChildByName<UIElementImage>( HIGHLIGHT_BACKGROUND_NAME, true );
		}

		public void Highlight( bool a_Highlight )
		{
			m_HighlightBackground.Visible	= a_Highlight;
		}

		//*************************************************************************
		//
		public void AddAvailableModifiedElements( HashCode a_ChildElementName )
		{
			// The child is looked up when this is called, so the layout must already be loaded, as
			// it is after WidgetFactory.CreateWidget returns.
			m_AvailableModifiedList.Add( GetChildByName<UIElementBase>( a_ChildElementName, true ) );
		}

		//*************************************************************************
		//
		public void SetAvailable( bool a_IsAvailable )
		{
			foreach( UIElementBase l_Modified in m_AvailableModifiedList )
			{
				// For example, SetAvailable(false) sets Palette.ListUnavailableColor on each
				// registered element, and SetAvailable(true) restores
				// Palette.ListNormalBlendColor.
				l_Modified.BlendColor	= a_IsAvailable ? Palette.ListNormalBlendColor : Palette.ListUnavailableColor;
			}
		}
	}
}
