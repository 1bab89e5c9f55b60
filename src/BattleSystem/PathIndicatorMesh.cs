/*
 * Builds and draws a flat strip mesh that shows a path across the hex grid. Each step between two
 * consecutive tiles becomes a quad reaching half a unit to each side of the line between their
 * world positions; the quads are gathered into lists and then written into one reusable Mesh.
 * RenderMesh must be called every frame to draw it, and it also advances a texture offset so the
 * material scrolls along the strip. ResetMesh empties the mesh so nothing is drawn until the next
 * rebuild.
 */
using System;
using System.Collections.Generic;
using DalreDex.Core;
using DalreDex.BattleSystem.Grid;
using DalreDex.BattleSystem.Pathing;
using UnityEngine;

namespace DalreDex.BattleSystem {
	/// <summary>
	/// USed by pathing components to represent a path.
	/// </summary>
	public class PathIndicatorMesh {
		private const string		PATH_INDICATOR_MATERIAL_PATH = "BattleSystem/Materials/PathIndicatorMaterial";
		private Material			m_Material;
		private Mesh				m_Mesh = new Mesh();
		private float				m_UVOffset;

		/// <summary>
		/// Loads the material from Resources and draws with an instantiated copy, so setting
		/// _UVOffset on it does not change the loaded asset.
		/// </summary>
		public PathIndicatorMesh() {
			var material = Resources.Load< Material >( PATH_INDICATOR_MATERIAL_PATH );
			Assert.Check( material != null, "Could not find path indicator material at " + PATH_INDICATOR_MATERIAL_PATH );
			m_Material = UnityEngine.Object.Instantiate( material ) as Material;
		}

		public void ResetMesh() {
			m_Mesh.Clear();
		}

		/// <summary>
		/// Rebuilds a mesh representing multiple paths.
		/// </summary>
		/// <param name="a_Path">A_ path.</param>
		/// <param name="a_Grid">A_ grid.</param>
		public void RebuildPathMesh( TilePathChain a_Path, HexGrid a_Grid ) {

			var vertices = new List<Vector3>();
			var triangles = new List<int>();
			var uvs = new List< Vector2 >();
			// Carries over between legs, so consecutive legs are joined by a quad; the first node
			// of the whole chain only sets the start point.
			AxialCoordinate lastGridCoordinate = null;
			foreach( var entry in a_Path.GetWaypoints() ) {
				foreach( TilePathNode node in entry.m_Path.GetNodes() ) {
					var gridCoordinate = node.GridCoordinates;
					if( lastGridCoordinate != null ) {
						AddMeshData( a_Grid.GetWorldPositionForGridPosition( lastGridCoordinate ), a_Grid.GetWorldPositionForGridPosition( gridCoordinate ), ref vertices, ref triangles, ref uvs );
					}
					lastGridCoordinate = gridCoordinate;
				}
			}

			ApplyMeshData( vertices, triangles, uvs );
		}
		
		/// <summary>
		/// Rebuilds a path representing the path between two axial coordinates.
		/// </summary>
		/// <param name="a_StartCoordinate">A_ start coordinate.</param>
		/// <param name="a_EndCoordinate">A_ end coordinate.</param>
		/// <param name="a_Grid">A_ grid.</param>
		public void RebuildPathMesh( AxialCoordinate a_StartCoordinate, AxialCoordinate a_EndCoordinate, HexGrid a_Grid ) {
			// Exactly one quad: four vertices, six triangle indices and four UVs.
			var vertices = new List<Vector3>( 4 );
			var triangles = new List<int>( 6 );
			var uvs = new List<Vector2>( 4 );

			AddMeshData( a_Grid.GetWorldPositionForGridPosition( a_StartCoordinate ), a_Grid.GetWorldPositionForGridPosition( a_EndCoordinate ), ref vertices, ref triangles, ref uvs );

			ApplyMeshData( vertices, triangles, uvs );
		}

		private void ApplyMeshData( List<Vector3> a_VertexList, List<int> a_TriangleList, List< Vector2 > a_UVList ) {
			m_Mesh.Clear();			
			m_Mesh.vertices = a_VertexList.ToArray();
			m_Mesh.uv = a_UVList.ToArray();
			m_Mesh.triangles = a_TriangleList.ToArray();
			m_Mesh.RecalculateNormals();
			m_Mesh.RecalculateBounds();
		}
		
		/// <summary>
		/// Appends one quad; indices are offset by startIndex so each quad points at its own four
		/// vertices after earlier ones. For a segment running along +Z, Cross(up, direction) is +X,
		/// so the vertices sit at start and end shifted by +0.5 and -0.5 on X.
		/// </summary>
		private void AddMeshData( Vector3 a_StartPosition, Vector3 a_EndPosition, ref List<Vector3> a_VertexList, ref List<int> a_TriangleList, ref List< Vector2 > a_UVList ) {
			int startIndex = a_VertexList.Count;

			float width = .5f; // Width of the path mesh.
			Vector3 direction = (a_EndPosition - a_StartPosition).normalized;
			Vector3 crossDirection = Vector3.Cross( Vector3.up, direction );

			Vector3 crossVector = crossDirection * width;

			a_VertexList.Add( a_StartPosition + crossVector );
			a_VertexList.Add( a_StartPosition - crossVector );
			a_VertexList.Add( a_EndPosition + crossVector );
			a_VertexList.Add( a_EndPosition - crossVector );

			a_TriangleList.Add( 0 + startIndex );
			a_TriangleList.Add( 1 + startIndex );
			a_TriangleList.Add( 2 + startIndex );

			a_TriangleList.Add( 3 + startIndex );
			a_TriangleList.Add( 2 + startIndex );
			a_TriangleList.Add( 1 + startIndex );

			// U spans the width and V runs from 0 at the start to 1 at the end, so scrolling V in
			// RenderMesh moves the texture along each segment.
			a_UVList.Add( new Vector2( 0, 0 ) );
			a_UVList.Add( new Vector2( 1, 0 ) );
			a_UVList.Add( new Vector2( 0, 1 ) );
			a_UVList.Add( new Vector2( 1, 1 ) );
		}
		
		/// <summary>
		/// The offset grows by one per second and is pulled back by one once above 1; e.g. 0.98 +
		/// 0.05 = 1.03 becomes 0.03. DrawMesh draws only for the current frame, so this has to run
		/// every frame.
		/// </summary>
		public void RenderMesh( float a_DeltaTime, Vector3 a_CenterPosition, Quaternion a_Rotation ) {
			m_UVOffset += a_DeltaTime;
			if( m_UVOffset > 1 ) {
				m_UVOffset--;
			}
			m_Material.SetVector( "_UVOffset", new Vector4( 0, m_UVOffset, 1f, 1f ) );
			
			Graphics.DrawMesh( m_Mesh, a_CenterPosition, a_Rotation, m_Material, 0 );
		}
	}
}
