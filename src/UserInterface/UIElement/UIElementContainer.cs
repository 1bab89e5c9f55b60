/*
 * Draws nothing and applies no properties of its own. Its behaviour is what it inherits, such as
 * passing events on to its children through SignalEvent.
 */
using DalreDex.UserInterface.Core;

using UnityEngine;

namespace DalreDex.UserInterface.UIElement
{
	public class UIElementContainer : UIElementStaticDataParsable
	{
		public UIElementContainer()
		{
		}

		protected override void DoGUI()
		{
		}

		protected override void ApplyTypeSpecificProperties(UIElementStaticData a_ElementData)
		{
		}

		protected override void ResetTypeSpecificProperties()
		{
		}
	}
}
