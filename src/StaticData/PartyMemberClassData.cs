/*
 * Reads a party member class: its class ID, then a counted list of utility abilities, then a
 * counted list of battle abilities. Each entry pairs an ability ID with an unlock level, read ID
 * first and level second. The two lists share one layout but use different ability enums. Only the
 * utility-then-battle order tells them apart in the data.
 */
using DalreDex.Core;
using DalreDex.Core.Serialization;

namespace DalreDex.StaticData
{
	[StaticDataPath( "PartyMemberClassData//" )]
	public class PartyMemberClassData : StaticDataStructure
	{
		public EPartyMemberClassID PartyMemberID { get; private set; }
		public AbilityEntry[] UtilityAbilities { get; private set; }
		public BattleAbilityEntry[] BattleAbilities { get; private set; }

		public override void Deserialize( StaticDataSerializer a_Serializer )
		{
			object partyMemberID = PartyMemberID;
			a_Serializer.Serialize( typeof( EPartyMemberClassID ), ref partyMemberID );
			PartyMemberID = ( EPartyMemberClassID )( int )partyMemberID;
			
			// Each count is read right before its entries. A zero count leaves an empty array, not
			// null.
			int numUtilityAbilities = 0;
			a_Serializer.Serialize( ref numUtilityAbilities );
			UtilityAbilities = new AbilityEntry[numUtilityAbilities];
			for( int i = 0; i < numUtilityAbilities; ++i )
			{
				AbilityEntry entry = new AbilityEntry();					
				entry.Deserialize( a_Serializer );
				UtilityAbilities[i] = entry;
			}
			
			int numBattleAbilities = 0;
			a_Serializer.Serialize( ref numBattleAbilities );
			BattleAbilities = new BattleAbilityEntry[numBattleAbilities];
			for( int i = 0; i < numBattleAbilities; ++i )
			{
				BattleAbilityEntry entry = new BattleAbilityEntry();					
				entry.Deserialize( a_Serializer );
				BattleAbilities[i] = entry;
			}
		}

		/// <summary>
		/// A utility ability plus its unlock level. BattleAbilityEntry below has the same shape,
		/// with a battle ability enum.
		/// </summary>
		public class AbilityEntry : StaticDataStructure
		{
			public EUtilityAbilityID AbilityID { get; private set; }
			public int UnlockLevel { get; private set; }

			public override void Deserialize( StaticDataSerializer a_Serializer )
			{
				object abilityID = AbilityID;
				a_Serializer.Serialize( typeof( EUtilityAbilityID ), ref abilityID );	
				AbilityID = ( EUtilityAbilityID )( int )abilityID;
				object unlockLevel = UnlockLevel;
				a_Serializer.Serialize( typeof( int ), ref unlockLevel );
				UnlockLevel = ( int )unlockLevel;
			}
		}

		public class BattleAbilityEntry : StaticDataStructure
		{
			public EBattleAbilityID AbilityID { get; private set; }
			public int UnlockLevel { get; private set; }
			
			public override void Deserialize( StaticDataSerializer a_Serializer )
			{
				object abilityID = AbilityID;
				a_Serializer.Serialize( typeof( EBattleAbilityID ), ref abilityID );	
				AbilityID = ( EBattleAbilityID )( int )abilityID;
				// The level is boxed and unboxed as int. A serializer value of another numeric
				// type would make the unbox throw InvalidCastException.
				object unlockLevel = UnlockLevel;
				a_Serializer.Serialize( typeof( int ), ref unlockLevel );
				UnlockLevel = ( int )unlockLevel;
			}
		}	
	}
}
