/*
 * Shows a battle result widget from static data, picking the victory or loss layout from the
 * result type. The view is created in the constructor and destroyed when the controller is
 * destroyed.
 */
using DalreDex.UserInterface.Core;
using DalreDex.UserInterface.View;

namespace DalreDex.UserInterface.Controller
{
    public class BattleResultInterfaceController : UserInterfaceControllerBase
    {
        public enum EResultType
        {
            Victory,
            Loss
        }

        private GenericWidgetView m_Widget;

        public BattleResultInterfaceController(EResultType a_ResultType)
        {
            m_Widget = ViewFactory.CreateView<GenericWidgetView>(this);

            // Any value other than Victory falls to the loss widget.
            if (a_ResultType == EResultType.Victory)
            {
                m_Widget.CreateFromStaticData("BattleResultVictoryWidget", SubstitutionList.Empty);
            }
            else
            {
                m_Widget.CreateFromStaticData("BattleResultLossWidget", SubstitutionList.Empty);
            }
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();

            // The base controller is torn down before the widget view is destroyed.
            m_Widget.DestroyView();
        }
    }
}
