/*
 * Lays out child objects in a single row or column and keeps keyboard and pointer selection over
 * them through an owned GridController. It also runs a per-entry callback when the selected entry
 * is confirmed. An entry's index in m_ListEntries decides both its grid cell and its pixel offset,
 * which is the summed size of the entries before it. Adding, removing and sorting change that
 * order and rebuild the grid cells. Pixel offsets are set directly on add and afterwards corrected
 * in OnPostTransform, either instantly or through a tween set with SetPositionChangeTween.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

using DalreDex.UserInterface;
using DalreDex.UserInterface.Core;
using DalreDex.UserInterface.Style;
using DalreDex.UserInterface.View;
using DalreDex.UserInterface.Tweening;
using DalreDex.UserInterface.Events;
using DalreDex.Core;
using DalreDex.Core.Signal;
using DalreDex.InputSystem;
using DalreDex.Localization;

namespace DalreDex.UserInterface.UIElement
{
	public class UIElementList : UIElementStaticDataParsable
	{
		/// <summary>
		/// Called on every tween step with the tween's progress value; MoveTweenLinear is one
		/// ready-made implementation.
		/// </summary>
		public delegate void MovementTweenUpdate( UIDisplayObject a_Object, Dimension a_SourcePosition, Dimension a_TargetPosition, float a_TimeUnit );
		public delegate void OnOptionSelectedDelegate();
		
        private EListLayoutType						    m_LayoutType;

		private GridController							m_GridController = new GridController();
		
		private MovementTweenUpdate						m_MoveTweenUpdateFunction			= null;
		private float									m_MoveTweenDuration					= 1f;
		
		private List<ListEntry>							m_ListEntries						= new List<ListEntry>();
		
		/// <summary>
		/// Ties a listed object to its selection-change handler and confirm callback. The tweening
		/// flag stops OnPostTransform from starting a second move while one is running.
		/// </summary>
		private class ListEntry
		{
			public UIEventHandler							m_Object;
			public GridController.OnSelectedDelegate		m_SelectionHandler;
			public OnOptionSelectedDelegate					m_OnOptionSelected;
			public bool										m_IsTweeningToNewPosition;
		}
		
		public UIElementList():base()
		{
			// Directional input moves the grid selection. Confirm and click both go to
			// OnSelectionConfirmed, which looks up the entry for the current selection.
			m_GridController.RegisterInputEventHandler<UIInputEvent>( new UIEventHandler.InputEventHandler( EInputEvent.Left, m_GridController.SelectLeft ), 
		                                                              new UIEventHandler.InputEventHandler( EInputEvent.Right, m_GridController.SelectRight ), 
		                                                              new UIEventHandler.InputEventHandler( EInputEvent.Up, m_GridController.SelectUp ), 
		                                                              new UIEventHandler.InputEventHandler( EInputEvent.Down, m_GridController.SelectDown ), 
		                                                              new UIEventHandler.InputEventHandler( EInputEvent.Confirm, OnSelectionConfirmed ) );
			
			m_GridController.RegisterPointerEventHandler(
				new UIEventHandler.PointerEventHandler( EUIPointerEvent.Click, OnSelectionConfirmed )
			);
			
			// The grid controller is a child placed at the list's origin, so it receives the
			// events routed through the list.
			AddChild( m_GridController );
			m_GridController.LocalPosition = new Dimension();
			m_GridController.Size = new Dimension( Vector2.zero, new Vector2( 1.0f, 1.0f ) );
			
			// Moving the pointer over an entry moves the selection to it, so hovering and clicking
			// act on the same entry.
			RegisterEventHandler( new MessageSignalDelegate<UIPointerMoveEvent>( OnPointerMovedEvent ) );
		}
		
		private EListLayoutType LayoutType
		{
			get { return m_LayoutType; }
			set { m_LayoutType = value; }
		}
		
		override protected void OnPostTransform( UIDisplayObject a_Parent )
		{
			// Runs after each layout pass and moves entries whose sizes or order changed to their
			// new offsets. Entries still tweening are skipped and picked up on a later pass after
			// their tween completes.
			foreach( ListEntry entry in m_ListEntries )
			{
				if( !entry.m_IsTweeningToNewPosition)
				{
					Dimension position = GetObjectPositionForListElement( entry.m_Object );
					if( position != entry.m_Object.LocalPosition )
					{
						MoveObject( entry, entry.m_Object.LocalPosition, position );
					}
				}
			}
		}
		
		private void MoveObject( ListEntry a_Entry, Dimension a_SourcePosition, Dimension a_TargetPosition )
		{
			// Without a tween function the move is instant. With one, the tween calls it on each
			// step with the captured source and target, and the flag is cleared on completion.
			if( m_MoveTweenUpdateFunction != null )
			{
				a_Entry.m_IsTweeningToNewPosition = true;

				new DalreDex.UserInterface.Tweening.Tween()
				{
					OnUpdate = delegate( float a_TimeUnit )
					{
                        m_MoveTweenUpdateFunction( a_Entry.m_Object, a_SourcePosition, a_TargetPosition, a_TimeUnit );
					},
					OnComplete = delegate()
					{
                        a_Entry.m_IsTweeningToNewPosition = false;		
					},
					Duration = m_MoveTweenDuration
				}
                .ZeroToOne();
			}
			else
            {
                a_Entry.m_Object.LocalPosition = a_TargetPosition;
            }
		}
		
        override protected void ApplyTypeSpecificProperties( UIElementStaticData a_ElementData )
        {	
            LayoutType = a_ElementData.GetValue<EListLayoutType>( EUIElementProperty.ListLayout );
			// Reads AutoSize, which the base class has already applied from the same data before
			// this method runs.
			m_GridController.AutoSize = AutoSize;
        }

        override protected void ResetTypeSpecificProperties()
        {
			LayoutType = EListLayoutType.Vertical;
        }
		
		public void AddToList( UIEventHandler a_Object )
		{
			AddToList( a_Object, null, null );
		}

		public void AddToList( UIEventHandler a_Object, GridController.OnSelectedDelegate a_SelectionChangedHandler )
		{
			AddToList( a_Object, a_SelectionChangedHandler, null );
		}
		
		public void AddToList( UIEventHandler a_Object, GridController.OnSelectedDelegate a_SelectionChangedHandler, OnOptionSelectedDelegate a_OnOptionSelected )
		{
			ListEntry newEntry = new ListEntry();
			newEntry.m_Object	 			= a_Object;
			newEntry.m_SelectionHandler 	= a_SelectionChangedHandler;
			newEntry.m_OnOptionSelected		= a_OnOptionSelected;
			
			m_ListEntries.Add( newEntry );
			
			// The entry must already be in m_ListEntries, because its grid cell and offset both
			// come from its index there. For example, the third entry of a vertical list gets cell
			// (0, 2).
			IVector2 gridPos = GetGridPositionForListElement( a_Object );
			
			m_GridController.AddToGrid( gridPos.x, gridPos.y, a_Object, a_SelectionChangedHandler );
			
			// Placed directly at the summed size of the entries before it, without tweening.
			a_Object.LocalPosition = GetObjectPositionForListElement( a_Object );
		}
		
		public void RemoveFromList( UIEventHandler a_Object )
		{
			// The grid cell is looked up before the entry leaves m_ListEntries, while its index
			// still matches the cell it was added at. The rebuild then re-adds the remaining
			// entries at their new indices, and pixel offsets are corrected later in
			// OnPostTransform.
			ListEntry entry = GetListEntryForObject( a_Object );
			
			//Remove from List
			IVector2 gridPos = GetGridPositionForListElement( entry.m_Object );
			m_GridController.RemoveFromGrid( gridPos.x, gridPos.y );
			
			m_ListEntries.Remove( entry );
			
			//Regenerate grid
			RebuildGridControllerPositions();
		}
		
		public int GetListCount()
		{
			return m_ListEntries.Count;
		}
		
		private void RebuildGridControllerPositions()
		{
			// Clears every cell and re-adds each entry at the cell derived from its current index,
			// keeping the grid in step with the list's order.
			m_GridController.ClearGrid();
			
			//Add back in sorted order
			foreach( ListEntry entry in m_ListEntries )
			{
				IVector2 gridPos = GetGridPositionForListElement( entry.m_Object );
				m_GridController.AddToGrid( gridPos.x, gridPos.y, entry.m_Object, entry.m_SelectionHandler );
			}
		}

		public void ClearList()
		{
			// Empties the grid cells and the entries together so the two stay in step.
			m_GridController.ClearGrid();
			m_ListEntries.Clear();	
		}
		
		public void Sort( Comparison<UIEventHandler> a_Comparer )
		{
			Comparison<ListEntry> comparer = delegate( ListEntry lhs, ListEntry rhs )
			{
				int result = a_Comparer( lhs.m_Object, rhs.m_Object );
				return result;
			};
			
			// List.Sort does not keep the relative order of entries the comparer treats as equal;
			// CustomSort does.
			m_ListEntries.Sort( comparer );
			
			RebuildGridControllerPositions();
		}

        /// <summary>
        /// Insertion sort: each entry goes before the first already-placed entry it compares less
        /// than, or at the end otherwise, so equal entries keep their original order. For keys 2,
        /// 1, 2' the steps give [2], then [1, 2], then [1, 2, 2']. It makes up to n squared
        /// comparisons.
        /// </summary>
        public void CustomSort(Comparison<UIEventHandler> a_Comparison)
        {
            List<ListEntry> tempList = new List<ListEntry>( m_ListEntries.Count );

            foreach( ListEntry entry in m_ListEntries )
            {
                bool inserted = false;
                for( int i = 0 ; i < tempList.Count ; i++ )
                {
                    int difference = a_Comparison( entry.m_Object, tempList[ i ].m_Object );
                    if( difference < 0 )
                    {
                        tempList.Insert( i, entry );
                        inserted = true;
						break;
                    }
                }

                if( !inserted )
                {
                    tempList.Add( entry );
                }
            }

            m_ListEntries = tempList;			
			RebuildGridControllerPositions();
        }
		
		private void OnSelectionConfirmed( UIEventMessageBase a_Event )
		{
			// Runs the confirm callback of the entry at the grid's current selection. The event is
			// marked handled only if that entry has a callback, so other handlers still see it
			// otherwise.
			if( m_ListEntries.Count > 0 )
			{
				int selectedIndex			 		= GetSelectedIndex();
				ListEntry entry						= m_ListEntries[ selectedIndex ];
				OnOptionSelectedDelegate del		= entry.m_OnOptionSelected;
				
				if( del != null )
				{
					del();
					a_Event.EventIsHandled = true;
				}
			}
		}
		
		public int GetSelectedIndex()
		{
			UIEventHandler selectedObject = m_GridController.GetSelectedObject();
			// Matches by reference against the grid's selected object and gives -1 when no entry
			// holds it.
			return m_ListEntries.FindIndex( delegate( ListEntry obj ) { return obj.m_Object == selectedObject; } );
		}
		
		private IVector2 GetGridPositionForListElement( UIEventHandler a_Object )
		{
			int index = m_ListEntries.FindIndex( delegate( ListEntry obj ) { return obj.m_Object == a_Object; } );
			
			Assert.Check( index != -1, "ListElement not present in the list" );
			
			// Vertical lists use column 0 with the index as row; horizontal lists use the index as
			// column with row 0.
			switch( m_LayoutType )
			{
				case EListLayoutType.Vertical:
					return new IVector2( 0, index );
				
				case EListLayoutType.Horizontal:
					return new IVector2( index, 0 );
				
				default:
					Assert.Fail( "Unknown EListLayoutType (" + m_LayoutType + ") for UIElementList (GetGridPosition)" );
					break;
			}
			
			// Reached after an unknown layout, giving cell (0, 0).
			return new IVector2();
		}
		
		private Dimension GetObjectPositionForListElement( UIEventHandler a_Object )
		{
			Vector2 pos = new Vector2();
			
			// Sums the heights (vertical) or widths (horizontal) of the entries before the object
			// and stops at it, so heights 20 and 30 put the third entry at y = 50. An object not
			// in the list gets the total of all entries.
			foreach( ListEntry entry in m_ListEntries )
			{
				if( a_Object != entry.m_Object )
				{
					switch( m_LayoutType )
					{
						case EListLayoutType.Vertical:
							pos.y += entry.m_Object.ScreenHeight;
							break;
						
						case EListLayoutType.Horizontal:
							pos.x += entry.m_Object.ScreenWidth;
							break;
					
						default:
							Assert.Fail( "Unknown EListLayoutType (" + m_LayoutType + ") for UIElementList (GetObjectPosition)" );
							break;
					}
				}
				else
				{
					break;
				}
			}
			
			return new Dimension( pos, Vector2.zero );
		}
		
		private ListEntry FindListEntryForObject( UIEventHandler a_Object )
		{
			ListEntry entry = m_ListEntries.Find( delegate( ListEntry obj ) { return obj.m_Object == a_Object; } );

			return entry;
		}
		
		private ListEntry GetListEntryForObject( UIEventHandler a_Object )
		{
			ListEntry entry = FindListEntryForObject( a_Object );
			
			Assert.Check( entry != null, "Could not find list entry for object " + a_Object + " in UIElementList" );
			
			return entry;
		}
		
		public void SetPositionChangeTween( MovementTweenUpdate a_Function, float a_Duration )
		{
			m_MoveTweenUpdateFunction = a_Function;
			m_MoveTweenDuration = a_Duration;
		}
		
		public static void MoveTweenLinear( UIDisplayObject a_Object, Dimension a_SourcePosition, Dimension a_TargetPosition, float a_TimeUnit )
		{
			// Interpolates only the offset parts of the position linearly; a time unit of 0.5 puts
			// the object halfway.
			a_Object.LocalPosition.OffsetX = Mathf.Lerp( a_SourcePosition.OffsetX, a_TargetPosition.OffsetX, a_TimeUnit );
			a_Object.LocalPosition.OffsetY = Mathf.Lerp( a_SourcePosition.OffsetY, a_TargetPosition.OffsetY, a_TimeUnit );
		}
		
		private void OnPointerMovedEvent( UIPointerMoveEvent a_Message )
		{
			// Only pointer positions inside the list's screen rectangle can change the selection.
			// The first entry whose rectangle contains the point is chosen, and the move event is
			// marked handled.
			if( GetScreenRect().Contains( a_Message.PointerPosition ) )
			{
				ListEntry potentialSelectionEntry = FindElementAtScreenPosition( a_Message.PointerPosition );
				
				if( potentialSelectionEntry != null )
				{
					m_GridController.SelectAt( GetGridPositionForListElement( potentialSelectionEntry.m_Object ) );
					a_Message.EventIsHandled = true;
				}
			}
		}
		
		private ListEntry FindElementAtScreenPosition( Vector2 a_GUIScreenPosition )
		{
			ListEntry clickedEntry = null;
			
			foreach( ListEntry entry in m_ListEntries )
			{
				Rect screenRect = entry.m_Object.GetScreenRect();
				
				if( screenRect.Contains( a_GUIScreenPosition ) )
				{
					clickedEntry = entry;
					break;
				}
			}	
			
			return clickedEntry;
		}
		
		public bool HasElementAtScreenPosition( Vector2 a_GUIScreenPosition )
		{
			return FindElementAtScreenPosition( a_GUIScreenPosition ) != null;
		}
	}
}
