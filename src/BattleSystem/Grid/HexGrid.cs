using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using DalreDex.BattleSystem.Unit;
using DalreDex.Core;

namespace DalreDex.BattleSystem.Grid
{
    /// <summary>
    /// Grid that exists on the battle map. 
    /// 
    /// This is a grid that is based on a hexagonal pattern.
    /// It is to be noted that the tile that has the down facing point is considered to be origin of the grid. 
    /// When tiles are adjacent, they share a side to one another, not a point.
    /// 
    /// The address of a cell is described by its (q) and (r) value, stored in an AxialCoordinate.
    /// Conversion from (q, r) coordinate to world coordinate is done using the calculation below:
    /// 
    /// world position X = 3/2 * r
    /// world position Y = sqrt3 * (q + (r/2))
    /// 
    /// In addition to the (q,r) coordinate system there is also a (x,y,z) coordinate system.
    /// 
    /// (q,r) to (x,y,z) conversion (if we view the (q,r) coordinate as a point in cartesian Space):
    /// x = q
    /// y = -x-z
    /// z = r
    /// 
    /// (x,y,z) to (q,r) conversion (if we view the (q,r) coordinate as a point in cartesian Space):
    /// q = x
    /// r = z
    /// 
    /// The center of the grid is at Axial Coordinate (0,0).
    /// </summary>
    public class HexGrid : MonoBehaviour
    {
        /// <summary>
        /// Delegate blueprint for the OccupyGridPosition and ReleaseGridPosition events.
        /// </summary>
        /// <param name="a_GridPosition"> Position on the grid which is being occupied or released. </param>
        /// <param name="a_BattleUnit"> Battle unit that is causing the occupying or releasing. </param>
        public delegate void GridOccupancyDelegate(AxialCoordinate a_GridPosition, BattleUnit a_BattleUnit);

        /// <summary>
        /// Triggered every time a battle unit is moved onto a tile
        /// </summary>
        public event GridOccupancyDelegate OnGridPositionOccupied = delegate(AxialCoordinate a, BattleUnit b)
            {
            };

        /// <summary>
        /// Triggered every time a battle unit releases a tile
        /// </summary>
        public event GridOccupancyDelegate OnGridPositionReleased = delegate(AxialCoordinate a, BattleUnit b)
            {
            };

        /// <summary>
        /// The size of one tile in world units
        /// </summary>
        private const float HexTileScale = 1.0f;

        /// <summary>
        /// The number that must be multiplied onto a distance of a (q,r) coordinate value to
        /// be able to calculate the distance of that equal value in world units.
        /// </summary>
        private static readonly float Sqrt3 = Mathf.Sqrt(3.0f);
        /// <summary>
        /// Number of world units per step of one tile, sqrt(3) * HexTileScale, so 1.732 with a
        /// scale of 1. GetTilesInLine multiplies a tile count by it to get a world length.
        /// </summary>
        public static readonly float GlobalToHexUnit = Sqrt3*HexTileScale;
        
        /// <summary>
        /// Optimization for finding adjacent grid position.
        /// The coordinates are added to the base position where the tile is in the grid position.
        /// They can then be used to find a tile.
        /// </summary>
        private static readonly AxialCoordinate[] ms_MovementTable = new AxialCoordinate[]
        {
            new AxialCoordinate(1, 0),
            new AxialCoordinate(1, -1),
            new AxialCoordinate(0, -1),
            new AxialCoordinate(-1, 0),
            new AxialCoordinate(-1, 1),
            new AxialCoordinate(0, 1),
        };

        /// <summary>
        /// Keyed by axial position. Null until CreateGrid runs, and set back to null by
        /// DestroyGrid, so queries made outside that window throw.
        /// </summary>
        private Dictionary<AxialCoordinate, HexTile> m_GridList;
        private HexGridCollision m_CollisionMap;
        private HexGridDefinition m_MapDefinition;

        private HexGridHighlightManager m_HighlightManager = new HexGridHighlightManager();

        /// <summary>
        /// Min/max of q and r over all tiles. This is a rectangle in axial space, so a position
        /// inside the bounds can still have no tile; callers must still check for null.
        /// </summary>
        private GridBounds m_Bounds;

        private void Update()
        {
            m_HighlightManager.UpdateHighlights(Time.deltaTime);
        }

        /// <summary>
        /// Debug function to draw extra information about the grid in the editor.
        /// </summary>
        private void OnDrawGizmos()
        {
            // Assumes CreateGrid has run; m_GridList is null before it.
            foreach (var tilePair in m_GridList)
            {
                // If there is a tile
                if (tilePair.Value != null)
                {
                    HexGridCollision.CollisionEntry collisionEntry = m_CollisionMap.GetCollisionData(tilePair.Key);
                    Vector3 worldPosition = GetWorldPositionForGridPosition(tilePair.Key);

                    if (collisionEntry.m_GridState == EGridState.OCCUPIED)
                    {
                        Gizmos.color = new Color(1.0f, 0.5f, 0.0f, 1.0f);
                        Gizmos.DrawSphere(worldPosition, 0.25f);
                    }
                    else if (collisionEntry.m_GridState == EGridState.BLOCKED)
                    {
                        Gizmos.color = Color.red;
                        Gizmos.DrawSphere(worldPosition, 0.25f);
                    }
                }
            }
        }

        /// <summary>
        /// Creates the grid. 
        /// </summary>
        /// <param name="a_MapDefinition"></param>
        public void CreateGrid(HexGridDefinition a_MapDefinition)
        {
            m_MapDefinition = a_MapDefinition;

            // The tiles of a grid that already exists are torn down first. This GameObject is
            // kept, and CreateLights clears the old lights.
            if (m_GridList != null)
            {
                foreach (var tile in m_GridList.Values)
                {
                    tile.Destroy();
                }
            }

            // The collision map must exist before the loop, because CreateTile adds a FREE entry
            // to it for every tile.
            m_CollisionMap = new HexGridCollision(m_MapDefinition.GetTileCount());
            m_GridList = new Dictionary<AxialCoordinate, HexTile>();

            for (int tileIndex = 0; tileIndex < m_MapDefinition.GetTileCount(); ++tileIndex)
            {
                TileDefinition tileDefinition = m_MapDefinition.GetTileByIndex(tileIndex);
                CreateTile(tileDefinition.m_TilePosition, tileDefinition.m_TileType);
            }

            CreateLights(a_MapDefinition);

            // Bounds are computed before the adjacency lists are built, because FindAdjacentTiles
            // skips any neighbour that falls outside the bounds.
            RecalculateGridBounds();
            RebuildAdjacecyLists();
            // This replaces the all-FREE map that CreateTile built with one that marks
            // non-walkable tiles BLOCKED. It must run last so that it sees every tile.
            RebuildCollisionMap();
        }

        /// <summary>
        /// Destroys the grid, freeing all used memory by the tiles.
        /// </summary>
        public void DestroyGrid()
        {
            Assert.Check(m_GridList != null, "Trying to destroy a grid which is not initialized");

            foreach (var tile in m_GridList.Values)
            {
                tile.Destroy();
            }

            m_GridList = null;
            m_CollisionMap = null;

            // Lights are removed with DestroyImmediate so that the child count check below already
            // sees them gone within this frame.
            Transform lightsTransform = transform.FindChild("Lights");
            
            if (lightsTransform != null)
            {
                DestroyImmediate(lightsTransform.gameObject);
            }

            // Tile models removed with Object.Destroy while playing are first unparented in
            // HexTile.Destroy, which is what lets this count reach zero at once.
            Assert.Check(gameObject.transform.childCount == 0, "Child count should be 0 here");

            Destroy(gameObject);
        }

        /// <summary>
        /// Creates lights based on the light definition
        /// </summary>
        /// <param name="a_Definition"></param>
        public void CreateLights(HexGridDefinition a_Definition)
        {
            Transform lightsTransform = transform.FindChild("Lights");

            if (lightsTransform == null)
            {
                lightsTransform = new GameObject("Lights")
                {
                    transform =
                    {
                        parent = transform,
                        position = Vector3.zero
                    }
                }.transform;
            }
            else
            {
                // Existing lights are cleared so that calling this again does not stack duplicate
                // lights.
                foreach (Transform lightTransform in lightsTransform)
                {
                    GameObject.DestroyImmediate(lightTransform.gameObject);
                }
            }

            foreach (var lightDefinition in a_Definition.GetLights())
            {
                GameObject newLightGameObject = new GameObject("Light");
                newLightGameObject.transform.parent = lightsTransform;

                Light newLight = newLightGameObject.AddComponent<Light>();
                newLight.type = LightType.Directional;
                newLight.intensity = lightDefinition.m_Intensity;
                newLight.color = lightDefinition.m_LightColor;
                newLight.shadows = lightDefinition.m_ShadowType;
                // Setting forward aims the directional light. Its position has no effect on a
                // directional light.
                newLight.transform.forward = lightDefinition.m_Direction;
            }
        }

        /// <summary>
        /// Converts a world position to grid position.
        /// </summary>
        /// <param name="a_WorldPosition"></param>
        /// <returns></returns>
        public AxialCoordinate GetGridPositionForWorldPosition(Vector3 a_WorldPosition)
        {
            Vector3 localWorldPosition = a_WorldPosition - transform.position;

            // This is the inverse of GetWorldPositionForGridPosition, in fractional axial units: r
            // = 2/3 * x and q = (sqrt3*z - x)/3. For example, world (1.5, 0, 2.598) gives q=1,
            // r=1.
            Vector2 axialCoordinate = new Vector2(
                ((1.0f/3.0f)*(Sqrt3*localWorldPosition.z) - (1.0f/3.0f)*localWorldPosition.x)/HexTileScale,
                ((2.0f/3.0f)*localWorldPosition.x)/HexTileScale);

            // Rounding q and r on their own can pick the wrong hex near corners. Rounding in cube
            // space and fixing up one axis keeps the result on the nearest hex.
            Vector3 cubeCoordinate = RoundCubeCoordinate(ToCubeCoordinate(axialCoordinate));

            return AxialCoordinate.FromCubeCoordinate(cubeCoordinate);
        }

        /// <summary>
        /// Converts the grid position to a world position. 
        /// </summary>
        /// <param name="a_GridPosition"></param>
        /// <returns></returns>
        public Vector3 GetWorldPositionForGridPosition(AxialCoordinate a_GridPosition)
        {
            // x = 1.5*r and z = sqrt3*(q + r/2). For example, (1,1) maps to (1.5, 0, 2.598). The x
            // term does not use HexTileScale, so both axes only agree while the scale is 1.
            Vector3 localWorldPosition = new Vector3(
                (3.0f/2.0f)*a_GridPosition.r,
                0.0f,
                (HexTileScale*Sqrt3)*(a_GridPosition.q + a_GridPosition.r/2.0f));

            return localWorldPosition + transform.position;
        }

        private Vector3 ToCubeCoordinate(Vector2 a_AxialCoordinate)
        {
            float x = a_AxialCoordinate.x;
            float z = a_AxialCoordinate.y;

            // The cube axes satisfy x + y + z = 0, so y is derived from the other two.
            return new Vector3(x, -x - z, z);
        }

        private Vector3 RoundCubeCoordinate(Vector3 a_CubeCoordinate)
        {
            float rx = Mathf.Round(a_CubeCoordinate.x);
            float ry = Mathf.Round(a_CubeCoordinate.y);
            float rz = Mathf.Round(a_CubeCoordinate.z);

            float dx = Mathf.Abs(rx - a_CubeCoordinate.x);
            float dy = Mathf.Abs(ry - a_CubeCoordinate.y);
            float dz = Mathf.Abs(rz - a_CubeCoordinate.z);

            // The axis with the largest rounding error is rebuilt from the other two. This
            // restores x+y+z=0, which independent rounding can break; for example, 0.5, -1.0, 0.5
            // rounds to a sum that is not zero.
            if (dx > dy && dx > dz)
            {
                rx = -ry - rz;
            }
            else if (dy > dz)
            {
                ry = -rx - rz;
            }
            else
            {
                rz = -rx - ry;
            }

            return new Vector3(rx, ry, rz);
        }

        /// <summary>
        /// Gets the tile that exists on a grid position. 
        /// </summary>
        /// <param name="a_GridPosition"></param>
        /// <returns></returns>
        public HexTile GetTileForGridPosition(AxialCoordinate a_GridPosition)
        {
            // Bounds are checked first so that a far-off position reports its coordinate in the
            // assert message.
            Assert.Check(IsWithinGridBounds(a_GridPosition), "Trying to get a tile outside of grid! " + a_GridPosition);

            HexTile targetTile = FindTileForGridPosition(a_GridPosition);
            Assert.Check(targetTile != null, "No tile exists at specified position");

            return targetTile;
        }

        /// <summary>
        /// Gets the tile that exists on a grid position or null if there is no tile there. 
        /// </summary>
        /// <param name="a_GridPosition"></param>
        /// <returns></returns>
        public HexTile FindTileForGridPosition(AxialCoordinate a_GridPosition)
        {
            HexTile targetTile = null;

            // This will set null if there is not tile in the spot where we are tyring to get it from
            // the dictionary

            m_GridList.TryGetValue(a_GridPosition, out targetTile);

            return targetTile;
        }

        /// <summary>
        /// Returns if there is a tile where we are trying to access it from
        /// </summary>
        /// <param name="a_GridPosition"></param>
        /// <returns></returns>
        public bool HasTileAtGridPosition(AxialCoordinate a_GridPosition)
        {
            return FindTileForGridPosition(a_GridPosition) != null;
        }

        /// <summary>
        /// Function to Find all the neighboring tiles of specified position in the grid.
        /// </summary>
        /// <param name="a_Position"></param>
        /// <returns></returns>
        public HexTileEnumerator FindAdjacentTiles(AxialCoordinate a_Position)
        {
            // Returns 0 to 6 tiles. Neighbours that are outside the bounds or have no tile are
            // left out.
            HexTileEnumerator tileList = new HexTileEnumerator(ms_MovementTable.Length);

            foreach (var coordinate in ms_MovementTable)
            {
                AxialCoordinate targetCoordinate = a_Position + coordinate;

                // The bounds test only saves a dictionary lookup. The null check below is the test
                // that actually decides.
                if (IsWithinGridBounds(targetCoordinate))
                {
                    HexTile targetTile = FindTileForGridPosition(targetCoordinate);

                    if (targetTile != null)
                    {
                        tileList.AddTile(targetTile);
                    }
                }
            }

            return tileList;
        }

        /// <summary>
        /// Get Adjacent tiles for a specified position. Faster since the adjacency data has been cached at grid creation
        /// and is just retrieved here.
        /// </summary>
        /// <param name="a_Position"></param>
        /// <returns></returns>
        public HexTileEnumerator GetAdjacentTiles(AxialCoordinate a_Position)
        {
            Assert.Check(IsWithinGridBounds(a_Position), "Trying to get adjacency data for tile that is not within grid");
            // This relies on RebuildAdjacecyLists having run. Tiles added later with CreateTile
            // get no cached list, and neither do their neighbours.
            HexTile targetTile = GetTileForGridPosition(a_Position);

            return new HexTileEnumerator(targetTile.AdjacentTiles);
        }

        /// <summary>
        /// Checks if the two coordinates are a adjacent
        /// </summary>
        /// <param name="a_Position0"></param>
        /// <param name="a_Position1"></param>
        /// <returns></returns>
        public bool AreAdjacent(AxialCoordinate a_Position0, AxialCoordinate a_Position1)
        {
            bool result = false;

            foreach (var coordinate in ms_MovementTable)
            {
                AxialCoordinate targetPosition = a_Position0 + coordinate;

                if (targetPosition == a_Position1)
                {
                    result = true;
                    break;
                }
            }

            return result;
        }

        private void RecalculateGridBounds()
        {
            // Starting from extreme values means the first key sets both min and max. With no
            // tiles, min ends up above max and every bounds check fails.
            AxialCoordinate min = new AxialCoordinate(int.MaxValue, int.MaxValue);
            AxialCoordinate max = new AxialCoordinate(int.MinValue, int.MinValue);

            foreach (AxialCoordinate coordinate in m_GridList.Keys)
            {
                min.q = Mathf.Min(coordinate.q, min.q);
                min.r = Mathf.Min(coordinate.r, min.r);

                max.q = Mathf.Max(coordinate.q, max.q);
                max.r = Mathf.Max(coordinate.r, max.r);
            }

            m_Bounds = new GridBounds(min, max);
        }

        /// <summary>
        /// Checks if a grid position is within grid bounds
        /// The bounds are not set based on the size of the grid, more so as the grid is created 
        /// the bounds slowly builds up from all coordinates on the grid.
        ///
        /// They represent the minimum and the maximum coordinate max values where the grid can be accessed.
        /// </summary>
        /// <param name="a_GridPosition"> Grid position to check if is within the grid. </param>
        /// <returns></returns>
        public bool IsWithinGridBounds(AxialCoordinate a_GridPosition)
        {
            if (a_GridPosition.q >= m_Bounds.Min.q &&
                a_GridPosition.q <= m_Bounds.Max.q &&
                a_GridPosition.r >= m_Bounds.Min.r &&
                a_GridPosition.r <= m_Bounds.Max.r)
            {
                return true;
            }

            return false;
        }

        public HexGridCollision CopyCollisionMap()
        {
            return m_CollisionMap.Clone();
        }

        public bool GridPositionCanBeOccupied(AxialCoordinate a_GridPosition)
        {
            return m_CollisionMap.HasGridState(a_GridPosition, EGridState.FREE);
        }

        public void OccupyGridPosition(AxialCoordinate a_GridPosition, BattleUnit a_BattleUnit)
        {
            m_CollisionMap.OccupyGridPosition(a_GridPosition, a_BattleUnit);
            OnGridPositionOccupied(a_GridPosition, a_BattleUnit);
        }

        public void ReleaseGridPosition(AxialCoordinate a_GridPosition, BattleUnit a_BattleUnit)
        {
            m_CollisionMap.ReleaseGridPosition(a_GridPosition, a_BattleUnit);
            OnGridPositionReleased(a_GridPosition, a_BattleUnit);
        }

        public BattleUnit FindOccupyingBattleUnit(AxialCoordinate a_GridPosition)
        {
            return m_CollisionMap.GetCollisionData(a_GridPosition).m_OccupyingBattleUnit;
        }

        /// <summary>
        /// Gets all battle units inside specified area
        /// </summary>
        /// <param name="a_CenterPosition"></param>
        /// <param name="a_Range"></param>
        /// <returns></returns>
        public IEnumerable<BattleUnit> GetBattleUnitsInArea(AxialCoordinate a_CenterPosition, int a_Range)
        {
            HexTileEnumerator tileList = GetTilesInArea(a_CenterPosition, a_Range);
            var battleUnits = new List<BattleUnit>();

            foreach (var tile in tileList)
            {
                BattleUnit unit = FindOccupyingBattleUnit(tile.GridPosition);
                if (unit != null)
                {
                    battleUnits.Add(unit);
                }
            }

            return battleUnits;
        }

        /// <summary>
        /// Gets all tiles in the area (Including the eadge) given a center position and a distance.
        /// </summary>
        /// <param name="a_CenterPosition"></param>
        /// <param name="a_Range"></param>
        /// <returns></returns>
        public HexTileEnumerator GetTilesInArea(AxialCoordinate a_CenterPosition, int a_Range)
        {
            // Returns every existing tile within a_Range steps, the centre included. Gaps in the
            // map are skipped, and a negative range yields nothing.
            HexTileEnumerator tileList = new HexTileEnumerator(GetTileListForArea(a_CenterPosition, a_Range).ToArray());
            return tileList;
        }

        public CoordinateList GetCoordinatesInArea(AxialCoordinate a_CenterPosition, int a_Range)
        {
            List<HexTile> tileList = GetTileListForArea(a_CenterPosition, a_Range);
            var coordinates = new List<AxialCoordinate>(tileList.Count);

            foreach (var tile in tileList)
            {
                coordinates.Add(tile.GridPosition);
            }

            return new CoordinateList(coordinates);
        }

        private List<HexTile> GetTileListForArea(AxialCoordinate a_CenterPosition, int a_Range)
        {
            var tileResults = new List<HexTile>();

            Vector3 centerCoords = a_CenterPosition.ToCubeCoordinate();

            float distance = a_Range;

            Vector3 cubeCoords = new Vector3();

            // Standard cube range loop. For each q, r is clamped so that |q|, |r| and |s| all stay
            // within range, which covers 3n(n+1)+1 hexes; range 1 covers 7.
            for (float q = -distance; q <= distance; q++)
            {
                float r1 = Mathf.Max(-distance, -q - distance);
                float r2 = Mathf.Min(distance, -q + distance);

                for (float r = r1; r <= r2; r++)
                {
                    float s = -q - r;
                    cubeCoords.Set(q, r, s);
                    AxialCoordinate axialCoord = AxialCoordinate.FromCubeCoordinate(centerCoords + cubeCoords);

                    HexTile tile = FindTileForGridPosition(axialCoord);

                    if (tile != null)
                    {
                        tileResults.Add(tile);
                    }
                }
            }

            return tileResults;
        }

        /// <summary>
        /// Gets the actual distance between the two hex coordinates.
        /// </summary>
        /// <param name="a_PositionA"></param>
        /// <param name="a_PositionB"></param>
        /// <returns></returns>
        public static float GetHexDistance(AxialCoordinate a_PositionA, AxialCoordinate a_PositionB)
        {
            // Cube distance is half the sum of the three axis differences. For example, between
            // (0,0) and (2,-1), (2 + 1 + 1)/2 = 2.
            return
                (Mathf.Abs(a_PositionA.q - a_PositionB.q) +
                 Mathf.Abs(a_PositionA.r - a_PositionB.r) +
                 Mathf.Abs(a_PositionA.q + a_PositionA.r - a_PositionB.q - a_PositionB.r))/2.0f;
        }

        public CoordinateList GetTilesInLine(AxialCoordinate a_SourcePosition, Vector3 a_Direction, int a_TileDistance)
        {
            Vector3 sourcePosition = GetWorldPositionForGridPosition(a_SourcePosition);
            // a_Direction is scaled by the tile count times the centre-to-centre spacing. Only a
            // normalised direction gives a_TileDistance tiles.
            Vector3 targetPosition = sourcePosition + a_Direction*(a_TileDistance*GlobalToHexUnit);
            AxialCoordinate endTile = GetGridPositionForWorldPosition(targetPosition);
            
            // The step count comes from the snapped end tile, so the line can differ from
            // a_TileDistance in length.
            float distance = GetHexDistance(a_SourcePosition, endTile);

            var coordinates = new List<AxialCoordinate>((int)distance);
            // The end tile itself is excluded and the source tile is included at i = 0.
            // Neighbouring samples can round onto the same hex, so coordinates may repeat.
            for (float i = 0.0f; i < distance; ++i)
            {
                Vector3 targetTilePosition = Vector3.Lerp(sourcePosition, targetPosition, i/distance);
                AxialCoordinate tilePosition = GetGridPositionForWorldPosition(targetTilePosition);
                coordinates.Add(tilePosition);
            }

            return new CoordinateList(coordinates);
        }

        private void RebuildCollisionMap()
        {
            m_CollisionMap = new HexGridCollision(m_MapDefinition.GetTileCount());

            foreach (var pair in m_GridList)
            {
                HexTile tile = pair.Value;
                // Non-walkable tiles start BLOCKED, so OccupyGridPosition asserts on them and
                // GridPositionCanBeOccupied returns false.
                EGridState defaultState = tile.IsWalkable ? EGridState.FREE : EGridState.BLOCKED;

                m_CollisionMap.AddGridState(pair.Key, defaultState);
            }
        }

        private void RebuildAdjacecyLists()
        {
            foreach (var pair in m_GridList)
            {
                HexTileEnumerator tileList = FindAdjacentTiles(pair.Key);
                var adjacentTileList = new HexTile[tileList.Count];

                int index = 0;
                foreach (var tile in tileList)
                {
                    adjacentTileList[index] = tile;
                    index++;
                }

                pair.Value.SetAdjacentTiles(adjacentTileList);
            }
        }

        /// <summary>
        /// Create a hex tile on the specified grid position
        /// </summary>
        public HexTile CreateTile(AxialCoordinate a_Position, EBattleTileType a_Type)
        {
            HexTile newTile = HexTileFactory.CreateTile(this, a_Position, a_Type);
            // Dictionary.Add throws on a position that is already taken, so ReplaceTile removes
            // the old tile first.
            m_GridList.Add(a_Position, newTile);

            // Add the new tile to the collisionmap by default, can be modified later
            m_CollisionMap.AddGridState(a_Position, EGridState.FREE);

            // Bounds are recomputed for each new tile, which makes grid creation cost grow with
            // the square of the tile count. The adjacency lists are not refreshed here.
            RecalculateGridBounds();

            return newTile;
        }

        /// <summary>
        /// Replaces specified tile with another tile type
        /// </summary>
        /// <param name="a_GridPosition"></param>
        /// <param name="a_NewType"></param>
        public void ReplaceTile(AxialCoordinate a_GridPosition, EBattleTileType a_NewType)
        {
            Assert.Check(IsWithinGridBounds(a_GridPosition), "Unable to destroy tile outside of grid");

            // The tile is looked up without asserting, so a missing tile is treated as needing
            // creation.
            HexTile tileToRemove = FindTileForGridPosition(a_GridPosition);

            if (tileToRemove == null || tileToRemove.TileType != a_NewType)
            {
                // DestroyTileAtGridPosition calls GetTileForGridPosition, which asserts when no
                // tile exists.
                DestroyTileAtGridPosition(a_GridPosition);
                // The new tile's collision entry is FREE or BLOCKED by its walkability, and any
                // occupant recorded in the old entry is lost.
                HexTile newTile = CreateTile(a_GridPosition, a_NewType);

                if (!newTile.IsWalkable)
                {
                    m_CollisionMap.EraseGridState(a_GridPosition);
                    m_CollisionMap.AddGridState(a_GridPosition, EGridState.BLOCKED);
                }

                RebuildAdjacecyLists();
            }
        }

        /// <summary>
        /// Destroys the tile on the grid at the spicified position.
        /// </summary>
        /// <param name="a_GridPosition"></param>
        public void DestroyTileAtGridPosition(AxialCoordinate a_GridPosition)
        {
            HexTile tileToRemove = GetTileForGridPosition(a_GridPosition);

            if (tileToRemove != null)
            {
                tileToRemove.Destroy();
                m_GridList.Remove(a_GridPosition);

                // Also remove the grid position from the collision map, we wont need this entry anymore
                // The object does not exist in the world anymore. 
                m_CollisionMap.EraseGridState(a_GridPosition);
            }
        }

        public void HighlightAllTiles(ETileHighlightType a_Type)
        {
            foreach (var  gridPosition in m_GridList.Keys)
            {
                HighlightTile(gridPosition, a_Type);
            }
        }

        public void HighlightTile(AxialCoordinate a_GridPosition, ETileHighlightType a_Type)
        {
            HexTile tile = GetTileForGridPosition(a_GridPosition);
            // Tiles without a model, which are hidden in play, ignore highlighting.
            tile.SetHighlight(a_Type, m_HighlightManager);
        }

        /// <summary>
        /// Gets a free spawn location. This is used when trying to respawn new battle units when the
        /// map is being initialized. If there are no grid tiles available it will assert.
        /// </summary>
        /// <returns></returns>
        public AxialCoordinate GetFreeSpawnLocation(HashCode a_SpawnLocationID)
        {
            const bool expectedState = true;
            AxialCoordinate resultCoord = new AxialCoordinate();

            bool foundFreeLocation = false;
            SpawnPointDefinition spawnDefinition = m_MapDefinition.GetSpawnByID(a_SpawnLocationID);
            // The first FREE coordinate in definition order wins. Each coordinate must have a
            // collision entry, or GetGridState asserts.
            foreach (AxialCoordinate coordinate in spawnDefinition.GetSpawnCoordinates())
            {
                if (m_CollisionMap.HasGridState(coordinate, EGridState.FREE))
                {
                    resultCoord = coordinate;
                    foundFreeLocation = true;
                    break;
                }
            }

            // On failure the default (0,0) is returned after the assert.
            Assert.Check(foundFreeLocation == expectedState, "Could not find free spawn location in SpawnLocationID " + a_SpawnLocationID);

            return resultCoord;
        }
    }
}
