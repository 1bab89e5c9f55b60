/*
 * Reads a status effect: its type and icon path, then three optional floats for amount, tick time
 * and duration. Each float is preceded by its own presence flag.
 */
using DalreDex.Core;
using DalreDex.Core.Serialization;
using DalreDex.Statistics;

namespace DalreDex.StaticData
{
	[StaticDataPath("StatusEffectData//")]
	public class StatusEffectData : StaticDataStructure 
	{
		public EStatusEffectType StatusEffectType { get; private set; }
		public string EffectIconPath { get; private set; }
		public float EffectAmount { get; private set; }
		public float TickTimeSeconds { get; private set; }
		public float DurationInSeconds { get; private set; }
		
		public override void Deserialize( StaticDataSerializer a_Serializer )
		{						
			object statusEffectType = StatusEffectType;
			a_Serializer.Serialize( typeof( EStatusEffectType ), ref statusEffectType );
			StatusEffectType = ( EStatusEffectType )( int )statusEffectType;
			object effectIconPath = EffectIconPath;
			a_Serializer.Serialize( typeof( string ), ref effectIconPath );
			EffectIconPath = ( string )effectIconPath;
			
			// If a flag is false, the value is not read and the property stays 0. A stored 0 and
			// an absent value therefore look the same to callers.
			bool hasEffectAmount = false;
			a_Serializer.Serialize( ref hasEffectAmount );
			if( hasEffectAmount )
			{
				object effectAmount = EffectAmount;
				a_Serializer.Serialize( typeof( float ), ref effectAmount );
				EffectAmount = ( float )effectAmount;
			}
			
			// Flags and values alternate: flag, optional value, next flag. After a false flag, the
			// next item read is the following flag.
			bool hasTickTime = false;
			a_Serializer.Serialize( ref hasTickTime );
			if( hasTickTime )
			{
				object tickTime = TickTimeSeconds;
				a_Serializer.Serialize( typeof( float ), ref tickTime );
				TickTimeSeconds = ( float )tickTime;
			}
			
			bool hasDurationInSeconds = false;
			a_Serializer.Serialize( ref hasDurationInSeconds );
			if( hasDurationInSeconds )
			{
				object durationInSeconds = DurationInSeconds;
				a_Serializer.Serialize( typeof( float ), ref durationInSeconds );
				DurationInSeconds = ( float )durationInSeconds;
			}
		}		
	}
}
