using System;
using System.Collections;
using System.Collections.Generic;
using DalreDex.BattleSystem.Grid;
using DalreDex.Core;
using UnityEngine;

namespace DalreDex.BattleSystem.Pathing {
	public class TilePath {
		private float									m_TotalMovementCost;
		private List< TilePathNode >					m_NodeList = new List<TilePathNode>();

		public float TotalPathingCost {
			get { return m_TotalMovementCost; }
		}
		
		/// <summary>
		/// Nodes are added from the goal back to the start, so each one goes to the front.
		/// </summary>
		public void AddFront( TilePathNode a_Entry ) {
			m_NodeList.Insert( 0, a_Entry );
			// The running total includes the start node, whose cost is 0 from the calculator.
			m_TotalMovementCost += a_Entry.MoveCost;
		}
		
		public IEnumerable< TilePathNode > GetNodes() {
			return m_NodeList;
		}
		
		public TilePathNode GetByIndex( int a_Index ) {
			return m_NodeList[ a_Index ];
		}
		
		public int GetPathLength() {
			return m_NodeList.Count;
		}
		
		/// <summary>
		/// Shrinks the output path by the max distance. The last tile of the output path might not be a valid spot to end your move at.
		/// </summary>
		/// <param name="a_MaxPathingCost">Max path distance. Movement cost of tiles are taken into the calculation.</param>
		public void ShrinkPathByPathingCost( float a_MaxPathingCost ) {
			int pathIndex = 0;
			float dist = 0;
			foreach( var entry in m_NodeList ) {
				dist += entry.MoveCost;
				if( dist > a_MaxPathingCost ) {
					break;
				}
				pathIndex++;
			}
			ShrinkPath( pathIndex );
		}
		
		private void ShrinkPath( int a_NewSize ) {
			// Fails when the whole path fits within the limit, because the new size then equals
			// the count.
			Assert.Check( a_NewSize < m_NodeList.Count, "ShrinkPath new size must be smaller than current size" );
			
			var shrinkSize = m_NodeList.Count - a_NewSize;
			// The removed nodes' costs leave the running total with them.
			for( int i = a_NewSize; i < m_NodeList.Count; ++i ) {
				m_TotalMovementCost -= m_NodeList[ i ].MoveCost;
			}
			m_NodeList.RemoveRange( m_NodeList.Count - shrinkSize, shrinkSize );
		}
	}
}
