/*
 * Draws an image whose drawn width is scaled by a progress fraction that clamping keeps between 0
 * and 1. For example, 0.25 draws the left quarter of the element's rectangle.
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
	public class UIElementProgressBar : UIElementImage
	{
		protected float m_ProgressUnit = 1.0f;
		
		public UIElementProgressBar():base()
		{
		}
		
		protected override Rect GetDrawRectangle()
		{
			Rect drawRect = GetGUIRectangle();
			drawRect.width *= m_ProgressUnit;			
			return drawRect;
		}
		
        public virtual void SetProgressUnit( float a_Unit )
        {
            m_ProgressUnit = Mathf.Clamp01( a_Unit );
        }
    }
}
