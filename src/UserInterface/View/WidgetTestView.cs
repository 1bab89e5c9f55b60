/*
 * Minimal view whose constructor only runs the base constructor and whose DoGUI and layout-loaded
 * overrides do nothing.
 */
namespace DalreDex.UserInterface.View {
    using Widget;
    using Localization;
    using Events;

    public class WidgetTestView : UserInterfaceViewBase {
        public WidgetTestView() : base() {
        }

        protected override void DoGUI () {
        }

        protected override void OnWidgetLayoutDataLoaded() {
        }
    }
}
