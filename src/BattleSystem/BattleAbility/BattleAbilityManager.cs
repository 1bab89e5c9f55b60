/*
 * Singleton registry of the battle abilities built from static data. The constructor creates one
 * BattleAbilityBase per BattleAbilityData, loads it and stores it under its AbilityID, asserting
 * each ID is new. Dictionary.Add also throws on a duplicate key. GetAbilityByID looks an ability
 * up by ID.
 */
using System.Collections.Generic;
using DalreDex.Core;
using DalreDex.StaticData;

namespace DalreDex.BattleSystem.BattleAbility
{
	public class BattleAbilityManager : Singleton<BattleAbilityManager>
	{
		private Dictionary<EBattleAbilityID, BattleAbilityBase> m_AbilityDictionary = new Dictionary<EBattleAbilityID, BattleAbilityBase>(  );

		public BattleAbilityManager(  )
		{
			LoadAllAbilities(  );
		}

		private void LoadAllAbilities(  )
		{
			BattleAbilityData[] allData = StaticDataManager.GetAllData<BattleAbilityData>(  );

			foreach( BattleAbilityData descriptor in allData )
			{
				Assert.Check(!m_AbilityDictionary.ContainsKey( descriptor.AbilityID ) , "Battle ability with ID " + descriptor.DisplayLabel + " was already found in the dictionary" );
				
				BattleAbilityBase ability = new BattleAbilityBase();
				ability.LoadFromStaticData( descriptor );

				m_AbilityDictionary.Add( descriptor.AbilityID, ability );
			}
		}

		public BattleAbilityBase GetAbilityByID(EBattleAbilityID a_AbilityID)
		{
			BattleAbilityBase ability;
			// TryGetValue leaves ability null for an unknown ID, so the assertion below reports
			// it, and null is returned if execution continues.
			m_AbilityDictionary.TryGetValue( a_AbilityID , out ability );
			
			Assert.Check(ability != null, "Could not find battle ability with ID " + a_AbilityID);


			return ability;
		}

	}
}
