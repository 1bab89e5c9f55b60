using System;
using DalreDex.Core;
using UnityEngine;

namespace DalreDex.BattleSystem.Grid {
	/// <summary>
	/// All information needed to create a tile on the battle field.
	/// </summary>
	[Serializable]
	public class TileDefinition {
		/// <summary>
		/// The grid position and tile type needed to place one tile.
		/// </summary>
		public AxialCoordinate		m_TilePosition;
		public EBattleTileType		m_TileType;
	}
}
