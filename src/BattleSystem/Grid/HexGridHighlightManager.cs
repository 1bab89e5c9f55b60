using System;
using System.Collections.Generic;
using DalreDex.Core;
using UnityEngine;

namespace DalreDex.BattleSystem.Grid {
	/// <summary>
	/// This class handle visual representation of all highlighted tiles on the grid.
	/// </summary>
	public class HexGridHighlightManager {
		/// <summary>
		/// Grows without bound; only its PingPong phase matters, so every highlight type pulses in
		/// step.
		/// </summary>
		private float m_HighlightTimer;
		private float m_HighlightDuration = 0.75f;
		/// <summary>
		/// Indexed by the int value of ETileHighlightType, so it holds one entry per type below
		/// Highlight_Count.
		/// </summary>
		private float[] m_HighlightStrength = new float[ (int)ETileHighlightType.Highlight_Count ];
		private List<MaterialEntry> m_HighlightMaterials = new List<MaterialEntry>();

		class MaterialEntry {
			public EBattleTileType			m_TileType;
			public ETileHighlightType		m_HighlightType;
			public Material					m_Material;
		}
		
		public HexGridHighlightManager() {
		}
		
		public void UpdateHighlights( float a_DeltaTime ) {
			m_HighlightTimer += a_DeltaTime;
			
			// The bound is the length of m_HighlightStrength.
			for( int i = 0; i < m_HighlightStrength.Length; i++ ) {
				if( i == (int) ETileHighlightType.None ) {
					m_HighlightStrength[ i ] = 0;
				} else {
					// PingPong over 0.75 divided by 0.75 gives a value in 0..1; at timer 1.0 it is
					// 0.5 / 0.75, about 0.67, falling back to 0 at 1.5.
					m_HighlightStrength[ i ] = Mathf.PingPong( m_HighlightTimer, m_HighlightDuration ) / m_HighlightDuration;
				}
			}
			
			// Shared materials are updated once per frame, so every tile using the same entry
			// pulses together.
			foreach( MaterialEntry entry in m_HighlightMaterials ) {
				entry.m_Material.SetFloat( "_EmissionAmount", m_HighlightStrength[ (int)entry.m_HighlightType ] );
			}
		}
		
		/// <summary>
		/// Returns a material with an HighlightType that is suitable for the HexTile.
		/// If there isn't one already instantiated we will create a new one.
		/// </summary>
		/// <param name="a_HighlightType">Type of highlight</param>
		/// <param name="a_Tile">Tile to apply highlight to</param>
		public Material GetHighlightMaterial( ETileHighlightType a_HighlightType, HexTile a_Tile ) {
			// One material is cached per pair of highlight type and tile type, so tiles of one
			// type share it.
			var entry = FindMaterialEntry( a_HighlightType, a_Tile.TileType );
			if( entry == null ) {
				entry = new MaterialEntry();
				entry.m_HighlightType = a_HighlightType;
				entry.m_TileType = a_Tile.TileType;
				// Copies the tile's current material, so the first tile of each type decides the
				// base look for the whole pair.
				entry.m_Material = new Material( a_Tile.Model.renderer.material );
				entry.m_Material.SetColor( "_EmissionColor", GetHighlightColorForType( a_HighlightType ) );
				m_HighlightMaterials.Add( entry );
			}
			
			return entry.m_Material;
		}
		
		/// <summary>
		/// Linear search; the list holds at most one entry per pair of tile type and highlight
		/// type.
		/// </summary>
		private MaterialEntry FindMaterialEntry( ETileHighlightType a_HighlightType, EBattleTileType a_TileType ) {
			return m_HighlightMaterials.Find( obj => obj.m_HighlightType == a_HighlightType && obj.m_TileType == a_TileType );
		}
		
		private Color GetHighlightColorForType( ETileHighlightType a_Type ) {
			var highlightColor = Color.black;
			switch( a_Type ) {
			case ETileHighlightType.None:
				highlightColor = Color.black;
				break;
			case ETileHighlightType.PathQueued:
				highlightColor = Color.blue;
				break;
			case ETileHighlightType.ValidMoveDestination:
				highlightColor = Color.green;
				break;
			case ETileHighlightType.AttackableTile:
				highlightColor = Color.red;
				break;
			case ETileHighlightType.SelectedUnit:
				highlightColor = Color.white;
				break;
			default:
				Assert.Fail( "Should not reach default case" );
				break;
			}
			
			return highlightColor;
		}
	}
}
