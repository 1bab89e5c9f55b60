/*
 * Wraps a list of tiles that is either built up with AddTile or copied from an array, and supports
 * foreach through HexTileEnumeratorEnum.
 */
using System.Collections.Generic;
using System;

namespace DalreDex.BattleSystem.Grid
{
    /// <summary>
    /// This is a class which enables iteration over the tiles. 
    /// </summary>
    public class HexTileEnumerator : System.Collections.IEnumerable
    {
        private List<HexTile> m_TileArray;

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        public HexTileEnumerator(Int32 a_Capacity)
        {
            m_TileArray = new List<HexTile>(a_Capacity);
        }

        public HexTileEnumerator(HexTile[] a_Array)
        {
            // Copies the array into a new list.
            m_TileArray = new List<HexTile>(a_Array);
        }

        public Int32 Count
        {
            get { return m_TileArray.Count; }
        }

        public void AddTile(HexTile a_Tile)
        {
            m_TileArray.Add(a_Tile);
        }

        public HexTileEnumeratorEnum GetEnumerator()
        {
            // Enumerates a snapshot array, so tiles added during a foreach are not visited by that
            // loop.
            return new HexTileEnumeratorEnum(m_TileArray.ToArray());
        }
        public HexTile Find(Predicate<HexTile> a_Expression)
        {
            return m_TileArray.Find(a_Expression);
        }
    }
}
