/*
 * Base class for UI widgets built from named static-data layouts. CreateFromStaticData records the
 * layout name and substitutions, then builds the element tree by recursively walking the layout's
 * root and children. On a UIEventReloadLayoutData event, the same walk runs in reload mode: it
 * finds the existing children by name and reapplies their properties instead of creating new ones.
 * Subclasses hook in through OnWidgetInitialized, which runs only on creation, and
 * OnWidgetLayoutDataLoaded, which runs after every load.
 */
using UnityEngine;
using System;
using DalreDex.Core;
using DalreDex.StaticData;
using DalreDex.Localization;
using DalreDex.UserInterface.Core;
using DalreDex.UserInterface.Widget;
using DalreDex.UserInterface.UIElement;
using DalreDex.UserInterface.Style;
using DalreDex.UserInterface.Events;



namespace DalreDex.UserInterface.Widget
{
	public class UserInterfaceWidgetBase : UIElementStaticDataParsable
	{
		//*********************************************************************
		//
		private SubstitutionList					m_SubstitutionList;
		private UIElementStaticDataParsable			m_RootElement;
		private EWidgetLoadType						m_LoadType;

		private int									m_ElementID;
		private string								m_DefinitionFileName;

		//*********************************************************************
		//
		public UserInterfaceWidgetBase()
		{
			// Widgets size themselves automatically unless their layout properties change that.
			AutoSize								= true;
			
			// Every widget reloads its layout when it receives a UIEventReloadLayoutData event.
			RegisterEventHandler<UIEventReloadLayoutData>( OnReloadLayoutDataEvent );
		}

		//*********************************************************************
		//
		private void OnReloadLayoutDataEvent( UIEventReloadLayoutData a_Event )
		{
			ReloadFromStaticData();
		}

		//*************************************************************************
		//
		public void CreateFromStaticData( string a_StaticDataName, SubstitutionList a_SubstitutionList )
		{
			// Both are kept so ReloadFromStaticData can repeat the load with the same
			// substitutions.
			m_SubstitutionList						= a_SubstitutionList;
			m_DefinitionFileName					= a_StaticDataName;

			LoadFromStaticData( m_DefinitionFileName, EWidgetLoadType.CreateAllNew );
		}

		//*************************************************************************
		//
		public void ReloadFromStaticData()
		{
			// Does nothing until CreateFromStaticData has set a definition name.
			if( string.IsNullOrEmpty( m_DefinitionFileName ) == false )
			{
				LoadFromStaticData( m_DefinitionFileName, EWidgetLoadType.ReloadProperties );
			}
		}

		//*************************************************************************
		//
		private void LoadFromStaticData( string a_StaticDataName, EWidgetLoadType a_LoadType )
		{
			// The counter restarts on each load, and names are drawn in the same depth-first order
			// each time. An unnamed root therefore gets STATIC_DATA_ELEMENT0 on creation and again
			// on reload, so reload can find generated names.
			m_ElementID								= 0;
			m_LoadType								= a_LoadType;

			UIWidgetData l_Data						= StaticDataManager.GetData<UIWidgetData>( a_StaticDataName );

			UIElementStaticData l_RootData			= new UIElementStaticData( l_Data.RootElement, m_SubstitutionList );
			// Only creation builds and attaches the root. A reload reuses the root from the first
			// load.
			if( m_LoadType == EWidgetLoadType.CreateAllNew )
			{
				m_RootElement						= UIElementFactory.CreateElementFromStaticData( new UIElementStaticData( l_Data.RootElement, m_SubstitutionList ) );
				AddChild( m_RootElement );
			}



			// The root draws a name first, so in the counter the root comes before any child.
			m_RootElement.Name						= GetElementName( l_RootData );
			ParseStaticData( l_RootData, m_RootElement );

			// Make the element fill it's parent
			m_RootElement.Size						= new Dimension(Vector2.zero, Vector2.one );
			m_RootElement.LocalPosition				= new Dimension(Vector2.zero, Vector2.zero );

			// The root's own properties are applied after the fill-parent size and position.
			ApplyProperties( l_RootData );

			// If this is a re-load operation (loading new layout data)
			// We don't want to call initialize again and fill data again
			if( a_LoadType != EWidgetLoadType.ReloadProperties )
			{
				// Creation calls OnWidgetInitialized and then OnWidgetLayoutDataLoaded. A reload
				// calls only OnWidgetLayoutDataLoaded.
				OnWidgetInitialized();
			}

			OnWidgetLayoutDataLoaded();
		}

		//*********************************************************************
		//
		protected override void OnPreTransform( UIDisplayObject a_Parent )
		{
		}

		//*********************************************************************
		//
		protected override void ApplyTypeSpecificProperties( UIElementStaticData a_ElementData )
		{

		}

		//*********************************************************************
		//
		protected override void ResetTypeSpecificProperties()
		{

		}

		//*********************************************************************
		//
		protected virtual void OnWidgetInitialized()
		{
		}

		//*********************************************************************
		//
		protected virtual void OnWidgetLayoutDataLoaded()
		{
		}

		//*********************************************************************
		//
		protected virtual void ApplyWidgetProperties( UIElementData.WidgetProperties a_WidgetProperties )
		{
		}

		//*********************************************************************
		//
		private void ParseStaticData( UIElementStaticData a_StaticData, UIElementStaticDataParsable a_Element )
		{
			// This function expects a_Element to be valid!

			a_Element.ApplyProperties( a_StaticData );

			// Children are handled in static-data order. That order drives both the generated
			// names and the depth-first recursion.
			if( a_StaticData.HasChildren() == true )
			{
				foreach( UIElementStaticData l_ChildData in a_StaticData.GetChildren() )
				{
					UIElementStaticDataParsable l_Element	= null;

					// Create new element for data type otherwise find existing child element
					if( m_LoadType == EWidgetLoadType.CreateAllNew )
					{
						if( l_ChildData.HasValue( EUIElementProperty.Widget ) == true )
						{
							// A child node with a Widget property becomes a full widget from
							// WidgetFactory, which loads its own layout. Otherwise the child is a
							// plain element built from the node.
							UserInterfaceWidgetBase l_NewWidget	= WidgetFactory.CreateWidgetByType( l_ChildData.GetValue<EWidgetType>( EUIElementProperty.Widget ) );
							if( l_ChildData.HasValue( EUIElementProperty.WidgetProperties ) == true )
							{
								l_NewWidget.ApplyWidgetProperties( l_ChildData.GetValue<UIElementData.WidgetProperties>( EUIElementProperty.WidgetProperties ) );
							}
							l_Element					= l_NewWidget;
						}
						else
						{
							l_Element					= UIElementFactory.CreateElementFromStaticData( l_ChildData );
						}
						
						// Named before being attached, so later name lookups, including those on
						// reload, can find it.
						l_Element.Name						= GetElementName( l_ChildData );
						a_Element.AddChild( l_Element );
					}
					else
					{
						// Find existing element by name
						UIDisplayObject l_FoundElement		= a_Element.GetChildByName( GetElementName( l_ChildData ), false );
						// In reload mode, the element with this node's name is matched and reused,
						// rather than built again.
						l_Element							= l_FoundElement as UIElementStaticDataParsable;

						// Apply widget properties if there are any
						if( l_ChildData.HasValue( EUIElementProperty.WidgetProperties ) == true )
						{
							UserInterfaceWidgetBase l_FoundWidget	= l_FoundElement as UserInterfaceWidgetBase;
							Assert.Check( l_FoundWidget != null, "Found widget properties in static data but element is not a widget" );

							if( l_FoundWidget != null )
							{
								l_FoundWidget.ApplyWidgetProperties( l_ChildData.GetValue<UIElementData.WidgetProperties>( EUIElementProperty.WidgetProperties ) );
							}
						}

						if( l_FoundElement != null )
						{
							// Resetting before the recursive call lets the following
							// ParseStaticData apply this node's properties from scratch.
							l_Element.ResetProperties();
						}
						else
						{
							Debug.LogWarning( "Failure reloading widget. One or more child elements were not found" );
							// A missing child stops processing of the remaining siblings at this
							// level, and a warning is logged.
							break;
						}
					}

					// The recursion applies this child's properties first and then handles its own
					// children.
					ParseStaticData( l_ChildData, l_Element );
				}
			}
		}

		//*************************************************************************
		//
		private HashCode GetElementName( UIElementStaticData a_StaticDataNode )
		{
			// The counter advances for every node, named or not, so the generated numbers follow
			// node position rather than counting only unnamed nodes.
			HashCode l_ElementName	= new HashCode( "STATIC_DATA_ELEMENT" + m_ElementID );
			m_ElementID++;

			if( a_StaticDataNode.HasValue( EUIElementProperty.Name ) == true )
			{
				l_ElementName		= new HashCode( a_StaticDataNode.GetValue<string>( EUIElementProperty.Name ) );
			}

			return l_ElementName;
		}

		//*********************************************************************
		//
		private enum EWidgetLoadType
		{
			/// <summary>
			/// CreateAllNew builds elements and calls OnWidgetInitialized. ReloadProperties reuses
			/// elements found by name.
			/// </summary>
			CreateAllNew			= 0,
			ReloadProperties		= 1
		}


	}
}
