/*
 * Finds paths over the hex grid with an A*-style search, using hex distance as the estimate and
 * each tile's PathingCost as the step cost. Every search works on a collision map from
 * CopyCollisionMap, marking tiles PATH_SEARCH_BLOCKED as they are queued or expanded so none is
 * queued twice. GetPath runs one search per consecutive pair of waypoints and joins the legs into
 * a TilePathChain, optionally trimmed to a total cost. GetPossibleDestinationCoordinates reuses
 * the same expansion as a flood fill to list the tiles reachable within a cost budget.
 */
using System.Collections;
using System.Collections.Generic;
using DalreDex.BattleSystem.Grid;
using DalreDex.Core;
using DalreDex.Utility;
using UnityEngine;

namespace DalreDex.BattleSystem.Pathing {
	/// <summary>
	/// The path calculator performs the basic pathing search routines.
	/// </summary>
	public class TilePathCalculator {
		private const float				HUERISTIC_TILE_PATHING_COST = 1.0f;		// the hueristic cost used to determine the tile path cost.
		/// <summary>
		/// Counts popped entries; on passing it TryCalculatePath stops and yields no path unless
		/// the goal was already reached, and GetPossibleDestinationCoordinates returns null.
		/// </summary>
		private const int				MAX_PATH_CALCULATION_CYCLES = 9000;		// we don't want this to ever spin out of control...
		
		private HexGrid					m_HexGrid;
		
		/// <summary>
		/// Search node; its comparer orders entries by m_FullCost, lower first, and the open list
		/// is built with it. m_CostFromStart includes hint multipliers while m_NodePathingCost
		/// holds only the tile's own cost.
		/// </summary>
		class PathEntry : IComparer {
			public AxialCoordinate		m_GridPosition;
			public float				m_FullCost;
			public float				m_CostFromStart;
			public float				m_HeuristicPathCost;		// The hueristic path cost.
			public float				m_NodePathingCost;			// the cost it takes to move to the given node.
			public PathEntry			m_PreviousEntry;

			int System.Collections.IComparer.Compare (object a_First, object a_Second)
			{
				PathEntry firstEntry = (PathEntry)a_First;
				PathEntry secondEntry = (PathEntry)a_Second;
				if (firstEntry.m_FullCost > secondEntry.m_FullCost)
					return 1;
				if (firstEntry.m_FullCost < secondEntry.m_FullCost)
					return -1;
				return 0;
			}
		}
		
		/// <summary>
		/// State for one query: the collision map, endpoints, hints and the open and closed lists;
		/// the PathEntry passed to the open list serves only as its comparer.
		/// </summary>
		class PathQueryData {			
			public HexGridCollision m_CollisionGrid;
			public AxialCoordinate m_StartGridPosition;
			public AxialCoordinate m_EndGridPosition;
			public TilePathingHints m_Hints;

			public InsertionSortList<PathEntry> m_OpenList = new InsertionSortList<PathEntry>( new PathEntry() );
			public List<PathEntry> m_ClosedList = new List<PathEntry>();
		}
		
		public TilePathCalculator( HexGrid a_Grid ) {
			m_HexGrid = a_Grid;
		}
		
		/// <summary>
		/// Needs at least two waypoints, and each leg starts where the previous one ended; for
		/// waypoints A, B, C it searches A to B, then B to C, and adds both legs to the chain.
		/// </summary>
		public TilePathChain GetPath( TilePathChainWaypoints a_Waypoints ) {
			Assert.Check( a_Waypoints.GetWaypointCount() > 1, "At least two waypoints need to be defined for path to be calculated" );
			var startPoint = a_Waypoints.GetWaypointByIndex( 0 );
			var tilePath = new TilePathChain();
			for( int i = 1; i < a_Waypoints.GetWaypointCount(); ++i ) {
				var currentPoint = a_Waypoints.GetWaypointByIndex( i );
				var newPath = TryCalculatePath( startPoint, currentPoint, a_Waypoints.PathingHints );
				// On failure the chain is marked invalid and returned with the legs found so far.
				if( newPath == null ) {
					tilePath.SetValid( false );
					Assert.Fail( "Could not calculate path from " + startPoint + " to " + currentPoint );
					return tilePath;
				}
				tilePath.AddWaypoint( startPoint, currentPoint, newPath );
				startPoint = currentPoint;
			}
			return tilePath;
		}
		
		/// <summary>
		/// Legs are summed until one would exceed the budget; that leg is shrunk to the remaining
		/// budget and the legs after it are removed. E.g. legs costing 3 and 4 with a cutoff of 5:
		/// the first fits (total 3), the second would reach 7, so it is shrunk with 2 left.
		/// </summary>
		public TilePathChain GetPath( TilePathChainWaypoints a_Waypoints, float a_PathingCostCutoff ) {
			var path = GetPath( a_Waypoints );
			var currentPathingCost = 0f;
			foreach( var entry in path.GetWaypoints() ) {
				var entryCost = entry.m_Path.TotalPathingCost;
				if( currentPathingCost + entryCost > a_PathingCostCutoff ) {
					var waypointRemainingCost = a_PathingCostCutoff - currentPathingCost;
					entry.m_Path.ShrinkPathByPathingCost( waypointRemainingCost );
					
					path.RemoveWaypointsAfter( entry );
					break;
				} else {
					currentPathingCost += entryCost;
				}
			}
			return path;
		}
		
		/// <param name="a_Hints">Contains information on tile cost when moving between waypoints.</param>
		private TilePath TryCalculatePath( AxialCoordinate a_GridStart, AxialCoordinate a_GridEnd, TilePathingHints a_Hints ) {
			Assert.Check( m_HexGrid != null, "Trying to calculate a path while there is not grid set in the PathCalculator" );
			
			var pathQueryData = new PathQueryData();
			pathQueryData.m_StartGridPosition = a_GridStart;
			pathQueryData.m_EndGridPosition = a_GridEnd;
			pathQueryData.m_CollisionGrid = m_HexGrid.CopyCollisionMap();
			pathQueryData.m_Hints = a_Hints;
			
			Assert.Check( m_HexGrid.IsWithinGridBounds( a_GridStart ), "Path start position is outside of grid");
			Assert.Check( m_HexGrid.IsWithinGridBounds( a_GridEnd ), "Path end position is outside of grid" );
			Assert.Check( !pathQueryData.m_CollisionGrid.HasGridState( a_GridEnd, EGridState.BLOCKED ), "Destination grid position has a BLOCKED grid state. " );
			
			// The start node has zero cost from start and zero node cost, so the path's first node
			// adds nothing to its total.
			var firstEntry = new PathEntry();
			firstEntry.m_GridPosition = a_GridStart;
			firstEntry.m_CostFromStart = 0.0f;
			firstEntry.m_HeuristicPathCost = CalculateHeuristicPathCost( a_GridStart, pathQueryData );
			firstEntry.m_FullCost = firstEntry.m_HeuristicPathCost;
			firstEntry.m_NodePathingCost = 0;
			firstEntry.m_PreviousEntry = null;
			pathQueryData.m_OpenList.Add( firstEntry );
			
			// Start path calculation
			float bestPathCost = 1e+25f;

			PathEntry foundEntry = null;
			bool foundPath = false;
			int infiniteCounter = 0;
			while( pathQueryData.m_OpenList.GetSize() > 0 ) {
				PathEntry entry = pathQueryData.m_OpenList.PopFront();
				pathQueryData.m_ClosedList.Add( entry );
				
				if( entry.m_GridPosition == a_GridEnd ) {
					foundPath = true;
					if( bestPathCost > entry.m_FullCost ) {
						foundEntry = entry;
						bestPathCost = entry.m_FullCost;
					}
					break;
				} else {
					// This matters for the start tile, which is queued without being marked; other
					// tiles were already marked when they were queued.
					pathQueryData.m_CollisionGrid.SetGridState( entry.m_GridPosition, EGridState.PATH_SEARCH_BLOCKED );
					FindNewPathNodes( entry, ref pathQueryData, bestPathCost );
				}
				
				++infiniteCounter;
				if( infiniteCounter > MAX_PATH_CALCULATION_CYCLES ) {
					Debug.LogError( "HexPathManager MAX_PATH_CALCULATION_CYCLES reached" );
					break;
				}
			}

			// Stays null when the goal was not reached, either because the open list ran out or
			// the cycle limit was hit.
			TilePath finalPath = null;
			if( foundPath ) {
				finalPath = CreatePathFromNodes( foundEntry );
			}
			
			return finalPath;
		}
		
		/// <summary>
		/// A tile is free only if it is neither blocked on the grid nor already seen by this
		/// search.
		/// </summary>
		private bool GridIsFree( AxialCoordinate a_Position, HexGridCollision a_CollisionMap ) {
			var state = a_CollisionMap.GetGridState( a_Position );
			return state != EGridState.BLOCKED && state != EGridState.PATH_SEARCH_BLOCKED;
		}
		
		/// <summary>
		/// Each accepted neighbour is marked at once, so it is queued at most once and keeps the
		/// cost of the first route that reached it. Hints scale only the search cost: a tile with
		/// PathingCost 2 and hint 1.5 adds 3 to m_CostFromStart but stores 2 as its node cost, so
		/// path totals ignore hints.
		/// </summary>
		private void FindNewPathNodes( PathEntry a_Entry, ref PathQueryData a_Data, float a_CurrentBestPathFullCost ) {
			HexTileEnumerator adjacentTiles = m_HexGrid.GetAdjacentTiles( a_Entry.m_GridPosition );
			foreach( var adjTile in adjacentTiles )	{
				if( !GridIsFree( adjTile.GridPosition, a_Data.m_CollisionGrid ) ) {
					continue;
				}
				
				var position = adjTile.GridPosition;

				a_Data.m_CollisionGrid.SetGridState( position, EGridState.PATH_SEARCH_BLOCKED );
					
				var pathingCost = GetPathingCostForTile( adjTile );
				var moveCost = pathingCost;
				// Hints are used to weight certain tiles in the final path calculation. Useful when AI moves around.
				float hintMultiplier = 1.0f;
				if( a_Data.m_Hints != null && a_Data.m_Hints.FindHint( position, out hintMultiplier ) ) {
					moveCost *= hintMultiplier;
				}
				
				var newEntry = new PathEntry();
				newEntry.m_GridPosition = position;
				newEntry.m_CostFromStart = CalculateCostFromStart( a_Entry.m_CostFromStart, moveCost ); 
				newEntry.m_HeuristicPathCost = CalculateHeuristicPathCost( position, a_Data );
				newEntry.m_FullCost = newEntry.m_CostFromStart + newEntry.m_HeuristicPathCost;
				newEntry.m_NodePathingCost = pathingCost;	// only save the movement cost of the node, so hints don't affect path lenghts.
				newEntry.m_PreviousEntry = a_Entry;
				// The tile stays marked even if it is not queued here; both callers pass 1e+25 as
				// the bound, so in practice every entry is queued.
				if( newEntry.m_HeuristicPathCost <= a_CurrentBestPathFullCost ) {
					a_Data.m_OpenList.Add( newEntry );
				}
			}
		}
		
		private float GetPathingCostForTile( HexTile a_Tile ) {
			return a_Tile.PathingCost;
		}

		private float CalculateCostFromStart( float a_PreviousCostFromStart, float a_PathingCost ) {
			return a_PreviousCostFromStart + a_PathingCost;
		}

		/// <summary>
		/// Hex distance times the constant; e.g. a tile three steps from the end gives 3.
		/// </summary>
		private float CalculateHeuristicPathCost( AxialCoordinate a_Position, PathQueryData a_Data ) {
			return HexGrid.GetHexDistance( a_Position, a_Data.m_EndGridPosition ) * HUERISTIC_TILE_PATHING_COST;
		}
		
		/// <summary>
		/// Walks m_PreviousEntry back from the goal and inserts each node at the front, so the path
		/// runs from start to goal and includes the start tile.
		/// </summary>
		private TilePath CreatePathFromNodes( PathEntry a_LastPathEntry ) {
			var tilePath = new TilePath();
			for( PathEntry entry = a_LastPathEntry; entry != null; entry = entry.m_PreviousEntry ) {
				var position = m_HexGrid.GetWorldPositionForGridPosition( entry.m_GridPosition );
				tilePath.AddFront( new TilePathNode( entry.m_GridPosition, position, entry.m_NodePathingCost ) );
			}
			return tilePath;
		}
		
		/// <summary>
		/// Gets the possible destination coordinates.
		/// </summary>
		/// <returns>The possible destination coordinates.</returns>
		/// <param name="a_StartPosition">A_ start position.</param>
		/// <param name="a_MaxPathingCost">Max path cost before we don't consider the tile a valid destination.</param>
		public CoordinateList GetPossibleDestinationCoordinates( AxialCoordinate a_StartPosition, int a_MaxPathingCost ) {
			// Flood fill: the end is set to the start so the estimate measures distance from the
			// start, and the loop runs until the open list empties. Collision comes from the
			// BattleManager instance's grid, while neighbour lookups still go through m_HexGrid;
			// no hints are set, so only tile costs count.
			var pathQueryData = new PathQueryData();
			pathQueryData.m_StartGridPosition = a_StartPosition;
			pathQueryData.m_CollisionGrid = BattleManager.GetInstance().Grid.CopyCollisionMap();
			pathQueryData.m_EndGridPosition = a_StartPosition;
			
			var firstEntry = new PathEntry();
			firstEntry.m_GridPosition = a_StartPosition;
			firstEntry.m_CostFromStart = 0.0f;
			firstEntry.m_HeuristicPathCost = CalculateHeuristicPathCost( a_StartPosition, pathQueryData );
			firstEntry.m_FullCost = firstEntry.m_HeuristicPathCost;
			firstEntry.m_NodePathingCost = 0;
			firstEntry.m_PreviousEntry = null;
			pathQueryData.m_OpenList.Add( firstEntry );
			
			int infiniteCounter = 0;
			while( pathQueryData.m_OpenList.GetSize() > 0 ) {
				PathEntry entry = pathQueryData.m_OpenList.PopFront();
				
				// Only add entries that are within the max path cost
				if( entry.m_CostFromStart <= a_MaxPathingCost ) {
					// Entries over budget are dropped without expanding, but their tiles stay
					// marked and are not reached again by another route. E.g. with budget 3 and
					// every tile costing 1, tiles up to three steps away are listed.
					pathQueryData.m_ClosedList.Add( entry );
					pathQueryData.m_CollisionGrid.SetGridState( entry.m_GridPosition, EGridState.PATH_SEARCH_BLOCKED );
					FindNewPathNodes( entry, ref pathQueryData, 1e+25f );
				}
				
				++infiniteCounter;
				if( infiniteCounter > MAX_PATH_CALCULATION_CYCLES ) {
					// Returns null rather than the tiles found so far.
					Assert.Fail( "GetPossibleDestinationCoordinates exceeded maximum cycle count" );
					return null;
				}
			}
			
			// The closed list holds the start tile whenever a_MaxPathingCost is not negative, so
			// in that case the result is never empty.
			List< AxialCoordinate > coordinateList = new List<AxialCoordinate>();
			coordinateList.Capacity = pathQueryData.m_ClosedList.Count;
			foreach( var entry in pathQueryData.m_ClosedList ) {
				coordinateList.Add( entry.m_GridPosition );
			}
			
			return new CoordinateList( coordinateList );
		}
	}
}
