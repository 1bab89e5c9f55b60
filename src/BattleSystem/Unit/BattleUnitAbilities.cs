using System.Collections.Generic;
using DalreDex.BattleSystem.BattleAbility;
using DalreDex.Core;
using DalreDex.StaticData;

namespace DalreDex.BattleSystem.Unit
{
	public class BattleUnitAbilities : BattleUnitComponentBase
	{
		/// <summary>
		/// Order follows load order, which is also the order abilities appear in the cast menu.
		/// </summary>
		private List<BattleAbilityBase> m_AbilityList = new List<BattleAbilityBase>();

		public void LoadAbilitiesFromStaticData(BattleUnitData.AbilityData[] a_Abilities)
		{
			foreach (var abilityData in a_Abilities)
			{
				// The same ID may be loaded twice and then appears twice.
				LoadAbilityByID(abilityData.AbilityID);
			}
		}

		public void LoadAbilities(List<EBattleAbilityID> a_AbilityIDs)
		{
			foreach (var abilityId in a_AbilityIDs)
			{
				LoadAbilityByID(abilityId);
			}
		}

		private void LoadAbilityByID(EBattleAbilityID a_AbilityID)
		{
			var ability = Singleton<BattleAbilityManager>.GetInstance().GetAbilityByID(a_AbilityID);
			m_AbilityList.Add(ability);
		}

		public IEnumerable<BattleAbilityBase> GetAbilities()
		{
			// The ugly part here is that we return the reference to the internal list, but this accessor is only ment to read it
			// If someone tries to write to it, nasty errors will appear, like if the list is going to be locally sorted
			return m_AbilityList;
		}

		public BattleAbilityBase FindAbilityByID(EBattleAbilityID a_AbilityID)
		{
			// Returns the first match, or null when the unit lacks the ability.
			return m_AbilityList.Find((obj) => {return obj.StaticData.AbilityID == a_AbilityID;});
		}
	}
}
