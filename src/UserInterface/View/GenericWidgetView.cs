/*
 * Adds nothing to its base view; the constructor just calls the base one.
 */
using DalreDex.UserInterface.Core;

namespace DalreDex.UserInterface.View
{
    public class GenericWidgetView : UserInterfaceViewBase
    {
        public GenericWidgetView() : base()
        {            
            
        }
    }
}
