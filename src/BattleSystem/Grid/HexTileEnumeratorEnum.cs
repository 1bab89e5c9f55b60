using DalreDex.BattleSystem.Grid;
using UnityEngine;
using System.Collections;

namespace DalreDex.BattleSystem.Grid
{
    /// <summary>
    /// The class that allows us to use foreach with the tiles. This class holds an array of the tiles
    /// which are to be traveresed in the enumerator.
    /// </summary>
    public class HexTileEnumeratorEnum : System.Collections.IEnumerator
    {
        private HexTile[] m_TileArray;
        // Start at -1 since the first call to 'next' is supposed to set the actual index to 0
        private int m_Position = -1;

        public HexTileEnumeratorEnum(HexTile[] a_TileArray)
        {
            m_TileArray = a_TileArray;
        }

        object System.Collections.IEnumerator.Current
        {
            get { return Current; }
        }

        public bool MoveNext()
        {
            // MoveNext keeps incrementing after the end. Current is only valid between a true
            // MoveNext and the next call.
            m_Position++;
            return (m_Position < m_TileArray.Length);
        }

        public void Reset()
        {
            m_Position = -1;
        }

        /// <summary>
        /// Gets the current hex tile for the enumeration.
        /// </summary>
        public HexTile Current
        {
            // Reading this before the first MoveNext, at index -1, or after the end throws
            // IndexOutOfRangeException.
            get { return m_TileArray[m_Position]; }
        }
    }
}
