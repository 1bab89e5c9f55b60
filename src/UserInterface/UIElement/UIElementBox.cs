/*
 * Draws an empty GUI box over the element's rectangle, using the element's render style when it
 * carries a GUIStyle and the GUI skin's box look otherwise.
 */
using DalreDex.UserInterface.Core;

using UnityEngine;

namespace DalreDex.UserInterface.UIElement
{
	public class UIElementBox : UIElementStaticDataParsable
	{
		public UIElementBox()
		{
		}

		protected override void DoGUI()
		{
			Rect rectangle = GetGUIRectangle();
			if (RenderStyle.Style != null)
			{
				GUI.Box(rectangle, GUIContent.none, RenderStyle.Style);
			}
			else
			{
				GUI.Box(rectangle, GUIContent.none);
			}
		}

		protected override void ApplyTypeSpecificProperties(UIElementStaticData a_ElementData)
		{
		}

		protected override void ResetTypeSpecificProperties()
		{
		}
	}
}
