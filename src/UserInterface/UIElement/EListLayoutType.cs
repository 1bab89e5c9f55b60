/*
 * Whether a list lays its items out vertically or horizontally.
 */
using UnityEngine;
using DalreDex.UserInterface.Core;
using DalreDex.Utility;

namespace DalreDex.UserInterface.UIElement {
    public enum EListLayoutType {
        Vertical,
        Horizontal
    }
}
