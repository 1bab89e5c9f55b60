/*
 * Reads a random encounter table: a type ID, a minimum and a maximum number of move units between
 * encounters, and a counted list of encounter entries. Each entry is an encounter ID with a float
 * weight.
 */
using DalreDex.Core;
using DalreDex.Core.Serialization;
namespace DalreDex.StaticData
{
	[StaticDataPath("RandomEncounterData//")]
	public class RandomEncounterData : StaticDataStructure 
	{
		public ERandomEncounterTypeID RandomEncounterTypeID { get; private set; }
		public float MinimalMoveUnitsBetweenEncounters { get; private set; } 
		public float MaximalMoveUnitsBetweenEncounters { get; private set; } 
		public EncounterTypes[] Encounters { get; private set; }
		
		public override void Deserialize( StaticDataSerializer a_Serializer )
		{			
			object randomEncounterTypeID = RandomEncounterTypeID;
			a_Serializer.Serialize( typeof( ERandomEncounterTypeID ), ref randomEncounterTypeID ); 
			RandomEncounterTypeID = ( ERandomEncounterTypeID )( int )randomEncounterTypeID;
			// Both bounds are floats, read in min-then-max order. No check that min is at most max
			// happens here.
			object minimalMoveUnits = MinimalMoveUnitsBetweenEncounters;
			a_Serializer.Serialize( typeof( float ), ref minimalMoveUnits );
			MinimalMoveUnitsBetweenEncounters = ( float )minimalMoveUnits;
			object maximalMoveUnits = MaximalMoveUnitsBetweenEncounters;
			a_Serializer.Serialize( typeof( float ), ref maximalMoveUnits );
			MaximalMoveUnitsBetweenEncounters = ( float )maximalMoveUnits;
			
			// A zero count gives an empty Encounters array, not null.
			int numEncounters = 0;
			a_Serializer.Serialize( ref numEncounters );
			Encounters = new EncounterTypes[numEncounters];
			for( int i = 0; i < numEncounters; ++i )
			{
				EncounterTypes entry = new EncounterTypes();
				entry.Deserialize( a_Serializer );
				Encounters[i] = entry;								
			}
		}
		
		/// <summary>
		/// Weights are stored as read and not normalised. For example, weights 1 and 3 stay 1 and
		/// 3, not 0.25 and 0.75.
		/// </summary>
		public class EncounterTypes : StaticDataStructure 
		{
			public EEncounterID EncounterID { get; private set; }
			public float Weight { get; private set; }
			
			public override void Deserialize( StaticDataSerializer a_Serializer )
			{		
				object encounterID = EncounterID;
				a_Serializer.Serialize( typeof( EEncounterID ), ref encounterID );	
				EncounterID = ( EEncounterID )( int )encounterID;
				object weight = Weight;
				a_Serializer.Serialize( typeof( float ), ref weight );	
				Weight = ( float )weight;
			}	
		}
	}
}
