/*
 * Test controller that builds a view from a named static widget layout and substitution list. The
 * view is created only when CreateView is called.
 */
using DalreDex.UserInterface.Core;
using DalreDex.UserInterface.View;

namespace DalreDex.UserInterface.Controller
{
    public class WidgetTestController : UserInterfaceControllerBase
    {
        #region Private Members

        private UserInterfaceViewBase m_View;

        #endregion

        #region Public Member Functions

        public WidgetTestController()
        {
        }

        public void CreateView(string a_WidgetName, SubstitutionList a_SubtitutionList)
        {
            // Create our view
            m_View = ViewFactory.CreateView<WidgetTestView>(this);
            
            // Create from the static name
            m_View.CreateFromStaticData(a_WidgetName, a_SubtitutionList);
        }
        #endregion
    }
}
