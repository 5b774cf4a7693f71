/*
 * Builds Unity meshes of hexagons. Generate makes one hexagon as a six-triangle fan around a
 * centre vertex, and sets normals and tangents. AppendHex writes one hexagon into caller-owned
 * arrays at given offsets, as six corners and four triangles. AppendHexes repeats AppendHex per
 * hex with strides of 6 vertices and 12 indices. GenerateHexGrid sizes the arrays for that stride
 * and wraps them in a mesh that has positions, UVs and triangles only.
 */
using System;
using System.Collections.Generic;

using UnityEngine;

using Prosper;

public static class HexMeshGenerator
{
	public static Mesh Generate ( int radius )
	{
		int	vertexCount		= 7,	// Center plus six corners.
			triangleCount	= 6;

		Vector3[]	vertices	= new Vector3[ vertexCount ];
		Vector2[]	uvs			= new Vector2[ vertexCount ];
		Vector3[]	normals		= new Vector3[ vertexCount ];
		Vector4[]	tangents	= new Vector4[ vertexCount ];
		int[]		index		= new int[ triangleCount * 3 ];

		vertices[ 0 ]	= Vector3.zero;
		uvs[ 0 ]		= new Vector2 ( 0.5f, 0.5f );
		normals[ 0 ]	= Vector3.up;
		tangents[ 0 ]	= Vector3.right;

		HexIndex originHex	= HexIndex.Right;
		float sqrt3			= ( float ) Math.Sqrt ( 3d );
		Vector3 neighbor;

		// Each pass writes one corner and steps originHex with the >>= operator, starting from
		// HexIndex.Right.
		for ( int i = 1; i < vertexCount; i++, originHex >>= 1 )
		{
			neighbor 	= _XHexIndex.ToVector3 ( originHex * radius ) + _XHexIndex.ToVector3 ( originHex ) * 2f / 3f;
			vertices[ i ] = neighbor;
			uvs[ i ] = uvs[ 0 ] + new Vector2 ( neighbor.x / 2f, neighbor.z * sqrt3 / 3f );
			normals[ i ] = Vector3.up;
			tangents[ i ] = Vector3.right;
		}

		for ( int t = 0, f = 0; t < triangleCount; t++, f += 3 )
		{
			index[ f ]		= 0;
			index[ f + 1 ]	= t + 1;
			// Fans around vertex 0 and wraps the last triangle back to the first corner: t = 0
			// gives (0, 1, 2) and t = 5 gives (0, 6, 1).
			index[ f + 2 ]	= 1 + ( t + 1 ) % 6;
		}

		Mesh mesh = new Mesh ( );
		mesh.name		= "Grid Mesh " + radius.ToString ( );
		mesh.vertices	= vertices;
		mesh.uv			= uvs;
		mesh.normals	= normals;
		mesh.tangents	= tangents;
		mesh.triangles	= index;

		mesh.RecalculateBounds ( );

		return mesh;
	}


	public static void AppendHex ( Vector3 pos,	float apothem,
								   		Vector2 centerUV, float uvSize,
								   		Vector3[] meshVertices, Vector2[] meshUVs,
								   		int[] meshTriangles, int vertexIndex, int triangleIndex )
	{
		const float	tan30	= 0.57735026f;

		// The starting vector has length apothem / cos 30°, the corner distance: for apothem 0.5
		// that is about 0.577.
		Vector3		v		= new Vector3 ( apothem, 0f, apothem * tan30 );
		Vector2		u		= new Vector2 ( uvSize, uvSize * tan30 );

		// NGON
		for ( int i = 0; i < 6; i++ )
		{
			// Rotates the offset by 60° about the Y axis before each write, so the six corners are
			// evenly spaced. The UV offset gets the same rotation.
			v = new Vector3 ( 0.5f * v.x + v.z * .8660254f, 0f // 0.5f * sqrt(3) = 0.8660254f
							, 0.5f * v.z - v.x * .8660254f );
			
			u = new Vector2 ( 0.5f * u.x + u.y * .8660254f
						, 0.5f * u.y - u.x * .8660254f );

			meshVertices[ vertexIndex + i ] = pos + v;
			meshUVs[ vertexIndex + i ] = centerUV + u;
		}

		// Relative to vertexIndex, these indices form triangles (0,1,2), (2,3,4), (4,5,0) and the
		// middle triangle (0,2,4). Each hexagon therefore needs 6 vertex slots and 12 index slots,
		// with no centre vertex.
		meshTriangles[ triangleIndex ] = meshTriangles[ triangleIndex + 8 ] = meshTriangles[ triangleIndex + 9 ] = vertexIndex;
		meshTriangles[ triangleIndex + 1 ] = vertexIndex + 1;
		meshTriangles[ triangleIndex + 2 ] = meshTriangles[ triangleIndex + 3 ] = meshTriangles[ triangleIndex + 10 ] = vertexIndex + 2;
		meshTriangles[ triangleIndex + 4 ] = vertexIndex + 3;
		meshTriangles[ triangleIndex + 5 ] = meshTriangles[ triangleIndex + 6 ] = meshTriangles[ triangleIndex + 11 ] = vertexIndex + 4;
		meshTriangles[ triangleIndex + 7 ] = vertexIndex + 5;
	}


	public static void AppendHexes ( IEnumerable<HexIndex> hexes, Func<HexIndex, Vector2> getCenterUV, 
									float uvSize, Vector3[] meshVertices, Vector2[] meshUVs,
									int[] meshTriangles, int vertexIndex, int triangleIndex )
	{
		foreach ( var hex in hexes )
		{
			// Every hex uses a fixed apothem of 0.5, centred on its ToVector3 position.
			AppendHex ( _XHexIndex.ToVector3 ( hex ), 0.5f, getCenterUV ( hex ), uvSize,
						meshVertices, meshUVs, meshTriangles, vertexIndex, triangleIndex );

			vertexIndex += 6;
			triangleIndex += 12;
		}
	}


	public static Mesh GenerateHexGrid ( int radius, Func<HexIndex, Vector2> getUV, float uvSize )
	{
		// The arrays hold faceCount hexes at 6 vertices and 4 triangles each. GetArea must yield
		// no more hexes than GetSurfaceArea counts, or AppendHex writes past the array ends.
		int	faceCount		= HexIndex.GetSurfaceArea ( radius ),
			vertexCount		= faceCount * 6,
			triangleCount	= faceCount * 4;

		Vector3[] vertices	= new Vector3[ vertexCount ];
		Vector2[] uvs		= new Vector2[ vertexCount ];

		int[] index	= new int[ triangleCount * 3 ];

		HexIndex center = HexIndex.Zero;
		AppendHexes ( center.GetArea ( radius ), getUV, uvSize, vertices, uvs, index, 0, 0 );


		Mesh mesh		= new Mesh ( );
		mesh.name		= "Hex Grid Mesh " + radius.ToString ( );
		mesh.vertices	= vertices;
		mesh.uv			= uvs;
		mesh.triangles	= index;

		mesh.RecalculateBounds ( );

		return mesh;
	}
}
