/*
 * Calls Update on a list of registered updateables each time it is pumped. Removal is deferred to
 * a second list that is drained at the start of the next Update. As a result, a removal requested
 * during an update, for example by a tween completing, does not disturb the loop in progress.
 */
using System.Collections.Generic;
using DalreDex.Core;

namespace DalreDex.UserInterface.Core
{
	public class UpdatePump
	{
		public UpdatePump()
		{
		}

		public void Update(float a_DeltaTime)
		{
			// Removal happens before the loop because removing an item while iterating the list
			// would break the loop.
			if (m_DeadUpdateableList.Count > 0)
			{
				foreach (var deadUpdateable in m_DeadUpdateableList)
				{
					m_UpdateableList.Remove(deadUpdateable);
				}
				m_DeadUpdateableList.Clear();
			}

			// Count is read once, so updateables added during this loop are first updated on the
			// next call.
			int count = m_UpdateableList.Count;
			for (int i = 0; i < count; i++)
			{
				m_UpdateableList[i].Update(a_DeltaTime);
			}
		}

		/// <summary>
		/// If the updateable is still queued for removal, cancelling that removal keeps it in the
		/// list without adding a duplicate. This is what lets Tween.ReverseDirection stop and
		/// restart within one frame.
		/// </summary>
		public void AddToUpdate(IUpdateable a_Updateable)
		{
			if (m_DeadUpdateableList.Contains(a_Updateable))
			{
				m_DeadUpdateableList.Remove(a_Updateable);
			}
			else
			{
				Assert.Check(!m_UpdateableList.Contains(a_Updateable), "Updateable already found in the update list");
				m_UpdateableList.Add(a_Updateable);
			}
		}

		public void RemoveFromUpdate(IUpdateable a_Updateable)
		{
			Assert.Check(m_UpdateableList.Contains(a_Updateable), "Could not remove updateable from update list. Not found in list");
			Assert.Check(!m_DeadUpdateableList.Contains(a_Updateable), "Updateable already queued for removal");

			m_DeadUpdateableList.Add(a_Updateable);
		}

		private List<IUpdateable> m_UpdateableList = new List<IUpdateable>();
		private List<IUpdateable> m_DeadUpdateableList = new List<IUpdateable>();
	}
}
