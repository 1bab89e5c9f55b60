/*
 * Reads an encounter definition: its ID, a grid definition name and a player spawn location
 * string, then a win condition, a loss condition, and a counted list of spawn definitions. Each
 * spawn definition reads a faction, a location, a min and a max count, and its own counted list of
 * weighted unit types. The data is therefore three levels deep, and all levels share one
 * serializer in a single read sequence.
 */
using DalreDex.Core;
using DalreDex.Core.Serialization;

namespace DalreDex.StaticData
{
	[StaticDataPath("EncounterData//")]
	public class EncounterData : StaticDataStructure 
	{
	    public EEncounterID EncounterID { get; private set; }
		public string GridDefinitionName { get; private set; }

		public string PlayerSpawnLocation { get; private set; }
		public BattleWinLossConditionData WinCondition { get; private set; }
		public BattleWinLossConditionData LossCondition { get; private set; }
		public SpawnDefinition[] Spawns { get; private set; }
		
		public override void Deserialize( StaticDataSerializer a_Serializer )
		{
			object encounterID = EncounterID;
			a_Serializer.Serialize( typeof( EEncounterID ), ref encounterID );
			EncounterID = ( EEncounterID )( int )encounterID;
			object gridDefinitionName = GridDefinitionName;
			a_Serializer.Serialize( typeof( string ), ref gridDefinitionName );
			GridDefinitionName = ( string )gridDefinitionName;
			object playerSpawnLocation = PlayerSpawnLocation;
			a_Serializer.Serialize( typeof( string ), ref playerSpawnLocation );
			PlayerSpawnLocation = ( string )playerSpawnLocation;
			
			// The win condition is read completely, type and all its attributes, before the loss
			// condition starts. The two blocks must appear in that order.
			WinCondition = new BattleWinLossConditionData();
			WinCondition.Deserialize( a_Serializer );		
			
			LossCondition = new BattleWinLossConditionData();
			LossCondition.Deserialize( a_Serializer );		
				
			// Zero spawns gives an empty Spawns array, not null.
			int numSpawns = 0;
			a_Serializer.Serialize( ref numSpawns );
			Spawns = new SpawnDefinition[numSpawns];
			for( int i = 0; i < numSpawns; ++i )
			{
				SpawnDefinition entry = new SpawnDefinition();
				entry.Deserialize( a_Serializer );
				Spawns[i] = entry;								
			}
		}		
		
		/// <summary>
		/// One spawn group for a single faction at a named location.
		/// </summary>
		public class SpawnDefinition : StaticDataStructure 
		{
			public EFactionID FactionID { get; private set; }
			public string Location { get; private set; } 
			public int MinCount { get; private set; }
			public int MaxCount { get; private set; }
			public UnitTypeDefninition[] UnitTypes { get; private set; }
			
			public override void Deserialize( StaticDataSerializer a_Serializer )
			{		
				object factionID = FactionID;
				a_Serializer.Serialize( typeof( EFactionID ), ref factionID );
				FactionID = ( EFactionID )( int )factionID;
				object location = Location;
				a_Serializer.Serialize( typeof( string ), ref location );
				Location = ( string )location;
				// MinCount and MaxCount are read as independent ints. No relation between them is
				// enforced here.
				object minCount = MinCount;
				a_Serializer.Serialize( typeof( int ), ref minCount );
				MinCount = ( int )minCount;
				object maxCount = MaxCount;
				a_Serializer.Serialize( typeof( int ), ref maxCount );
				MaxCount = ( int )maxCount;
							
				int numUnitTypes = 0;
				a_Serializer.Serialize( ref numUnitTypes );
				UnitTypes = new UnitTypeDefninition[numUnitTypes];
				for( int i = 0; i < numUnitTypes; ++i )
				{			
					UnitTypeDefninition unitDefinition = new UnitTypeDefninition();
					unitDefinition.Deserialize( a_Serializer );
					UnitTypes[i] = unitDefinition;
				}				
			}
			
			/// <summary>
			/// One candidate unit type with a float weight. The weight is read before the unit
			/// type.
			/// </summary>
			public class UnitTypeDefninition : StaticDataStructure 
			{
				public float Weight { get; private set; }
				public EBattleUnitType UnitType { get; private set; }
				
				public override void Deserialize( StaticDataSerializer a_Serializer )
				{		
					object weight = Weight;
					a_Serializer.Serialize( typeof( float ), ref weight );	
					Weight = ( float )weight;
					object unitType = UnitType;
					a_Serializer.Serialize( typeof( EBattleUnitType ), ref unitType ); 	
					UnitType = ( EBattleUnitType )( int )unitType;
				}	
			}
		}
	}
}
