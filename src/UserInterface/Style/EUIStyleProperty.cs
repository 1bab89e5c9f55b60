/*
 * Properties a UI style definition can set, from its StyleID to border, font, background image,
 * text color and alignment.
 */
using UnityEngine;
using DalreDex.UserInterface.UIElement;
using DalreDex.Localization;
using DalreDex.UserInterface.Core;
using DalreDex.StaticData;

namespace DalreDex.UserInterface.Style
{
    public enum EUIStyleProperty
    {
        StyleID,

        Border,
        Font,
        FontSize,
        NormalBackgroundImage,
        NormalTextColor,
        TextAlign
    }
}
