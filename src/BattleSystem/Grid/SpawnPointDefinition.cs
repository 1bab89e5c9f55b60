/*
 * Describes one named spawn point as a list of grid coordinates where units can be placed,
 * serializable so it can be stored with the battle field data. Its ID is derived from the name.
 */
using System;
using System.Collections.Generic;
using DalreDex.Core;
using UnityEngine;

namespace DalreDex.BattleSystem.Grid {
	/// <summary>
	/// All information needed to spawn a unit on the battle field.
	/// </summary>
	[Serializable]
	public class SpawnPointDefinition {
		[SerializeField]
		private string						m_Name;
		[SerializeField]
		private HashCode					m_SpawnPointID = HashCode.Invalid;
		[SerializeField]
		private List< AxialCoordinate >		m_SpawnCoordinateList = new List<AxialCoordinate>();

		/// <summary>
		/// Setting the name also rebuilds SpawnPointID from it, so the two stay paired; the ID
		/// field starts as HashCode.Invalid and only this setter changes it in this class.
		/// </summary>
		public string Name {
			get { return m_Name; }
			set {
				m_Name			= value;
				m_SpawnPointID	= new HashCode( value );
			}
		}

		public HashCode SpawnPointID {
			get { return m_SpawnPointID; }
		}

		public bool FindSpawnCoordinate( AxialCoordinate a_GridPosition ) {
			return m_SpawnCoordinateList.Contains( a_GridPosition );
		}

		/// <summary>
		/// Duplicates are not checked, so a coordinate can be stored twice; Remove drops only the
		/// first match.
		/// </summary>
		public void AddSpawnCoordinate( AxialCoordinate a_GridPosition ) {
			m_SpawnCoordinateList.Add( a_GridPosition );
		}

		public void RemoveSpawnCoordinate( AxialCoordinate a_GridPosition ) {
			m_SpawnCoordinateList.Remove( a_GridPosition );
		}

		/// <summary>
		/// Returns the stored list itself, not a copy.
		/// </summary>
		public IEnumerable< AxialCoordinate > GetSpawnCoordinates() {
			return m_SpawnCoordinateList;
		}
	}
}
