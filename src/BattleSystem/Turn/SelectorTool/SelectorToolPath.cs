using DalreDex.BattleSystem.Grid;
using DalreDex.BattleSystem.Pathing;
using DalreDex.BattleSystem.Unit;
using DalreDex.Core;
using DalreDex.InputSystem;
using System.Collections.Generic;
using UnityEngine;

namespace DalreDex.BattleSystem.Turn.SelectorTool
{
    /// <summary>
    /// Builds a multi-waypoint movement path whose total length stays within the unit's current
    /// movement points.
    /// </summary>
    public class SelectorToolPath : SelectorToolBase
    {
        private const string WAYPOINT_FLAG_PREFAB_PATH = "BattleSystem/WaypointFlagPrefab";

        private CoordinateList m_MoveableCoordinates;
        private TilePathChainWaypoints m_PathWaypoints;
        private TilePathChain m_CurrentCalculatedPath;

        private AxialCoordinate m_StartCoordinates;
        private AxialCoordinate m_LastSelectedTilePosition;
        private AxialCoordinate m_LastCursorTilePosition;

        private TilePathingHints m_PathingHints;
        /// <summary>
        /// Counts tiles including the start, so the steps taken are m_CurrentPathLength - 1.
        /// </summary>
        private int m_CurrentPathLength = 1;

        private PathIndicatorMesh m_PathIndicatorMesh = new PathIndicatorMesh();
        private List<GameObject> m_PathWaypointIndicators = new List<GameObject>();

        public SelectorToolPath(BattleUnit a_Unit, AxialCoordinate a_StartPosition) 
            : base(a_Unit, a_StartPosition, BattleSelectionCursor.ESelectionMode.BoundToGrid)
        {
            GetGridSelector().OnSelectedGridCoordinateChanged += SelectorToolPath_OnSelectedGridCoordinateChanged;

            m_StartCoordinates = a_StartPosition;
            m_LastSelectedTilePosition = a_StartPosition;
            m_LastCursorTilePosition = a_StartPosition;

            // ResetPath also builds the first set of movable coordinates and the highlights, so
            // the constructor needs no separate setup.
            ResetPath();
        }

        protected override void OnDestroy()
        {
            // Indicators are destroyed and references dropped before unsubscribing, and the grid
            // highlights are cleared last.
            base.OnDestroy();

            DestroyAllWaypointIndicators();

            m_MoveableCoordinates = null;
            m_PathWaypoints = null;
            m_PathingHints = null;
            m_PathIndicatorMesh = null;

            GetGridSelector().OnSelectedGridCoordinateChanged -= SelectorToolPath_OnSelectedGridCoordinateChanged;
            GetGridSelector().RemoveSelectionLimit();
            MonoSingleton<BattleManager>.GetInstance().Grid.HighlightAllTiles(ETileHighlightType.None);
        }

        public override void Update(float a_DeltaTime)
        {
            base.Update(a_DeltaTime);

            //Update path indicator position.
            m_PathIndicatorMesh.RenderMesh(a_DeltaTime, new Vector3(0.0f, 0.01f, 0.0f), Quaternion.identity);
        }

        public override EInputHandleResult HandleInput(InputData a_InputData)
        {
            EInputHandleResult result = EInputHandleResult.Success;

            //Is the user confirming their selection? (Simply using 'confirm').
            if (a_InputData.HasInputEvent(EInputEvent.Confirm) ||
                    a_InputData.HasInputEvent(EInputEvent.PointerClick))
            {
                AxialCoordinate tilePosition = GetGridSelector().SelectedGridCoordinate;

                // Confirming the same tile twice finishes the path.
                if (m_LastSelectedTilePosition == tilePosition)
                {
                    //This condition checks if we only have the user's
                    //start position in the path, and since we re-chose the
                    //same tile twice, we let select one-tile paths.
                    if (m_PathWaypoints.GetWaypointCount() == 1)
                    {
                        m_PathWaypoints.AddWaypoint(m_LastSelectedTilePosition);
                    }

                    result = EInputHandleResult.ToolFinished;
                }
                else if (m_MoveableCoordinates.ContainsCoordinate(tilePosition))
                {
                    CreateWaypointIndicator(tilePosition);
                    m_PathWaypoints.AddWaypoint(tilePosition);
                    m_LastSelectedTilePosition = tilePosition;

                    UpdateCurrentMovableCoordinates(tilePosition);

                    // When only the current tile is left reachable, no movement remains, so the
                    // path finishes on its own.
                    if (m_MoveableCoordinates.GetCoordinateCount() <= 1)
                    {
                        result = EInputHandleResult.ToolFinished;
                    }
                }
            }

            //Is the user cancelling? (By simply clicking the cancel button or right clicking -- 'AltClick').
            if (a_InputData.HasInputEvent(EInputEvent.Cancel) ||
                    a_InputData.HasInputEvent(EInputEvent.PointerAltClick))
            {
                //This condition checks that the user is currently at the start position,
                //and has not done anything at all, and so therefore is allowed to cancel
                //the whole selection.
                if (m_PathWaypoints.GetWaypointCount() == 1 &&
                    m_CurrentCalculatedPath == null &&
                    GetGridSelector().SelectedGridCoordinate == m_StartCoordinates)
                {
                    result = EInputHandleResult.ToolCanceled;
                }
                else
                {
                    // Otherwise a cancel clears all waypoints back to the start instead of leaving
                    // the tool.
                    ResetPath();
                }
            }

            return result;
        }

        public TilePathChainWaypoints GetPath()
        {
            return m_PathWaypoints;
        }

        private void ResetPath()
        {
            //We need to set the last cursor pointer to the player's feet,
            //so the pathfinding hints will begin to set from that starting
            //point and outwards. (And not somewhere else).
            if (m_PathWaypoints != null && 
                m_PathingHints != null)
            {
                GetGridSelector().SetSelectedCoordinates(m_StartCoordinates);
            }

            // Hints are replaced together with the waypoints, so hover hints from the discarded
            // path do not carry over.
            m_PathWaypoints = new TilePathChainWaypoints(m_StartCoordinates);
            m_PathingHints = new TilePathingHints();
            m_PathWaypoints.PathingHints = m_PathingHints;

            m_CurrentPathLength = 1;
            m_CurrentCalculatedPath = null;

            m_LastSelectedTilePosition = m_StartCoordinates;

            m_PathIndicatorMesh.ResetMesh();
            UpdateCurrentMovableCoordinates(m_StartCoordinates);

            DestroyAllWaypointIndicators();
        }

        private void HighlightTiles()
        {
            HexGrid grid = MonoSingleton<BattleManager>.GetInstance().Grid;

            //Clear highlights.
            grid.HighlightAllTiles(ETileHighlightType.None);

            for (int coordinateIndex = 0; coordinateIndex < m_MoveableCoordinates.GetCoordinateCount(); coordinateIndex++)
            {
                grid.HighlightTile(m_MoveableCoordinates.GetCoordinateByIndex(coordinateIndex), ETileHighlightType.ValidMoveDestination);
            }

            //Highlight path- We need the waypoints, so we can draw everything using the end points.
            if (m_CurrentCalculatedPath != null)
            {
                IEnumerable<TilePathChain.TilePathChainEntry> waypoints = m_CurrentCalculatedPath.GetWaypoints();

                foreach (TilePathChain.TilePathChainEntry waypoint in waypoints)
                {
                    foreach (TilePathNode pathPosition in waypoint.m_Path.GetNodes())
                    {
                        grid.HighlightTile(pathPosition.GridCoordinates, ETileHighlightType.PathQueued);
                    }
                }
            }
        }

        private void UpdateCurrentMovableCoordinates(AxialCoordinate a_Position)
        {
            //If the path has waypoint, but we have also re-calculate the path to determine the
            //length of it, and if it exceeds our movement points.
            if (m_PathWaypoints.GetWaypointCount() > 1)
            {
                // Only committed waypoints are used here, so the hover preview does not shrink the
                // remaining movement.
                RecalculatePath(m_PathWaypoints);
            }

            //Recalculate the movable coordinates using the current movement length.
            int maxMovementLength = ActiveUnit.Statistics.GetCurrentMovementPoints() - (m_CurrentPathLength - 1);

            Assert.Check(maxMovementLength >= 0, "Path is longer than should be allowed by the current movement points");
            
            m_MoveableCoordinates = MonoSingleton<BattleManager>.GetInstance().PathCalculator.GetPossibleDestinationCoordinates(
                a_Position,
                maxMovementLength);

            GetGridSelector().LimitSelection(m_MoveableCoordinates);
            HighlightTiles();
        }

        private void RecalculatePath(TilePathChainWaypoints a_Path)
        {
            m_CurrentPathLength = 1;

            m_CurrentCalculatedPath = MonoSingleton<BattleManager>.GetInstance().PathCalculator.GetPath(a_Path);

            m_PathIndicatorMesh.RebuildPathMesh(m_CurrentCalculatedPath, MonoSingleton<BattleManager>.GetInstance().Grid);

            //Don't update the end of the calculated path since it always gets cut off.
            //This is usually because when we add a new waypoint the path between the old end position and the new one
            //Contains the last path. As such, don't update the end length.
            foreach(TilePathChain.TilePathChainEntry pathSection in m_CurrentCalculatedPath.GetWaypoints())
            {
                // Each section's first tile repeats the previous section's end tile, so one is
                // subtracted per section. For example, sections of 3 and 4 tiles give 1 + 2 + 3 =
                // 6.
                m_CurrentPathLength += pathSection.m_Path.GetPathLength() - 1;
            }
        }

        private void SelectorToolPath_OnSelectedGridCoordinateChanged(AxialCoordinate a_NewCoordinate)
        {
            //Locally append the currently hovered-tile to the path and re-calculate -- but only
            //if the tile is part of the queue'able tiles.
            if (m_MoveableCoordinates.ContainsCoordinate(a_NewCoordinate))
            {
                // The preview is built on a copy, so hovering never changes the committed
                // waypoints.
                TilePathChainWaypoints copyWaypoints = new TilePathChainWaypoints(m_StartCoordinates);
                copyWaypoints.PathingHints = m_PathingHints;

                //First copy all of the existing waypoints into the new waypoint chain.
                for (int waypointIndex = 1; waypointIndex < m_PathWaypoints.GetWaypointCount(); waypointIndex++)
                {
                    copyWaypoints.AddWaypoint(m_PathWaypoints.GetWaypointByIndex(waypointIndex));
                }

                //Then add the final point only if the tile being added is not already added,
                //or if we have no waypoints that have yet been added by the player.
                if (copyWaypoints.GetWaypointByIndex(copyWaypoints.GetWaypointCount() - 1) != a_NewCoordinate ||
                    copyWaypoints.GetWaypointCount() == 1)
                {
                    copyWaypoints.AddWaypoint(a_NewCoordinate);
                }

                //Add a new path hint if the newly picked tile is adjacent to the last tile.
                HexGrid grid = MonoSingleton<BattleManager>.GetInstance().Grid;

                if(grid.AreAdjacent(a_NewCoordinate, m_LastCursorTilePosition) &&
                    !m_PathingHints.HasHint(a_NewCoordinate))
                {
                    // Tiles the cursor walks through one neighbour at a time get a 0.75 hint, so
                    // the preview follows the drawn route.
                    m_PathingHints.AddHint(a_NewCoordinate, TilePathingHints.PathSelectorToolPositionHint);
                }

                //Remove all pathfinding hints that are 'outside' of the tiles of the path.
                List<AxialCoordinate> removalList = new List<AxialCoordinate>();

                // Hints further from the start than the hovered tile are dropped, so pulling the
                // cursor back trims the hinted route.
                float distance = HexGrid.GetHexDistance(m_StartCoordinates, a_NewCoordinate);

                foreach (AxialCoordinate position in m_PathingHints.GetHintCoordinates())
                {
                    if(HexGrid.GetHexDistance(m_StartCoordinates, position) > distance)
                    {
                        removalList.Add(position);
                    }
                }

                // Removal is done in a second loop so the hint collection is not changed while it
                // is being enumerated.
                foreach(AxialCoordinate position in removalList)
                {
                    m_PathingHints.RemoveHint(position);
                }

                m_LastCursorTilePosition = a_NewCoordinate;

                // This also updates m_CurrentPathLength from the preview; committed waypoints
                // recompute it again on the next confirm.
                RecalculatePath(copyWaypoints);
                HighlightTiles();
            }
        }

        private void DestroyAllWaypointIndicators()
        {
            foreach (GameObject gameObject in m_PathWaypointIndicators)
            {
                GameObject.Destroy(gameObject);
            }

            m_PathWaypointIndicators.Clear();
        }

        private void CreateWaypointIndicator(AxialCoordinate a_GridPosition)
        {
            Vector3 position = MonoSingleton<BattleManager>.GetInstance().Grid.GetWorldPositionForGridPosition(a_GridPosition);

            GameObject waypointFlagPrefab = Resources.Load<GameObject>(WAYPOINT_FLAG_PREFAB_PATH);
            Assert.Check(waypointFlagPrefab != null, "Unable to load waypoint flag prefab at path " + WAYPOINT_FLAG_PREFAB_PATH);

            GameObject createdObject = GameObject.Instantiate(waypointFlagPrefab, position, Quaternion.identity);
            m_PathWaypointIndicators.Add(createdObject);
        }
    }
}
