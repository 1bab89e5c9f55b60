/*
 * Reads a faction: its ID, a label ID for its display name, a player-control flag, a color, and a
 * counted list of relations. Each relation pairs another faction ID with a relation enum.
 * Relations are read entry by entry through the same serializer, after the four scalar fields.
 */
using System;
using UnityEngine;
using DalreDex.BattleSystem.Faction;
using DalreDex.Core;
using DalreDex.Localization;

namespace DalreDex.StaticData
{
	[StaticDataPath("FactionData//")]
	public class FactionData : StaticDataStructure 
	{
	    public EFactionID FactionID { get; private set; }
	    public ELabelID DisplayName { get; private set; }
		public bool IsPlayerControlled { get; private set; }
		public Color FactionColor { get; private set; }
		public FactionRelationEntry[] Relations { get; private set; }

		public override void Deserialize( StaticDataSerializer a_Serializer )
		{			
			object factionID = FactionID;
			a_Serializer.Serialize( typeof( EFactionID ), ref factionID ); 
			FactionID = ( EFactionID )( int )factionID;
			object displayName = DisplayName;
			a_Serializer.Serialize( typeof( ELabelID ), ref displayName );
			DisplayName = ( ELabelID )( int )displayName;
			object isPlayerControlled = IsPlayerControlled;
			a_Serializer.Serialize( typeof( bool ), ref isPlayerControlled );
			IsPlayerControlled = ( bool )isPlayerControlled;
			// Color is a Unity struct, so the serializer must return a boxed Color exactly for the
			// unbox to succeed.
			object factionColor = FactionColor;
			a_Serializer.Serialize( typeof( Color ), ref factionColor );
			FactionColor = ( Color )factionColor;
			
			// A zero count gives an empty Relations array. No check for duplicate or
			// self-referencing faction entries is made here.
			int numRelations = 0;
			a_Serializer.Serialize( ref numRelations );
			Relations = new FactionRelationEntry[numRelations];
			for( int i = 0; i < numRelations; ++i )
			{
				FactionRelationEntry entry = new FactionRelationEntry();
				entry.Deserialize( a_Serializer );
				Relations[i] = entry;								
			}
		}
		
		/// <summary>
		/// The relation toward one other faction. The property named Type holds the relation enum.
		/// </summary>
		public class FactionRelationEntry : StaticDataStructure 
		{
		    public EFactionID Faction { get; private set; }
			public EFactionRelation Type { get; private set; }
			
			public override void Deserialize( StaticDataSerializer a_Serializer )
			{		
				object faction = Faction;
				a_Serializer.Serialize( typeof( EFactionID ), ref faction );	
				Faction = ( EFactionID )( int )faction;
				object relationType = Type;
				a_Serializer.Serialize( typeof( EFactionRelation ), ref relationType ); 	
				Type = ( EFactionRelation )( int )relationType;
			}	
		}
	}
}
