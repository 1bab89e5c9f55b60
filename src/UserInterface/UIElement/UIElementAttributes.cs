/*
 * Kinds of UI element, from images and labels to lagging progress bars, and the properties an
 * element definition can carry, with Type at 0 and widget settings last.
 */
using System;

namespace DalreDex.UserInterface.UIElement {
    public enum EUIElementType {
        AnimatedImage = 0,
        Button,
        Box,
        Container,
        Image,
        Label,
        List,
        ProgressBar,
        ProgressBar_Lagging
    }

    public enum EUIElementProperty {
        Type = 0,
        Autosize,
        Align,
        BlendColor,
        Depth,
        ImageSource,
        Image_NumberOfFrames,
        Image_NumberOfFrameRows,
        Image_FramesPerSecond,
        Label,
        ListLayout,
        Name,
        Position,
        ProgressBar_Lag_DepleteDelay,
        ProgressBar_Lag_DepleteDuration,
        Size,
        Style,

        Widget,
        WidgetProperties
    }
}
