/*
 * Creates a view of the requested type, binds it to its controller and registers it there. It then
 * adds the view to whichever context is active at the moment of creation.
 */
namespace DalreDex.UserInterface.View {
    using Core;
    using Controller;

    public static class ViewFactory {
        public static VIEW_TYPE CreateView<VIEW_TYPE>(UserInterfaceControllerBase a_Controller) where VIEW_TYPE : UserInterfaceViewBase, new() {
            VIEW_TYPE newView = new VIEW_TYPE();
            newView.SetController(a_Controller);
            a_Controller.RegisterView(newView);
            var activeContext = UserInterfaceManager.GetInstance().ActiveContext;
            newView.Context = activeContext;
            activeContext.AddView(newView);
            return newView;
        }
    }
}
