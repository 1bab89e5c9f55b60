/*
 * Lets a unit pick one grid tile within range. The cursor is bound to the grid and limited to the
 * in-range tiles. The range and an area around the selected tile are highlighted, and the
 * highlight is refreshed on every cursor coordinate change. Confirm finishes on an in-range tile
 * and cancel ends the tool. OnDestroy undoes the highlights, the event subscription and the
 * selection limit.
 */
using DalreDex.BattleSystem.Grid;
using DalreDex.BattleSystem.Unit;
using DalreDex.Core;
using DalreDex.InputSystem;

namespace DalreDex.BattleSystem.Turn.SelectorTool
{
    public class SelectorToolGridPoint : SelectorToolBase
    {
        private HexTileEnumerator m_TilesWithinRange;
        /// <summary>
        /// Radius of the attack highlight around the selected tile; unlike the directional tool,
        /// there is no check for values of 0 or less.
        /// </summary>
        private int m_Area = 1;

        public SelectorToolGridPoint(BattleUnit a_Unit, AxialCoordinate a_StartPosition, int a_MaxRange, int a_Area)
            : base(a_Unit, a_StartPosition, BattleSelectionCursor.ESelectionMode.BoundToGrid)
        {
            m_Area = a_Area;
            // Computed once, and shared by the highlight, the cursor limit and the confirm check.
            m_TilesWithinRange = MonoSingleton<BattleManager>.GetInstance().Grid.GetTilesInArea(a_StartPosition, a_MaxRange);
            
            UpdateHighlight();

            GetGridSelector().OnSelectedGridCoordinateChanged += SelectorToolPoint_OnSelectedGridCoordinateChanged;

            GetGridSelector().LimitSelection(new CoordinateList(m_TilesWithinRange));
        }

        protected override void OnDestroy()
        {
            MonoSingleton<BattleManager>.GetInstance().Grid.HighlightAllTiles(ETileHighlightType.None);

            GetGridSelector().OnSelectedGridCoordinateChanged -= SelectorToolPoint_OnSelectedGridCoordinateChanged;
            GetGridSelector().RemoveSelectionLimit();
        }

        /// <summary>
        /// In-range tiles are marked first and the area around the selection last, so the area type
        /// wins where they overlap.
        /// </summary>
        private void UpdateHighlight()
        {
            HexGrid grid = MonoSingleton<BattleManager>.GetInstance().Grid;

            //Clear highlights.
            grid.HighlightAllTiles(ETileHighlightType.None);

            foreach(HexTile tile in m_TilesWithinRange)
            {
                grid.HighlightTile(tile.GridPosition, ETileHighlightType.ValidMoveDestination);
            }

            AxialCoordinate selectedPosition = GetGridSelector().SelectedGridCoordinate;

            foreach (HexTile tile in grid.GetTilesInArea(selectedPosition, m_Area))
            {
                grid.HighlightTile(tile.GridPosition, ETileHighlightType.AttackableTile);
            }
        }

        /// <summary>
        /// A confirm on a tile outside m_TilesWithinRange returns Success and the tool stays open.
        /// Confirm takes precedence over cancel when both are present.
        /// </summary>
        public override EInputHandleResult HandleInput(InputData a_InputData)
        {
            EInputHandleResult result = EInputHandleResult.Success;

            if(a_InputData.HasInputEvent(EInputEvent.Confirm) ||
                a_InputData.HasInputEvent(EInputEvent.PointerClick))
            {
                HexTile tile = m_TilesWithinRange.Find((obj) => obj.GridPosition == GetGridSelector().SelectedGridCoordinate);

                if (tile != null)
                {
                    result = EInputHandleResult.ToolFinished;
                }
            }
            else if(a_InputData.HasInputEvent(EInputEvent.Cancel) ||
                    a_InputData.HasInputEvent(EInputEvent.PointerAltClick))
            {
                result = EInputHandleResult.ToolCanceled;
            }

            return result;
        }

        private void SelectorToolPoint_OnSelectedGridCoordinateChanged(AxialCoordinate a_NewCoordinate)
        {
            UpdateHighlight();
        }
    }
}
