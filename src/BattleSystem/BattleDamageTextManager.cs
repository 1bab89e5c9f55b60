/*
 * Shows floating damage and healing numbers in the world. Spawning either creates a new label or
 * adds the amount to a nearby label of the same type. UpdateSimulation moves each label along its
 * velocity, projects it to screen space, and removes it once its lifetime runs out. Expired labels
 * are collected in m_DeadTextEntryList first, so m_TextEntryList is not changed while it is being
 * iterated. Destroy releases the controllers that are still alive.
 */
namespace DalreDex.BattleSystem
{
	using Core;
	using UnityEngine;
	using System.Collections.Generic;

	using DalreDex.UserInterface.Controller;

	public class BattleDamageTextManager
	{
		#region Public Definitions
		public enum ETextType
		{
			Damage,
			Heal
		}
		#endregion

		#region Private Definitions
		private class TextEntry
		{
			#region Public Data
			public float m_Amount;
			public Vector3 m_Position;
			public Vector3 m_Velocity;
			public ETextType m_TextType;
			public DamageTextController m_TextController;
			public float m_LifetimeTimer;
			#endregion
		}
		#endregion

		#region Private Constants
		private const float TEXT_MAX_MERGE_DISTANCE = 0.5f;
		private const float TEXT_POPUP_LIFETIME = 2.50f;
		private const float DIRECTION_RANDOM_MAX_OFFSET = 0.2f;
		#endregion

		#region Constructor / Destructor
		public BattleDamageTextManager()
		{
		} 

		public void Destroy()
		{
			foreach(TextEntry entry in m_TextEntryList)
			{
				entry.m_TextController.Destroy();
			}
		}
		#endregion

		#region Public Functions
		public void UpdateSimulation(float a_DeltaTime)
		{
			foreach (TextEntry entry in m_TextEntryList)
			{
				entry.m_Position += entry.m_Velocity * a_DeltaTime;
				Vector2 textScreenPosition = Camera.main.WorldToScreenPoint(entry.m_Position);
				// WorldToScreenPoint measures y upward from the bottom of the screen, so it is
				// flipped here into a y measured downward from the top before it goes to the
				// controller.
				textScreenPosition.y = Screen.height - textScreenPosition.y;
				entry.m_TextController.SetPosition(textScreenPosition);

				entry.m_LifetimeTimer += a_DeltaTime;
				// The test is strict, so a label lasts slightly longer than 2.5 seconds; each
				// merge resets this timer, so a label that keeps being hit stays up.
				if(entry.m_LifetimeTimer > TEXT_POPUP_LIFETIME)
				{
					m_DeadTextEntryList.Add(entry);
				}
			}

			// Removal happens after the loop because removing from a List inside its own foreach
			// would throw.
			if(m_DeadTextEntryList.Count > 0)
			{
				foreach (TextEntry entry in m_DeadTextEntryList)
				{
					entry.m_TextController.Destroy();
					m_TextEntryList.Remove(entry);
				}
				m_DeadTextEntryList.Clear();
			}
		}

		public void SpawnDamageText(Vector3 a_Location, float a_DamageAmount)
		{
			SpawnText(a_Location, a_DamageAmount, ETextType.Damage);
		}

		public void SpawnHealingText(Vector3 a_Location, float a_HealingAmount)
		{
			SpawnText(a_Location, a_HealingAmount, ETextType.Heal);
		}

		#endregion

		#region Private Functions
		private void SpawnText(Vector3 a_Location, float a_Amount, ETextType a_TextType)
		{
			TextEntry entryToMerge = FindEntryToMerge(a_Location, a_TextType);
			if (entryToMerge == null)
			{
				TextEntry entry = new TextEntry();
				entry.m_Amount = a_Amount;
				entry.m_Position = a_Location;
				entry.m_Velocity = GetDirectionVector();
				entry.m_TextType = a_TextType;

				entry.m_TextController = new DamageTextController(GetDamageTextFromFloat(a_Amount));
				entry.m_TextController.SetColor(GetColorForTextType(a_TextType));

				m_TextEntryList.Add(entry);
			}
			else
			{
				// A merge restarts the lifetime and moves the label to the newest hit location,
				// but keeps its velocity. For example, hits of 3 and 4.5 within 0.5 units of each
				// other show a single label reading "7.5".
				entryToMerge.m_LifetimeTimer = 0.0f;
				entryToMerge.m_Position = a_Location;
				entryToMerge.m_Amount += a_Amount;
				entryToMerge.m_TextController.SetText(GetDamageTextFromFloat(entryToMerge.m_Amount));
			}
		}

		private string GetDamageTextFromFloat(float a_Damage)
		{
			// N1 gives one decimal place and uses the current culture's separators. A trailing
			// zero means the value is whole, so 12.0 becomes "12" through the int cast, while 12.5
			// stays "12.5".
			string damageText = a_Damage.ToString("N1");
			if(damageText.EndsWith("0"))
			{
				damageText = ((int)a_Damage).ToString();
			}

			return damageText;
		}

		private TextEntry FindEntryToMerge(Vector3 a_Location, ETextType a_TextType)
		{
			return m_TextEntryList.Find((TextEntry obj) =>
			{
				// Only the first matching label is returned. It must have the same text type and
				// lie strictly within 0.5 world units, so damage and healing labels never merge
				// with each other.
				return obj.m_TextType == a_TextType && (obj.m_Position - a_Location).magnitude < TEXT_MAX_MERGE_DISTANCE;
			});
		}
		
		/// <summary>
		/// Every label rises up with a random sideways drift of at most
		/// DIRECTION_RANDOM_MAX_OFFSET on x and z, so labels spawned together do not overlap.
		/// </summary>
		private Vector3 GetDirectionVector()
		{
			return Vector3.up + new Vector3(Random.Range(-DIRECTION_RANDOM_MAX_OFFSET, DIRECTION_RANDOM_MAX_OFFSET), 0.0f, Random.Range(-DIRECTION_RANDOM_MAX_OFFSET, DIRECTION_RANDOM_MAX_OFFSET));
		}

		private Color GetColorForTextType(ETextType a_TextType)
		{
			switch(a_TextType)
			{
				case ETextType.Damage:
					return Color.red;
				case ETextType.Heal:
					return Color.green;
			} 

			// Both enum values return above, so this is reached only if a new ETextType is added
			// without a colour; the label then falls back to white.
			Assert.Fail("Unknown ETextType");
			return Color.white;
		}
		#endregion

		#region Private Data
		private List<TextEntry> m_TextEntryList = new List<TextEntry>();
		private List<TextEntry> m_DeadTextEntryList = new List<TextEntry>();
		#endregion
	}
}
