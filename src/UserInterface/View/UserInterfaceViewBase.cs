/*
 * Base for user-interface views, holding a controller, the context the view belongs to and a
 * liveness flag that enforces teardown order. Changing Visible fires OnShow or OnHide for
 * subclasses. GetController casts the stored controller to the type a subclass expects.
 */
namespace DalreDex.UserInterface.View {
    using Events;
    using Localization;
    using Core;
    using DalreDex.Core;
    using Controller;
    using Widget;
    using UIElement;

    public abstract class UserInterfaceViewBase : UserInterfaceWidgetBase {
        public UserInterfaceViewBase() : base() {
            AutoSize    = true;
            IsAlive     = true;
        }

        public UserInterfaceContext Context {
            set;
            get;
        }

        public bool IsAlive {
            private set;
            get;
        }
        public override bool Visible {
            set {
                // The hooks run only on an actual change; setting the same value again does
                // nothing.
                if (Visible != value) {
                    base.Visible = value;
                    if(value) {
                        OnShow();
                    }
                    else {
                        OnHide();
                    }
                }
            }
            get {
                return base.Visible;
            }
        }
        public void SetController(UserInterfaceControllerBase a_Controller) {
            m_Controller = a_Controller;
        }
        /// <summary>
        /// Must be called before Destroy: it clears IsAlive, and Destroy asserts that the view is
        /// no longer alive.
        /// </summary>
        public void DestroyView () {
            Assert.Check(IsAlive, "Trying to destroy a UserInterface view that is not alive");
            IsAlive = false;
        }

        /// <summary>
        /// Sealed so every subclass goes through the IsAlive check after the base teardown.
        /// </summary>
        public override sealed void Destroy () {
            base.Destroy();
            Assert.Check(!IsAlive, "Trying to destroy a UserInterface view that is still alive!");
        }

        protected CONTROLLER_TYPE GetController<CONTROLLER_TYPE>() where CONTROLLER_TYPE : UserInterfaceControllerBase {
            // An as-cast yields null on a type mismatch, which the assert then reports with both
            // type names.
            CONTROLLER_TYPE convertedController = (m_Controller as CONTROLLER_TYPE);
            Assert.Check(convertedController != null, "Invalid controller type cast. Trying to cast type " + m_Controller.GetType() + " as " + typeof(CONTROLLER_TYPE));
            return convertedController;
        }

        protected virtual void OnShow() { }
        protected virtual void OnHide() { }

        
        private UserInterfaceControllerBase m_Controller;
    }
}
