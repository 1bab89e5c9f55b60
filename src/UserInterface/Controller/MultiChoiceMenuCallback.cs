/*
 * Parameterless void callback delegate type for multi-choice menu entries.
 */
using UnityEngine;
using DalreDex.UserInterface.Core;
using DalreDex.Localization;
using DalreDex.StaticData;
using DalreDex.UserInterface.UIElement;

namespace DalreDex.UserInterface.Controller {
    public delegate void MultiChoiceMenuCallback();
}
