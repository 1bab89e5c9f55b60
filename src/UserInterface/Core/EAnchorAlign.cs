/*
 * Nine anchor positions in row-major order from TopLeft at 0; AnchorPosition_Count is 9.
 */
using UnityEngine;

namespace DalreDex.UserInterface.Core {
    public enum EAnchorAlign {
        TopLeft = 0,
        TopCenter,
        TopRight,
        CenterLeft,
        CenterCenter,
        CenterRight,
        BottomLeft,
        BottomCenter,
        BottomRight,

        AnchorPosition_Count
    }
}
