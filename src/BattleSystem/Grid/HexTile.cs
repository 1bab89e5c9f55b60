using DalreDex.BattleSystem.Grid;
using DalreDex.Core;
using DalreDex.StaticData;
using UnityEngine;

namespace DalreDex.BattleSystem.Grid
{
    /// <summary>
    /// Hextile which exists on the battle ground grid. The tile might not be visible. 
    /// For instance, in the case that we want to have specific non visible behaviors at different regions of the map,
    /// or for the case that we want to have an invisible collider for a regular sized tile, we can create such a tile.
    /// Another example is that we want a tile to be seen in editor, but the tile is not visible in the game.
    /// </summary>
    public class HexTile
    {
        /// <summary>
        /// Actual model that represents the tile.  The model will be placed in the correct place in the world on
        /// construction of the object. 
        /// </summary>
        public GameObject Model { get; private set; }

        /// <summary>
        /// All the tiles that are connected to the tile in its center
        /// </summary>
        public HexTile[] AdjacentTiles { get; private set; }

        /// <summary>
        /// The type of the tile
        /// </summary>
        public EBattleTileType TileType { get; private set; }

        /// <summary>
        /// The grid that the tile is on
        /// </summary>
        public HexGrid ParentGrid { get; private set; }

        /// <summary>
        /// Position on the grid for the tile
        /// </summary>
        public AxialCoordinate GridPosition { get; private set; }

        public HexTile(HexGrid a_Grid, AxialCoordinate a_Position, BattleTileData a_Data)
        {
            ParentGrid = a_Grid;
            GridPosition = a_Position;
            InitializeFromStaticData(a_Data);
        }

        private void InitializeFromStaticData(BattleTileData a_Data)
        {
            TileType = a_Data.TileType; 
            IsWalkable = a_Data.IsWalkable;
            PathingCost = a_Data.PathingCost;

            // The editor always gets a model so that hidden tiles stay visible while editing. In
            // play, tiles that are invisible have a null Model.
            if (a_Data.IsVisibleInGame || !Application.isPlaying)
            {
                Model = CreateModel(a_Data);
                Model.transform.parent = ParentGrid.transform;
                Model.transform.position = ParentGrid.GetWorldPositionForGridPosition(GridPosition);
            }
        }

        private GameObject CreateModel(BattleTileData a_Data)
        {
            // One of the model options is picked at random, so the look of a tile varies between
            // builds of the grid. The options list must not be empty.
            int modelIndex = Random.Range(0, a_Data.ModelOptions.Length);
            string modelPath = a_Data.ModelOptions[modelIndex].PrefabPath;

            var modelPrefab = Resources.Load<GameObject>(modelPath);
            Assert.Check(modelPrefab != null, "Unable to load tile model prefab at location " + modelPath);

            GameObject createdModel = (GameObject)Object.Instantiate(modelPrefab);
            return createdModel;
        }

        /// <summary>
        /// Destroys the model.
        /// </summary>
        public void Destroy()
        {
            if (Model != null)
            {
                // DestroyImmediate is used in edit mode, where Destroy is not allowed.
                if (!Application.isPlaying)
                {
                    Object.DestroyImmediate(Model.gameObject);
                }
                else
                {
                    // The model is unparented first because Destroy is deferred, and this lets the
                    // grid see its child count drop at once.
                    Model.transform.parent = null;
                    Object.Destroy(Model.gameObject);
                }
            }
        }

        /// <summary>
        /// Is the tile walkable. Walkable means that units are able to stand on the tile. This is normally the 
        /// case, however for some tile types, such as like select-able tiles we want to switch of the walkable.
        /// A unit should not be able to stand on the tile.
        /// </summary>
        public bool IsWalkable { get; private set; }

        public float PathingCost { get; private set; }

        /// <summary>
        /// Caches all adjacent tiles to this tile. This automatic generator setter cannot be used, since its a cached
        /// version.
        /// </summary>
        /// <param name="a_AdjacentTiles"> List holding all adjacent tiles to this tile. </param>
        public void SetAdjacentTiles(HexTile[] a_AdjacentTiles)
        {
            AdjacentTiles = a_AdjacentTiles;
        }

        public ETileHighlightType CurrentHighlightType { get { return m_CurrentHighlightType; } }
        private ETileHighlightType m_CurrentHighlightType;

        /// <summary>
        /// The highlight is applied to the shared material. CurrentHighlightType is updated
        /// here to the applied highlight.
        /// </summary>
        public void SetHighlight(ETileHighlightType a_HighlightType, HexGridHighlightManager a_HighlightManager)
        {
            m_CurrentHighlightType = a_HighlightType;
            if (Model != null)
            {
                Model.renderer.sharedMaterial = a_HighlightManager.GetHighlightMaterial(a_HighlightType, this);
            }
        }
    }
}
