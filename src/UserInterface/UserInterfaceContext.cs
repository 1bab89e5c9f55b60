/*
 * Acts as the root of the UI tree: it owns the views, an update pump, a style manager and an input
 * distributer, and takes its own size from the screen. UpdateContext ticks the pump and destroys
 * views that report themselves dead; it asserts that Activate has been called first. OnContextGUI
 * applies a scale matrix, re-runs layout on Layout events and draws. HandleInput forwards to the
 * distributer, which signals events through this context unless an exclusive handler has claimed
 * them.
 */
using UnityEngine;
using System.Collections.Generic;

using DalreDex.UserInterface.Core;
using DalreDex.UserInterface.Style;
using DalreDex.UserInterface.View;
using DalreDex.UserInterface.Events;
using DalreDex.StaticData;
using DalreDex.Core;
using DalreDex.Core.Signal;
using DalreDex.InputSystem;
using DalreDex.Localization;

namespace DalreDex.UserInterface
{
    public class UserInterfaceContext : UIEventHandler
    {		
		private UserInterfaceInputDistributer 		m_InputDistributer			= null;
		private ViewCollection						m_ViewList					= new ViewCollection();
        private List<UserInterfaceViewBase>			m_DeadViewList              = new List<UserInterfaceViewBase>();
        private bool								m_IsActive					= false;
		private Matrix4x4 							m_ScreenToGUIMatrix;
		
		public UserInterfaceContext() : base()
		{
			UpdatePump  = new UpdatePump();
			StyleManager = new UIStyleManager();
			
			m_InputDistributer = new UserInterfaceInputDistributer( this );
        }

        public UpdatePump UpdatePump
        {
            get;
            private set;
        }

        public UIStyleManager StyleManager
        {
            get;
            private set;
        }
		
        public void SetContextScreenSize( float a_ScreenWidth, float a_ScreenHeight )
        {
            Size = new Dimension( new Vector2( a_ScreenWidth, a_ScreenHeight ), Vector2.zero );

            // Re-runs layout at once so children see the new screen size before the next GUI pass.
            DoTransform( null );
        }
		
        public void AddView( UserInterfaceViewBase a_View )
        {
            // Views are kept both in m_ViewList, used for the liveness sweep, and as children,
            // used for layout, drawing and events; RemoveView undoes both.
            m_ViewList.RegisterView( a_View );
			
			AddChild( a_View );
        }

        public void RemoveView( UserInterfaceViewBase a_View )
        {
            m_ViewList.UnregisterView( a_View );
			
			RemoveChild( a_View );
        }

        public void Activate()
        {
            Assert.Check( !m_IsActive, "Unable to activate a UI context that is already active" );
            m_IsActive = true;
        }

        public void Deactivate()
        {
            Assert.Check( m_IsActive, "Unable to deactivate a UI context which is not active" );
            m_IsActive = false;
        }

        public void UpdateContext()
        {
            Assert.Check( m_IsActive, "Trying to update an inactive context" );

            UpdatePump.Update( Time.deltaTime );
            
            // Dead views are only gathered here and destroyed afterwards, because RemoveView
            // changes m_ViewList while this loop indexes into it.
            for( int i=0; i<m_ViewList.GetViewCount(); i++ )
            {
                UserInterfaceViewBase view = m_ViewList.GetViewByIndex( i );

                if( !view.IsAlive )
                {
                    m_DeadViewList.Add( view );
                }
            }

            if( m_DeadViewList.Count > 0 )
            {
                foreach( UserInterfaceViewBase view in m_DeadViewList )
                {
                    view.Destroy();
                    RemoveView( view );
                }

                // Emptied after use so the same views are not destroyed again on the next update.
                m_DeadViewList.Clear();
            }
        }
        /// <summary>
        /// Caches the inverse of the scale matrix on every GUI call for ScreenToGUIPoint. The
        /// previous GUI.matrix is restored at the end, so drawing outside this context is not
        /// scaled.
        /// </summary>
        public void OnContextGUI( Matrix4x4 a_GUIScaleMatrix )
        {
			//Cache inverted matrix for transformations
			m_ScreenToGUIMatrix = a_GUIScaleMatrix.inverse;
			
			//Store old transformation
			Matrix4x4 oldMatrix = GUI.matrix;
			
			//Apply global GUI scale
            GUI.matrix = a_GUIScaleMatrix;
			
			//Transform layout if necessary
			EventType eventType = Event.current.type;
			
			// Layout is recomputed only on Layout events, which IMGUI sends before the Repaint and
			// input events of the same pass, so those events use positions that are already
			// current.
			if( eventType == EventType.Layout )
			{
				TransformTree( null );
			}

			//Do GUI rendering (Active views)
            OnGUI();
			
			//Restore old transformation
			GUI.matrix = oldMatrix;
		}
		
		public EInputHandled HandleInput( InputData a_InputData )
		{
			return m_InputDistributer.HandleInput( a_InputData );
		}
		
		public void RequestExclusiveInputEvents( UIEventHandler a_EventHandler )
		{
			m_InputDistributer.RequestExclusiveInputEvents( a_EventHandler );
		}
		
		public void ReleaseExclusiveInputEvents( UIEventHandler a_EventHandler )
		{
			m_InputDistributer.ReleaseExclusiveInputEvents( a_EventHandler );
		}
		
		public Vector2 ScreenToGUIPoint( Vector2 a_ScreenPoint )
		{
			//Map to GUI space
			return m_ScreenToGUIMatrix * a_ScreenPoint;
		}
    }
}
