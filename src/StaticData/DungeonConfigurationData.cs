/*
 * Reads the default party: a count followed by that many party member enum values.
 */
using DalreDex.Core;
using DalreDex.Core.Serialization;

namespace DalreDex.StaticData
{
	[StaticDataPath("DungeonConfigurationData//")]
	public class DungeonConfigurationData : StaticDataStructure 
	{
		public EPartyMemberID[] DefaultPartyMembers { get; private set; }
		
		public override void Deserialize( StaticDataSerializer a_Serializer )
		{			
			int numDefaultPartyMembers = 0;
			a_Serializer.Serialize( ref numDefaultPartyMembers );	
			DefaultPartyMembers = new EPartyMemberID[numDefaultPartyMembers];
			for( int i = 0; i < numDefaultPartyMembers; ++i )
			{
				// The new array holds the enum default at index i. The serializer replaces that
				// boxed value, which is then unboxed as int and converted back.
				object partyMember = DefaultPartyMembers[i];
				a_Serializer.Serialize( typeof( EPartyMemberID ), ref partyMember );
				DefaultPartyMembers[i] = ( EPartyMemberID )( int )partyMember;
			}
		}		
	}
}
