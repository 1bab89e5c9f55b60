// Stand-in for Unity's IMGUI enums: TextAnchor (the anchors the UI style data names) and EventType (the two GUI passes).
namespace UnityEngine
{
    public enum TextAnchor
    {
        UpperLeft,
        MiddleLeft,
        MiddleCenter,
        MiddleRight,
    }

    public enum EventType
    {
        Layout,
        Repaint,
    }
}
