/*
 * Describes a rectangular area of axial coordinates by its minimum and maximum corners, with the
 * size worked out once from the two.
 */
using System;

namespace DalreDex.BattleSystem.Grid
{
    [Serializable]
    public class GridBounds
    {
        private AxialCoordinate m_Min = new AxialCoordinate(0, 0);
        private AxialCoordinate m_Size = new AxialCoordinate(0, 0);
        private AxialCoordinate m_Max = new AxialCoordinate(0, 0);

        public GridBounds() 
        {
            m_Min = new AxialCoordinate(0, 0);
            m_Max = new AxialCoordinate(0, 0);
            m_Size = new AxialCoordinate(0, 0);
        }

        public GridBounds(AxialCoordinate a_Min, AxialCoordinate a_Max)
        {
            m_Min = a_Min;
            m_Max = a_Max;
            // The size is worked out once from the two corners; for min (1,2) and max (5,7) it is
            // (4,5). The corners are stored by reference, so changing them afterwards leaves the
            // size unchanged.
            m_Size = a_Max - a_Min;
        }

        public AxialCoordinate Min
        {
            get { return m_Min; }
        }

        public AxialCoordinate Size
        {
            get { return m_Size; }
        }

        public AxialCoordinate Max
        {
            get { return m_Max; }
        }
    }
}
