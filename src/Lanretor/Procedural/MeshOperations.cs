/*
 * Combines several meshes into one by concatenating their vertices, triangles and UVs. The Mesh
 * overloads copy vertex positions unchanged, while the MeshFilter overloads bake each filter's
 * transform so the result is in world space. Both remap every UV as uv * scale + offset and clamp
 * it into 0..1, so merged parts can share one region of a texture; the overloads without an offset
 * pass zero. All merges share Copy and the same count-then-copy layout.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

namespace Lanretor.Procedural
{
public class MeshOperations 
{
		public static Mesh MergeMeshes(ICollection<Mesh> meshes, float scale = 1)
		{
			return MergeMeshes(meshes, new Vector2(0,0), scale);
		}
		
		public static Mesh MergeMeshes(ICollection<Mesh> meshes, Vector2 offset, float scale = 1)
		{
		    var mesh = new Mesh();
		    
		    // Counting first lets each array be allocated once at its final size.
		    var totalVertCount = 0;
		    var totalTriCount  = 0;
		    var totalUVCount = 0;

		    foreach(var m in meshes)
		    {
		        totalVertCount += m.vertexCount;
		        totalTriCount  += m.triangles.Length;
		        totalUVCount += m.vertexCount;
			}
			
		    var vertices = new Vector3 [totalVertCount];
		    var tris = new int [totalTriCount];
		    var uvs  = new Vector2[totalUVCount];
		    
		    var vertCurrentSize	 = 0;
		    var triCurrentSize   = 0;
		    var uvCurrentSize = 0;
		    
		    foreach(var m in meshes)
		    {
		        
		        
		        Copy(ref vertices,	m.vertices, vertCurrentSize, m.vertexCount, 
		            v => v);
		        
		        // Each mesh's triangle indices are shifted by the vertices already written: after
		        // a 4-vertex mesh, index 0 of the next mesh becomes 4.
		        Copy(ref tris,		m.triangles, triCurrentSize, m.triangles.Length,
		            k => k + vertCurrentSize);
		        
		        // UV slots are reserved per vertex; a mesh with no UVs copies nothing, and its
		        // slots stay at zero.
		        Copy(ref uvs, m.uv, uvCurrentSize, m.uv.Length,
		            k => 
					{ 
                       // With scale 0.5 and offset (0.5, 0), UV (1, 1) becomes (1, 0.5), placing
                       // the mesh in the lower-right quarter of the texture; values past 1 clamp
                       // to 1.
                       Vector2 scaledUv = k * scale + offset;
						return new Vector2(Mathf.Clamp01(scaledUv.x), Mathf.Clamp01(scaledUv.y)); 
					});
		        
		        vertCurrentSize += m.vertexCount;
		        triCurrentSize  += m.triangles.Length;
		        uvCurrentSize += m.vertexCount;
		    }
		    
		    mesh.vertices = vertices;
		    mesh.triangles = tris;
		    mesh.uv = uvs;
		    
			// No normals are copied, so they are rebuilt from the merged triangles.
			mesh.RecalculateNormals();
			
			return mesh;
		}
		
		public static Mesh MergeFilters(ICollection<MeshFilter> meshFilters, float scale = 1)
		{
			return MergeFilters(meshFilters, new Vector2(0,0), scale);
		}
		
		public static Mesh MergeFilters(ICollection<MeshFilter> meshFilters, Vector2 offset, float scale = 1)
		{
			var mesh = new Mesh();
			
			var totalVertCount = 0;
			var totalTriCount  = 0;
			var totalUVCount = 0;
			foreach(var filter in meshFilters)
			{
				Mesh m = filter.sharedMesh;
				totalVertCount += m.vertexCount;
				totalTriCount  += m.triangles.Length;
				totalUVCount += m.vertexCount;
			}
			
			var vertices = new Vector3 [totalVertCount];
			var tris = new int [totalTriCount];
			var uvs  = new Vector2[totalUVCount];
			
			var vertCurrentSize	 = 0;
			var triCurrentSize   = 0;
			var uvCurrentSize = 0;
			
			foreach(var meshFilter in meshFilters)
			{
				Mesh m = meshFilter.sharedMesh;
				
				
				// TransformPoint applies the position, rotation and scale of each filter's object.
				Copy(ref vertices,	m.vertices, vertCurrentSize, m.vertexCount, 
				              v => meshFilter.transform.TransformPoint( v ));
				
				Copy(ref tris,		  m.triangles, triCurrentSize, m.triangles.Length,
				              k => k + vertCurrentSize);
				
				Copy(ref uvs, m.uv, uvCurrentSize, m.uv.Length,
				     k => 
					{ 
						Vector2 scaledUv = (k * scale) + offset;
						return new Vector2(Mathf.Clamp01(scaledUv.x), Mathf.Clamp01(scaledUv.y)); 
					});
				
				vertCurrentSize += m.vertexCount;
				triCurrentSize  += m.triangles.Length;
				uvCurrentSize += m.vertexCount;
			}
			
			mesh.vertices = vertices;
			mesh.triangles = tris;
			mesh.uv = uvs;
			
			mesh.RecalculateNormals();
			
			return mesh;
		}
		
		/// <summary>
		/// Writes size items from source into dest starting at destStart, passing each through
		/// action when one is given; a null array logs an error and leaves dest unchanged.
		/// </summary>
		static void Copy<T>( ref T[] dest, T[] source, int destStart, int size, Func<T,T> action = null)
		{
			if(dest == null || source == null)
			{
				Debug.LogError("Null ref error");
				return;
			}
			
			int index = 0;
			if(action == null)
			{
				for(int i=destStart; i< destStart+size; i++ )
				{
					dest[i] = source[index++];
				}
			}
			else
			{
				for(int i=destStart; i< destStart+size; i++ )
				{
					dest[i] = action(source[index++]);
				}
			}
		}
		
		
	}
}
