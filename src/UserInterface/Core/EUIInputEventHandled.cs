/*
 * Yes (0) or No result: whether an input event was handled.
 */
using UnityEngine;

namespace DalreDex.UserInterface.Core
{
    public enum EUIInputEventHandled
    {
        Yes,
        No
    }
}
