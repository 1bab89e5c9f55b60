/*
 * Wraps a list of axial coordinates so they can be enumerated, counted, indexed and searched. It
 * can be built either from an existing list or from the grid positions of a set of hex tiles.
 */
using System.Collections;
using System.Collections.Generic;

namespace DalreDex.BattleSystem.Grid
{
    public class CoordinateList : IEnumerable<AxialCoordinate>
    {
        private List<AxialCoordinate> m_MoveableCoordinates;

        public CoordinateList(List<AxialCoordinate> a_MoveableCoordinates)
        {
            // The caller's list is stored by reference, so later changes to that list show up
            // here.
            m_MoveableCoordinates = a_MoveableCoordinates;
        }

        public CoordinateList(HexTileEnumerator a_TileList)
        {
            // The capacity is set from the tile count, and then each tile's grid position is
            // copied in order.
            m_MoveableCoordinates = new List<AxialCoordinate>(a_TileList.Count);
            foreach (HexTile tile in a_TileList)
            {
                m_MoveableCoordinates.Add(tile.GridPosition);
            }
        }

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return this.GetEnumerator();
        }

        public IEnumerator<AxialCoordinate> GetEnumerator()
        {
            return m_MoveableCoordinates.GetEnumerator();
        }

        public int GetCoordinateCount()
        {
            return m_MoveableCoordinates.Count;
        }

        public AxialCoordinate GetCoordinateByIndex(int a_Index)
        {
            // An index outside 0 to count-1 makes List throw ArgumentOutOfRangeException.
            return m_MoveableCoordinates[a_Index];
        }

        public bool ContainsCoordinate(AxialCoordinate a_Position)
        {
            // List.Contains uses AxialCoordinate.Equals, so matching is by q and r and is a linear
            // scan.
            return m_MoveableCoordinates.Contains(a_Position);
        }
    }
}
