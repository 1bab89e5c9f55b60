/*
 * Keeps a grid of Free, Blocked and InUse nodes for moving interactable objects, and builds a
 * border mesh around the area that can be walked on. Blocked nodes come from the serialized
 * m_BlockedNodes list. InUse nodes come from the positions of this transform's children.
 * Registering, deregistering, moving an object or restoring a save state rebuilds the whole state.
 * RebuildMesh outlines nodes using the Blocked marks present when it is called. The two toggle
 * methods only edit the serialized lists and rebuild neither the state nor the mesh.
 */
using UnityEngine;
using System.Collections.Generic;
using DalreDex.Core;

namespace DalreDex.Dungeon.Interactable
{
[ RequireComponent( typeof( MeshFilter ) ) ]
[ RequireComponent( typeof( MeshRenderer ) ) ]
public class InteractionMoveGrid : Grid< InteractionMoveGrid.EGridState >
{
// Types
	public enum EGridState
	{
		/// <summary>
		/// A node counts as Free when it is neither Blocked nor InUse; CanMoveToGrid accepts only
		/// Free nodes.
		/// </summary>
		Free,
		Blocked,
		InUse
	}

// Member variables
	private	Mesh								m_Mesh;
	[ SerializeField ]
	private float								m_GridMeshHeightOffset = 0.001f;
	[ SerializeField ]
	private float								m_BorderWidth = 0.1f;
	[ SerializeField ]
	private float								m_UVStretch = 1.25f;
	[ SerializeField ]
	private	List< IVector2 >					m_MeshDataExcludedCoordinates = new List< IVector2 >();
	[ SerializeField ]
	private	List< IVector2 >					m_BlockedNodes = new List< IVector2 >();

	protected override void Initialize()
	{
		base.Initialize();
		RebuildMesh();
		RebuildGridState();
	}

	public override void OnSaveStateRestored()
	{
		base.OnSaveStateRestored();
		RebuildGridState();
	}

	/// <summary>
	/// The argument is not stored; the InUse marks are derived from child transforms, so a full
	/// rebuild is enough.
	/// </summary>
	public void RegisterMovableObject( InteractionMove a_Interaction )
	{
		RebuildGridState();
	}

	public void DeregisterMovableObject( InteractionMove a_Interaction )
	{
		RebuildGridState();
	}

	/// <summary>
	/// Returns true only for a position inside the grid that is neither Blocked nor InUse;
	/// positions outside the grid return false before any state is read.
	/// </summary>
	public bool CanMoveToGrid( int a_GridX, int a_GridY )
	{
		if( !HasGridPosition( a_GridX, a_GridY ) )
		{
			return false;
		}
		
		if( HasGridState( a_GridX, a_GridY, EGridState.Blocked ) 
		||	HasGridState( a_GridX, a_GridY, EGridState.InUse ) )
		{
			return false;
		}
		return true;
	}
	
	public void NotifyObjectMoved()
	{
		RebuildGridState();
	}
	
	public override void RebuildGridState()
	{
		// The base rebuild runs first, then the Blocked and InUse marks are laid over its result.
		base.RebuildGridState();

		// Out-of-range entries are collected and removed after the loop, because removing from
		// m_BlockedNodes while enumerating it would throw.
		List< IVector2 > invalidBlockedNodes = new List< IVector2 >();
		foreach( IVector2 blockedNodeIndex in m_BlockedNodes )
		{
			if( HasGridPosition( blockedNodeIndex.x, blockedNodeIndex.y ) )
			{
				SetGridState( blockedNodeIndex.x, blockedNodeIndex.y, EGridState.Blocked );
			}
			else
			{
				invalidBlockedNodes.Add( blockedNodeIndex );
			}
		}
		
		foreach( IVector2 nodeIndex in invalidBlockedNodes )
		{
			m_BlockedNodes.Remove( nodeIndex );
		}
		
		// Fill in tiles the user has registered
		int gridX, gridY;
		// Each direct child marks the node under its world position as InUse; children placed on a
		// Blocked node overwrite that mark with InUse.
		foreach( Transform child in transform )
		{
			PositionToGrid( child.position, out gridX, out gridY );
			SetGridState( gridX, gridY, EGridState.InUse );
		}
	}

	/// <summary>
	/// Walks every node row by row and appends border quads for the nodes that are not excluded. It
	/// then replaces the contents of the single cached Mesh and assigns it to the MeshFilter.
	/// Vertices are in local space, relative to node (0,0).
	/// </summary>
	public void RebuildMesh()
	{
		List< Vector3 > vertexList = new List< Vector3 >();
		List< Vector2 > uvList = new List< Vector2 >();
		List< int > triangleList = new List< int >();
	
		for( int gridIndexY = 0; gridIndexY < GridSizeY; gridIndexY++ )
		{
			for( int gridIndexX = 0; gridIndexX < GridSizeX; gridIndexX++ )
			{
				if( !m_MeshDataExcludedCoordinates.Contains( new IVector2( gridIndexX, gridIndexY ) ) )
				{
					AddMeshDataForGrid( gridIndexX, 
										gridIndexY, 
									    ref vertexList, 
									    ref uvList, 
									    ref triangleList );
				}
			}
		}
	
		// The mesh is created once and reused; Clear empties it before the new arrays are set.
		if( m_Mesh == null )
		{
			m_Mesh = new Mesh();
		}
		
		m_Mesh.Clear();
		m_Mesh.vertices = vertexList.ToArray();
		m_Mesh.triangles = triangleList.ToArray();
		m_Mesh.uv = uvList.ToArray();
		m_Mesh.RecalculateNormals();
		m_Mesh.RecalculateBounds();
		
		GetComponent< MeshFilter >().mesh = m_Mesh;
	}
	
	/// <summary>
	/// Blocked nodes get nothing. Any other node gets one quad per side where the neighbour is off
	/// the grid or Blocked. Example: a lone free node in the corner (0,0) of a 3x3 grid with no
	/// blocks gets the -x and -z borders only.
	/// </summary>
	void AddMeshDataForGrid( int a_GridX,
							 int a_GridY,
	                         ref List< Vector3 > a_VertexList, 
	                         ref List< Vector2 > a_UVList, 
	                         ref List< int > a_TriangleList )
	{
		// Node (2,3) with GridNodeSize (1,1) gives offset (2, 0, 3); grid Y maps to world z.
		Vector3 positionOffset = new Vector3( a_GridX * GridNodeSize.x, 0, a_GridY * GridNodeSize.y );

		// We want to build a mesh from border pieces
		// Which is only valid, if we don't block the node, that we want to build meshdata for
		// and only if we either have no neighbor at all, or that neighbor is blocked
		if( !HasGridState( a_GridX, a_GridY, EGridState.Blocked ) )
		{
			if( !HasGridPosition( a_GridX + 1, a_GridY ) 
			||	HasGridState( a_GridX + 1, a_GridY, EGridState.Blocked ) )
			{
				AddBorderMeshDataForGrid( positionOffset, 0, ref a_VertexList, ref a_UVList, ref a_TriangleList );
			}

			if( !HasGridPosition( a_GridX - 1, a_GridY ) 
			||	HasGridState( a_GridX - 1, a_GridY, EGridState.Blocked ) )
			{
				// Rotating the +x quad by 180 degrees about y moves it to the -x side.
				AddBorderMeshDataForGrid( positionOffset, 180, ref a_VertexList, ref a_UVList, ref a_TriangleList );
			}

			if( !HasGridPosition( a_GridX, a_GridY - 1 ) 
			||	HasGridState( a_GridX, a_GridY - 1, EGridState.Blocked ) )
			{
				// A 90 degree rotation about y turns +x into -z, which faces the neighbour at Y -
				// 1.
				AddBorderMeshDataForGrid( positionOffset, 90, ref a_VertexList, ref a_UVList, ref a_TriangleList );
			}

			if( !HasGridPosition( a_GridX, a_GridY + 1 )
			||	HasGridState( a_GridX, a_GridY + 1, EGridState.Blocked ) )
			{
				// A 270 degree rotation turns +x into +z, which faces the neighbour at Y + 1.
				AddBorderMeshDataForGrid( positionOffset, 270, ref a_VertexList, ref a_UVList, ref a_TriangleList );
			}
		}
	}

	void AddBorderMeshDataForGrid( Vector3 a_PositionOffset,
							   	   float a_Rotation,
	                         	   ref List< Vector3 > a_VertexList, 
	                         	   ref List< Vector2 > a_UVList, 
	                         	   ref List< int > a_TriangleList )
	{

		// I always get confused with this(e.g. CW versus CCW progression of vertices)
		// 3--2
		// 0--1
		//
		// (0)(2)
		// 0,1,2
		//
		// (1)(3)
		// 2,1,3
		int initialVertexCount = a_VertexList.Count;
		// Quad indices are offset by the vertex count before this call, so each quad's triangles
		// point at its own four vertices.
		float borderOffset = m_BorderWidth * GridNodeSize.x;
		Quaternion rotationQuaternion = Quaternion.Euler( 0, a_Rotation, 0 );

		// The quad is built on the +x side of the node: it runs from x = size.x/2 out to x =
		// size.x/2 + borderOffset and covers the full node depth. With 1-unit nodes and width 0.1
		// it spans x 0.5 to 0.6 and z -0.5 to 0.5.
		Vector3 vertex0 = new Vector3( GridNodeSize.x * 0.5f + borderOffset, m_GridMeshHeightOffset, GridNodeSize.y * 0.5f );
		Vector3 vertex1 = new Vector3( GridNodeSize.x * 0.5f + borderOffset, m_GridMeshHeightOffset, -GridNodeSize.y * 0.5f );
		Vector3 vertex2 = new Vector3( GridNodeSize.x * 0.5f, m_GridMeshHeightOffset, GridNodeSize.y * 0.5f );
		Vector3 vertex3 = new Vector3( GridNodeSize.x * 0.5f, m_GridMeshHeightOffset, -GridNodeSize.y * 0.5f );
			
		a_VertexList.Add( rotationQuaternion * vertex0 + a_PositionOffset );
		a_VertexList.Add( rotationQuaternion * vertex1 + a_PositionOffset );
		a_VertexList.Add( rotationQuaternion * vertex2 + a_PositionOffset );
		a_VertexList.Add( rotationQuaternion * vertex3 + a_PositionOffset );
			
		// U runs from the inner edge (0) to the outer edge (m_UVStretch); V runs along the edge.
		a_UVList.Add( new Vector2( 1.0f * m_UVStretch, 1.0f * m_UVStretch ) );
		a_UVList.Add( new Vector2( 1.0f * m_UVStretch, 0.0f ) );
		a_UVList.Add( new Vector2( 0.0f, 1.0f * m_UVStretch ) );
		a_UVList.Add( new Vector2( 0.0f, 0.0f ) );
		
		// With 4 vertices already listed, this quad adds triangles 4,5,6 and 6,5,7.
		a_TriangleList.Add( 0 + initialVertexCount );
		a_TriangleList.Add( 1 + initialVertexCount );
		a_TriangleList.Add( 2 + initialVertexCount );
		a_TriangleList.Add( 2 + initialVertexCount );
		a_TriangleList.Add( 1 + initialVertexCount );
		a_TriangleList.Add( 3 + initialVertexCount );
	}

	/// <summary>
	/// If the node is already blocked, it is unblocked and ends up in neither list. Otherwise it is
	/// dropped from the excluded list and then blocked, so the two lists never share a coordinate.
	/// Matching goes through IVector2 equality.
	/// </summary>
	public void ToggleGridBlockedState( int a_X, int a_Y )
	{
		IVector2 position = new IVector2( a_X, a_Y );
		bool foundAndRemovedPosition = m_BlockedNodes.Remove( position );
		if( !foundAndRemovedPosition )
		{
			m_MeshDataExcludedCoordinates.Remove( position );
			m_BlockedNodes.Add( new IVector2( a_X, a_Y ) );
		}
	}

	/// <summary>
	/// This mirrors ToggleGridBlockedState. Excluding a node also unblocks it; toggling an excluded
	/// node simply re-includes it.
	/// </summary>
	public void ToggleGridMeshDataState( int a_X, int a_Y )
	{
		IVector2 position = new IVector2( a_X, a_Y );
		bool removedPosition = m_MeshDataExcludedCoordinates.Remove( position );
		if( !removedPosition )
		{
			m_BlockedNodes.Remove( position );
			m_MeshDataExcludedCoordinates.Add( new IVector2( a_X, a_Y ) );
		}
	}
}

}
