/*
 * Lets a unit aim in any direction from its tile, with the cursor in free mode. Each frame it
 * draws an indicator from the start along the cursor's direction to full range. The indicator
 * switches to the alternate material at the nearest physics hit, found by three parallel raycasts
 * across the indicator's width. Tiles within range and an area around the selected tile are
 * highlighted, and the highlight is refreshed whenever the cursor's grid coordinate changes.
 * Confirm finishes only on an in-range tile away from the start, and cancel ends the tool.
 */
using DalreDex.BattleSystem.Grid;
using DalreDex.BattleSystem.Unit;
using DalreDex.Core;
using DalreDex.InputSystem;
using UnityEngine;

namespace DalreDex.BattleSystem.Turn.SelectorTool
{
    //Essentially a pathing tool that only has two points: the start- and the end-point.
    public class SelectorToolDirectional : SelectorToolBase
    {
        private float m_MaxRange;
        /// <summary>
        /// Computed once from the start tile and range, and used both for highlighting and for the
        /// confirm check.
        /// </summary>
        private HexTileEnumerator m_TilesWithinRange;
        private Vector3 m_StartPosition;

        private DirectionalIndicatorMesh m_PathIndicatorMesh;
        private float m_PathIndicatorWidth;

        /// <summary>
        /// Radius of the attack highlight around the selected tile; values of 0 or less turn that
        /// highlight off.
        /// </summary>
        private int m_AreaOfEffect = 1;

        public SelectorToolDirectional(
            BattleUnit a_Unit,
            AxialCoordinate a_StartPosition,
            int a_MaxRange,
            int a_Area,
            float a_IndicatorWidth)
            : base(a_Unit, a_StartPosition,  BattleSelectionCursor.ESelectionMode.Free)
        {
            HexGrid grid = MonoSingleton<BattleManager>.GetInstance().Grid;

            m_AreaOfEffect = a_Area;
            m_MaxRange = a_MaxRange;
            // World origin for the aim direction, the raycasts and the indicator.
            m_StartPosition = grid.GetWorldPositionForGridPosition(a_StartPosition);
            m_TilesWithinRange = grid.GetTilesInArea(a_StartPosition, a_MaxRange);

            m_PathIndicatorMesh = new DirectionalIndicatorMesh(a_IndicatorWidth);
            m_PathIndicatorWidth = a_IndicatorWidth;

            // Draws the first highlight directly, since the event below only fires on later cursor
            // moves; OnDestroy removes this handler again.
            UpdateHighlight();
            
            GetGridSelector().OnSelectedGridCoordinateChanged += SelectorToolPoint_OnSelectedGridCoordinateChanged;
        }

        protected override void OnDestroy()
        {
            MonoSingleton<BattleManager>.GetInstance().Grid.HighlightAllTiles(ETileHighlightType.None);

            GetGridSelector().OnSelectedGridCoordinateChanged -= SelectorToolPoint_OnSelectedGridCoordinateChanged;
        }

        /// <summary>
        /// The indicator always reaches full range, and only its direction follows the cursor. The
        /// material switches at hit distance divided by full length. With no hit the ratio is 1, so
        /// the whole strip uses the main material. A hit at 40% of the length gives 0.4, so the
        /// first 40% is main and the rest is alternate.
        /// </summary>
        public override void Update(float a_DeltaTime)
        {
            base.Update(a_DeltaTime);

            // Only the drawn indicator is lifted; the raycasts still start from m_StartPosition
            // itself.
            Vector3 yUp = Vector3.up * 0.01f;
            
            //Calculate target direction.
            Vector3 localCursorPosition = GetGridSelector().CursorPosition - m_StartPosition;
            // Unity's normalized returns the zero vector when the cursor sits on the start, so the
            // end point then collapses onto the start.
            Vector3 localTargetDirection = localCursorPosition.normalized;

            //Cap the length of the direction to our max distance.
            float maxLength = m_MaxRange * HexGrid.GlobalToHexUnit;

            //Calculate collision distance by casting a ray into the world to detect collision.
            float maxDistanceBeforeCollision = CalculateCollisionDistance(m_StartPosition, localTargetDirection, m_PathIndicatorWidth, maxLength);

            //Calculate the world position of our targeting end point.
            Vector3 worldEndPosition = m_StartPosition + localTargetDirection * maxLength;

            //Render the indicator, switching material at the collision point.
            m_PathIndicatorMesh.RenderMesh(a_DeltaTime, m_StartPosition + yUp, worldEndPosition + yUp, maxDistanceBeforeCollision / maxLength);
        }

        /// <summary>
        /// Casts three rays parallel to the direction, offset sideways by -0.5, 0 and 0.5 times the
        /// width. It returns the smallest hit distance, or a_MaxDistance if none of the rays hits.
        /// With width 1, the rays start 0.5 units left of the centre, at the centre, and 0.5 units
        /// right.
        /// </summary>
        private float CalculateCollisionDistance(Vector3 a_Start, Vector3 a_Direction, float a_Width, float a_MaxDistance)
        {
            float[] sampleDirectionOffsets =
            {
                -0.5f, 0.0f, 0.5f
            };

            // Crossing with up gives a horizontal sideways axis for a horizontal aim direction.
            Vector3 perpendicular = Vector3.Cross(a_Direction, Vector3.up).normalized;
            float result = a_MaxDistance;
            
            //Sample left, center and right collision, to make our path width accurate to the assigned value.
            foreach(float offset in sampleDirectionOffsets)
            {
                if (Physics.Raycast(m_StartPosition + perpendicular * (offset * a_Width), a_Direction, out RaycastHit raycastHit, a_MaxDistance))
                {
                    if (raycastHit.distance < result)
                    {
                        result = raycastHit.distance;
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Clears all tiles, marks the in-range tiles, and then marks the area around the
        /// selection. Because the area is marked last, its type wins where the two overlap. The
        /// area can also reach tiles outside the range.
        /// </summary>
        private void UpdateHighlight()
        {
            HexGrid grid = MonoSingleton<BattleManager>.GetInstance().Grid;

            //Clear highlights.
            grid.HighlightAllTiles(ETileHighlightType.None);

            foreach (HexTile tile in m_TilesWithinRange)
            {
                grid.HighlightTile(tile.GridPosition, ETileHighlightType.ValidMoveDestination);
            }

            if(m_AreaOfEffect > 0)
            {
                AxialCoordinate selectedPosition = GetGridSelector().SelectedGridCoordinate;

                foreach (HexTile tile in grid.GetTilesInArea(selectedPosition, m_AreaOfEffect))
                {
                    grid.HighlightTile(tile.GridPosition, ETileHighlightType.AttackableTile);
                }
            }
        }

        /// <summary>
        /// Confirm is checked first, so when confirm and cancel arrive together only the confirm is
        /// acted on. Confirming outside the range, or within 0.5 world units of the start, returns
        /// Success and the tool stays open.
        /// </summary>
        public override EInputHandleResult HandleInput(InputData a_InputData)
        {
            EInputHandleResult result = EInputHandleResult.Success;

            if (a_InputData.HasInputEvent(EInputEvent.Confirm) ||
                    a_InputData.HasInputEvent(EInputEvent.PointerClick))
            {
                HexTile tile = m_TilesWithinRange.Find((obj) => obj.GridPosition == GetGridSelector().SelectedGridCoordinate);
                
                if (tile != null)
                {
                    //Deny using the tile beneath where we started.
                    if((GetGridSelector().CursorPosition - m_StartPosition).magnitude > 0.5f)
                    {
                        result = EInputHandleResult.ToolFinished;
                    }
                }
            }
            else if (
                    a_InputData.HasInputEvent(EInputEvent.Cancel) ||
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
