/*
 * Root of UI objects: Destroy runs the OnDestroy hook, which subclasses override to release what
 * they registered, calling the base version first.
 */
using UnityEngine;

namespace DalreDex.UserInterface.Core
{
	public abstract class UIObject
	{
		protected UIObject()
		{
		}

		public virtual void Destroy()
		{
			OnDestroy();
		}

		protected virtual void OnDestroy()
		{
		}
	}
}
