/*
 * Shows the image of whichever input button is currently bound to a given input event. The event
 * comes from the widget's properties in ApplyWidgetProperties or from a direct SetButtonImage
 * call. Either way, the bound button is looked up in the input manager and its image path is set
 * on the ButtonImage child.
 */
namespace DalreDex.UserInterface.Widget {
    using UIElement;
    using Localization;
    using Core;
    using DalreDex.Core;
    using StaticData;
    using UnityEngine;
    using InputSystem;

    public class ControlButtonWidget : UserInterfaceWidgetBase {
        public ControlButtonWidget() {
            CreateFromStaticData("ControlButtonWidget", SubstitutionList.Empty);
        }
        
        protected override void OnWidgetLayoutDataLoaded() {
            base.OnWidgetLayoutDataLoaded();
            m_ButtonImageElement = GetChildByName<UIElementImage>(BUTTON_IMAGE_ELEMENT_NAME, true);
        }

        protected override void ApplyWidgetProperties(UIElementData.WidgetProperties a_WidgetProperties) {
            base.ApplyWidgetProperties(a_WidgetProperties);
            EInputEvent inputEvent = a_WidgetProperties.GetValue<EInputEvent>(EWidgetProperty.InputEvent);
            SetButtonImage(inputEvent);
        }

        /// <summary>
        /// Uses m_ButtonImageElement, which is assigned only in OnWidgetLayoutDataLoaded, so the
        /// layout must be loaded before this runs.
        /// </summary>
        public void SetButtonImage(EInputEvent a_InputEvent) {
            EInputSource button = InputManager.GetInstance().GetBoundButton(a_InputEvent);
            m_ButtonImageElement.SetImage(ButtonImageHelper.GetImagePathForXboxButton(button));
        }

        private static readonly HashCode BUTTON_IMAGE_ELEMENT_NAME  = new HashCode("ButtonImage");
        
        private UIElementImage m_ButtonImageElement;
          
    }
}
