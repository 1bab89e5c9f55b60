/*
 * Displays one line describing the turn handler's current action, using a label found by name in
 * the static-data layout.
 */
using DalreDex.Core;
using DalreDex.Localization;
using DalreDex.UserInterface.Core;
using DalreDex.UserInterface.UIElement;

namespace DalreDex.UserInterface.View
{
    public class TurnHandlerActionDescriptionView : UserInterfaceViewBase
    {
        private UIElementLabel m_DescriptionLabel;

        public TurnHandlerActionDescriptionView() : base()
        {
            CreateFromStaticData("TurnHandlerActionDescriptionWidget", SubstitutionList.Empty);
        }

        protected override void OnWidgetLayoutDataLoaded()
        {
            base.OnWidgetLayoutDataLoaded();

            m_DescriptionLabel = GetChildByName<UIElementLabel>(new HashCode("DescriptionLabel"), true);
        }

        /// <summary>
        /// Must be called after OnWidgetLayoutDataLoaded, which assigns the label.
        /// </summary>
        public void SetDescriptionLabel(TextLabel a_LabelID)
        {
            m_DescriptionLabel.SetLabel(a_LabelID);
        }
    }
}
