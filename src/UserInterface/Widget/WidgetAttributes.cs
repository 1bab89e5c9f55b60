/*
 * Widget kinds and the input event property a widget takes.
 */
namespace DalreDex.UserInterface.Widget {
    public enum EWidgetType {
        StatusEffectWidget,
        ControlButtonWidget
    }

    public enum EWidgetProperty {
        InputEvent
    }
}
