/*
 * Reads one battle tile definition from a StaticDataSerializer. It reads four scalar properties,
 * then a count, then that many nested ModelEntry records, each holding one prefab path string.
 * Properties are filled in the order of the Serialize calls, so that order has to match the order
 * of the stored values.
 */
using UnityEngine;
using DalreDex.BattleSystem.Grid;

namespace DalreDex.StaticData
{
	[StaticDataPath("BattleData/TileData//")]
	public class BattleTileData : StaticDataStructure 
	{
		public EBattleTileType TileType { get; private set; }
		public float PathingCost { get; private set; }
		public bool IsWalkable { get; private set; }
		public bool IsVisibleInGame { get; private set; }
		public ModelEntry[] ModelOptions { get; private set; }
		
		public override void Deserialize( StaticDataSerializer a_Serializer )
		{		
			// Each scalar uses the same pattern: the current value is boxed into an object, the
			// serializer replaces it through the ref, and the result is unboxed back. The enum is
			// unboxed as int and then converted, which the runtime accepts for a boxed int or for
			// a boxed enum whose underlying type is int.
			object tileType = TileType;
			a_Serializer.Serialize( typeof(EBattleTileType), ref tileType );
			TileType = (EBattleTileType)(int)tileType;
			object pathingCost = PathingCost;
			a_Serializer.Serialize( typeof(float), ref pathingCost );
			PathingCost = (float)pathingCost;
			object isWalkable = IsWalkable;
			a_Serializer.Serialize( typeof(bool), ref isWalkable );
			IsWalkable = (bool)isWalkable;
			object isVisibleInGame = IsVisibleInGame;
			a_Serializer.Serialize( typeof(bool), ref isVisibleInGame );
			IsVisibleInGame = (bool)isVisibleInGame;

			// The count comes before the entries. A count of zero gives an empty ModelOptions
			// array, not null.
			int modelOptionCount = 0;
			a_Serializer.Serialize( ref modelOptionCount );
			ModelOptions = new ModelEntry[modelOptionCount];
            for( int i = 0; i < modelOptionCount; ++i )
            {
				ModelEntry entry = new ModelEntry();
				entry.Deserialize( a_Serializer );
                ModelOptions[i] = entry;
            }
		}	
		
		public class ModelEntry : StaticDataStructure
		{
			public string PrefabPath { get; private set; }

			public override void Deserialize( StaticDataSerializer a_Serializer )
			{
				object prefabPath = PrefabPath;
				a_Serializer.Serialize( typeof(string), ref prefabPath );
				PrefabPath = (string)prefabPath;
			}
		}
	}
}
