/*
 * Abstract root for UI elements that adds nothing to the event routing it inherits from
 * UIEventHandler.
 */
using DalreDex.UserInterface.Core;

using UnityEngine;

namespace DalreDex.UserInterface.UIElement
{
	public abstract class UIElementBase : UIEventHandler
	{
		protected UIElementBase()
		{
		}
	}
}
