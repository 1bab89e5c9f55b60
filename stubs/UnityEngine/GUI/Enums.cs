// Stand-in for Unity's IMGUI enums (TextAnchor, EventType), with Unity's names and order.
namespace UnityEngine
{
    public enum TextAnchor
    {
        UpperLeft = 0,
        UpperCenter = 1,
        UpperRight = 2,
        MiddleLeft = 3,
        MiddleCenter = 4,
        MiddleRight = 5,
        LowerLeft = 6,
        LowerCenter = 7,
        LowerRight = 8,
    }

    public enum EventType
    {
        Repaint = 7,
        Layout = 8,
    }
}
