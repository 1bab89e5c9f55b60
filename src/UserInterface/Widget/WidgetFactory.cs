/*
 * Builds widgets in two ways. CreateWidget constructs a known type and loads a named layout into
 * it. CreateWidgetByType maps an EWidgetType to a constructor, and UserInterfaceWidgetBase uses it
 * for child nodes that carry a Widget property. The type map is filled once in the static
 * constructor.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using DalreDex.UserInterface;
using DalreDex.UserInterface.UIElement;
using DalreDex.UserInterface.Core;
using DalreDex.StaticData;
using DalreDex.Localization;
using DalreDex.Utility.ArithmaticHelper;
using DalreDex.UserInterface.Style;
using DalreDex.Utility;
using DalreDex.Core;


namespace DalreDex.UserInterface.Widget
{

	public static class WidgetFactory
	{
		//********************************************
		//
		private delegate UserInterfaceWidgetBase ConstructorFunction();


		//********************************************
		//
		private static Dictionary<EWidgetType, ConstructorFunction>	ms_ConstructionDictionary;

		
		//********************************************
		//
		static WidgetFactory()
		{
			ms_ConstructionDictionary	= new Dictionary<EWidgetType, ConstructorFunction>();
			// Only these two types can be created by type. Any other EWidgetType fails the assert
			// in CreateWidgetByType.
			ms_ConstructionDictionary.Add( EWidgetType.StatusEffectWidget, () => {return new StatusEffectWidget();} );
			ms_ConstructionDictionary.Add( EWidgetType.ControlButtonWidget, () => {return new ControlButtonWidget();} );
		}

		/// <summary>
		/// Type safe way of creating widgets. Requires all Widgets to have a default constructor specified and not to be abstract
		/// </summary>
		public static WIDGET_LOGIC_TYPE CreateWidget<WIDGET_LOGIC_TYPE>( string a_WidgetName, SubstitutionList a_ArgumentList ) where WIDGET_LOGIC_TYPE: UserInterfaceWidgetBase, new()
		{
			// The layout is loaded after the default constructor runs. RegisterAbility builds
			// SelectableListEntryWidget this way; that type's constructor loads no layout itself.
			WIDGET_LOGIC_TYPE l_Widget		= new WIDGET_LOGIC_TYPE();
			l_Widget.CreateFromStaticData( a_WidgetName, a_ArgumentList );
			return l_Widget;
		}

		public static UserInterfaceWidgetBase CreateWidgetByType( EWidgetType a_Type  )
		{
			ConstructorFunction l_ConstructorFunction	= null;
			// TryGetValue leaves the delegate null for an unregistered type, which the assert
			// reports.
			ms_ConstructionDictionary.TryGetValue( a_Type, out l_ConstructorFunction );

			Assert.Check( l_ConstructorFunction != null, "Unable to create Widget by type " + a_Type + ". No constructor function attached in the WidgetFactory" );
			return l_ConstructorFunction();
		}
	}

}
