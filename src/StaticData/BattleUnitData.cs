/*
 * Reads a battle unit definition from a StaticDataSerializer: eight scalar fields, a nested
 * UnitStatsData block, a counted list of abilities, and an optional counted list of AI actions.
 * Each nested type reads its own fields through the same serializer. The parent and nested
 * Deserialize methods therefore form one continuous read sequence. Optional parts are preceded by
 * a bool flag. When the flag is false, nothing more is read for that part and the property keeps
 * its default.
 */
using UnityEngine;

using DalreDex.Core.Serialization;
using DalreDex.Core;
using DalreDex.Localization;
namespace DalreDex.StaticData
{
	[StaticDataPath( "BattleData/UnitData//" )]
	public class BattleUnitData : StaticDataStructure
	{
		public EBattleUnitType BattleUnitID { get; private set; }
		public Vector3 ColliderSize { get; private set; }
		public string ModelPrefab { get; private set; }
		public TextLabel DisplayName { get; private set; }
		public string PortraitImagePath { get; private set; }
		public int XPReward { get; private set; }
		public float MinAddedTurnDelay { get; private set; }
		public float MaxAddedTurnDelay { get; private set; }
		public UnitStatsData Stats { get; private set; }

		public AbilityData[] Abilities { get; private set; }
		public AIAction[] AIActions { get; private set; }

		public override void Deserialize( StaticDataSerializer a_Serializer )
		{
			object battleUnitID = BattleUnitID;
			a_Serializer.Serialize( typeof( EBattleUnitType ), ref battleUnitID );
			BattleUnitID = ( EBattleUnitType )( int )battleUnitID;
			object colliderSize = ColliderSize;
			a_Serializer.Serialize( typeof( Vector3 ), ref colliderSize );
			ColliderSize = ( Vector3 )colliderSize;
			object modelPrefab = ModelPrefab;
			a_Serializer.Serialize( typeof( string ), ref modelPrefab );
			ModelPrefab = ( string )modelPrefab;
			object displayName = DisplayName;
			a_Serializer.Serialize( typeof( TextLabel ), ref displayName );
			DisplayName = ( TextLabel )displayName;
			object portraitImagePath = PortraitImagePath;
			a_Serializer.Serialize( typeof( string ), ref portraitImagePath );
			PortraitImagePath = ( string )portraitImagePath;
			object xpReward = XPReward;
			a_Serializer.Serialize( typeof( int ), ref xpReward );
			XPReward = ( int )xpReward;
			// Min and max turn delay are read as two independent floats. No ordering between them
			// is enforced here.
			object minAddedTurnDelay = MinAddedTurnDelay;
			a_Serializer.Serialize( typeof( float ), ref minAddedTurnDelay );
			MinAddedTurnDelay = ( float )minAddedTurnDelay;
			object maxAddedTurnDelay = MaxAddedTurnDelay;
			a_Serializer.Serialize( typeof( float ), ref maxAddedTurnDelay );
			MaxAddedTurnDelay = ( float )maxAddedTurnDelay;

			// Stats is read in place, between the scalar fields and the ability count. Its whole
			// block must sit at exactly this point of the sequence, or every later value shifts.
			Stats = new UnitStatsData();
			Stats.Deserialize( a_Serializer );

			// A zero count gives an empty Abilities array, not null.
			int abilityCount = 0;
			a_Serializer.Serialize( ref abilityCount );
			Abilities = new AbilityData[abilityCount];
			for( int i = 0; i < abilityCount; ++i )
			{
				AbilityData entry = new AbilityData();
				entry.Deserialize( a_Serializer );
				Abilities[i] = entry;
			}

			// Unlike Abilities, AIActions has a presence flag. When the flag reads false, no count
			// is read and AIActions stays null, so readers must check for null, not only for
			// length zero.
			bool hasAIActions = false;
			a_Serializer.Serialize( ref hasAIActions );
			if( hasAIActions )
			{
				int aiActionsCount = 0;
				a_Serializer.Serialize( ref aiActionsCount );
				AIActions = new AIAction[aiActionsCount];
				for( int i = 0; i < aiActionsCount; ++i )
				{
					AIAction entry = new AIAction();
					entry.Deserialize( a_Serializer );
					AIActions[i] = entry;
				}				
			}
		}

		/// <summary>
		/// Holds one ability ID, read as an EBattleAbilityID enum.
		/// </summary>
		public class AbilityData : StaticDataStructure
		{
			public EBattleAbilityID AbilityID { get; private set; }
			public override void Deserialize( StaticDataSerializer a_Serializer )
			{
				object abilityID = AbilityID;
				a_Serializer.Serialize( typeof( EBattleAbilityID ), ref abilityID );
				AbilityID = ( EBattleAbilityID )( int )abilityID;
			}
		}

		/// <summary>
		/// One AI option: an action ID, a min and a max priority modifier, and an optionally linked
		/// ability.
		/// </summary>
		public class AIAction : StaticDataStructure
		{
			public EAIActionID ActionID { get; private set; } 
			public float PriorityModifierMin { get; private set; }
			public float PriorityModifierMax { get; private set; }
			public EBattleAbilityID AbilityID { get; private set; }

			public override void Deserialize( StaticDataSerializer a_Serializer )
			{
				object actionID = ActionID;
				a_Serializer.Serialize( typeof( EAIActionID ), ref actionID );
				ActionID = ( EAIActionID )( int )actionID;
				object priorityModifierMin = PriorityModifierMin;
				a_Serializer.Serialize( typeof( float ), ref priorityModifierMin );
				PriorityModifierMin = ( float )priorityModifierMin;
				object priorityModifierMax = PriorityModifierMax;
				a_Serializer.Serialize( typeof( float ), ref priorityModifierMax );
				PriorityModifierMax = ( float )priorityModifierMax;
				
				// When the flag is false, AbilityID is not read and keeps the enum default
				// (underlying value 0). That cannot be told apart from a stored ability whose ID
				// is 0.
				bool hasAbility = false;
				a_Serializer.Serialize( ref hasAbility );
				if( hasAbility )
				{
					object abilityID = AbilityID;
					a_Serializer.Serialize( typeof( EBattleAbilityID ), ref abilityID );
					AbilityID = ( EBattleAbilityID )( int )abilityID;
				}
			}
		}
	}
}
