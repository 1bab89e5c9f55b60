/*
 * Looks up static tile data by the tile type's name and builds a HexTile for the given grid at the
 * given position.
 */
using DalreDex.StaticData;

namespace DalreDex.BattleSystem.Grid
{
    /// <summary>
    /// Factory for creating a hex tiles
    /// </summary>
    public static class HexTileFactory
    {
        public static HexTile CreateTile(HexGrid a_Grid, AxialCoordinate a_Position, EBattleTileType a_Type)
        {
            BattleTileData tileData = StaticDataManager.GetData<BattleTileData>(a_Type.ToString());
            HexTile tile = new HexTile(a_Grid, a_Position, tileData);
            return tile;
        }
    }
}
