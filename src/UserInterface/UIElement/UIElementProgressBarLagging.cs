/*
 * Adds a second bar behind the progress bar that follows progress changes after a delay, showing
 * how much was just lost or gained. The element registers with the active context's update pump on
 * construction and removes itself in OnDestroy. Each Update advances a timer and interpolates the
 * lagging fraction, and SetProgressUnit restarts that timer whenever the clamped value actually
 * changes.
 */
using UnityEngine;

using DalreDex.UserInterface;
using DalreDex.UserInterface.Core;
using DalreDex.UserInterface.Style;
using DalreDex.UserInterface.View;
using DalreDex.UserInterface.Events;
using DalreDex.StaticData;
using DalreDex.Core;
using DalreDex.Core.Signal;
using DalreDex.InputSystem;
using DalreDex.Localization;

namespace DalreDex.UserInterface.UIElement
{
	public class UIElementProgressBarLagging : UIElementProgressBar, IUpdateable
	{
		private Texture2D		m_LaggingImageTexture		= Resources.Load<Texture2D>( "UserInterface/Images/1x1White" );
		
		private float 			m_ProgressChangeTimer		= 0.0f;
		
		private float			m_LagProgressUnit			= 1.0f;
		private float 			m_LagStartProgressUnit		= 1.0f;
		private float 			m_LagTargetProgressUnit		= 1.0f;
		
		private float 			m_LagProgressLerpDelay		= 0.5f;
		private float 			m_LagProgressLerpDuration	= 1.0f;
		
		public UIElementProgressBarLagging():base()
		{
			MonoSingleton<UserInterfaceManager>.GetInstance().ActiveContext.UpdatePump.AddToUpdate( this );
		}
		
		protected override void DoGUI()
		{
			// The lagging bar is drawn only on repaint and before the base drawing, so the main
			// bar is painted on top of it.
			if( Event.current.type == EventType.Repaint )
			{
				DrawImage( GetLaggingImageRect(), m_LaggingImageTexture, GetSubImageArea(), Color.white );
			}
			
			base.DoGUI();
		}

		public void Update( float a_DeltaTime )
		{
			//Increase timer for progress unit change
			m_ProgressChangeTimer += a_DeltaTime;
			
			// During the delay this value is negative, and Mathf.Lerp clamps it to 0, which keeps
			// the lag at its start value. With delay 0.5 and duration 1, a drop from 1 to 0.4
			// leaves the lag at 1 until 0.5 s, gives 0.7 at 1.0 s and 0.4 from 1.5 s on.
			float lerpValue = m_ProgressChangeTimer - m_LagProgressLerpDelay;
			
			//Lerp
			m_LagProgressUnit = Mathf.Lerp( m_LagStartProgressUnit, m_LagTargetProgressUnit, lerpValue / m_LagProgressLerpDuration );
		}
		
		private Rect GetLaggingImageRect()
		{
			Rect drawRect = GetGUIRectangle();
			drawRect.width *= m_LagProgressUnit;			
			return drawRect;
		}
		
		protected override void OnDestroy()
		{
			base.OnDestroy();
			MonoSingleton<UserInterfaceManager>.GetInstance().ActiveContext.UpdatePump.RemoveFromUpdate( this );
		}
		

        override protected void ApplyTypeSpecificProperties( UIElementStaticData a_ElementData )
        {	
 			base.ApplyTypeSpecificProperties( a_ElementData );
 
 			if( a_ElementData.HasValue( EUIElementProperty.ProgressBar_Lag_DepleteDelay ) )
 			{
 				m_LagProgressLerpDelay = a_ElementData.GetValue<float>( EUIElementProperty.ProgressBar_Lag_DepleteDelay );
 			}
 			
 			if( a_ElementData.HasValue( EUIElementProperty.ProgressBar_Lag_DepleteDuration ) )
 			{
 				m_LagProgressLerpDuration = a_ElementData.GetValue<float>( EUIElementProperty.ProgressBar_Lag_DepleteDuration );
 			}
        }

        override protected void ResetTypeSpecificProperties()
        {
            base.ResetTypeSpecificProperties();
            
			m_LagProgressLerpDelay = 0.5f;
			m_LagProgressLerpDuration = 1.0f;
        }
		
		public override void SetProgressUnit( float a_Unit )
 		{
 			if( Mathf.Clamp01( a_Unit ) != m_ProgressUnit )
 			{
 				base.SetProgressUnit( a_Unit );
 				
 				// Starts from the current lag value rather than the old progress, so a change made
 				// mid-animation continues from where the lagging bar is.
 				m_LagStartProgressUnit = m_LagProgressUnit;
 				m_LagTargetProgressUnit = m_ProgressUnit;
 				
 				//Reset timer to start progress unit change
 				m_ProgressChangeTimer = 0.0f;
 			}
 		}
	}
}
