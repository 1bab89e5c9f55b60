/*
 * Reads the starting definition of one party member: ID, display label, initial class and level, a
 * mana restore rate, a nested UnitStatsData block, and a battle unit type. All values are read in
 * that fixed order through one serializer.
 */
using UnityEngine;

using DalreDex.Core;
using DalreDex.Core.Serialization;
using DalreDex.Localization;

namespace DalreDex.StaticData
{
	[StaticDataPath( "PartyMemberData//" )]
	public class PartyMemberData : StaticDataStructure
	{
	    public EPartyMemberID PartyMemberID { get; private set; }
		public ELabelID DisplayName { get; private set; }
		public EPartyMemberClassID InitialClass { get; private set; }
		public int InitialLevel { get; private set; }		
		public float ManaPercentageRestoredPerMoveUnit { get; private set; }
		public UnitStatsData Statistics { get; private set; }
		
		public EBattleUnitType BattleUnitType { get; private set; }

		public override void Deserialize( StaticDataSerializer a_Serializer )
		{
			object partyMemberID = PartyMemberID;
			a_Serializer.Serialize( typeof( EPartyMemberID ), ref partyMemberID );
			PartyMemberID = ( EPartyMemberID )( int )partyMemberID;
			object displayName = DisplayName;
			a_Serializer.Serialize( typeof( ELabelID ), ref displayName );
			DisplayName = ( ELabelID )( int )displayName;
			object initialClass = InitialClass;
			a_Serializer.Serialize( typeof( EPartyMemberClassID ), ref initialClass );
			InitialClass = ( EPartyMemberClassID )( int )initialClass;
			object initialLevel = InitialLevel;
			a_Serializer.Serialize( typeof( int ), ref initialLevel );
			InitialLevel = ( int )initialLevel;
			// The float is stored exactly as read; no scaling to or from a percentage happens
			// here.
			object manaRestored = ManaPercentageRestoredPerMoveUnit;
			a_Serializer.Serialize( typeof( float ), ref manaRestored );
			ManaPercentageRestoredPerMoveUnit = ( float )manaRestored;

			// Statistics is read in the middle of the sequence, so BattleUnitType comes only after
			// the whole stats block. Moving these calls would shift every later value.
			Statistics = new UnitStatsData();
			Statistics.Deserialize( a_Serializer );

			object battleUnitType = BattleUnitType;
			a_Serializer.Serialize( typeof( EBattleUnitType ), ref battleUnitType );
			BattleUnitType = ( EBattleUnitType )( int )battleUnitType;
		}		
	}
}
