using System;
using UnityEngine;

namespace DalreDex.VisualScripting
{
    /// <summary>
    /// Pan, zoom and toolbox state of a canvas view. Starts at the origin, scale 1, toolbox closed.
    /// </summary>
    public class CanvasViewContext
    {
        public CanvasViewContext()
        {
            ViewPosition = Vector2.zero;
            ViewScale = 1.0f;
            ToolboxIsOpen = false;
        }

        public Vector2 ViewPosition { get; set; }
        public float ViewScale { get; set; }
        public bool ToolboxIsOpen { get; set; }
    }

    /// <summary>
    /// Tags a class with the group and display name it is listed under. Only classes can carry it.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class)]
    public class ElementAttribute : Attribute
    {
        public ElementAttribute(String a_ElementGroupName, String a_ElementName)
        {
            ElementName = a_ElementName;
            ElementGroupName = a_ElementGroupName;
        }

        public String ElementGroupName { get; private set; }
        public String ElementName { get; private set; }
    }
}
