/*
 * Groups every child MeshFilter, inactive ones included, by the name of its renderer's shared
 * material and merges each group into one world-space mesh. OptimizeMeshes fills combinedMeshes
 * and combinedMaterials in step, so entry i of one pairs with entry i of the other. The meshes are
 * only stored in these lists, not assigned to any object. It also runs in the editor, and each
 * call rebuilds all the lists from scratch.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

[ExecuteInEditMode]
public class DrawCallOptimizer : MonoBehaviour 
{
	public string prefix;
	public string suffix;
	public string foldername;

	//saving the meshes
	public Transform actualRoot;
	public List<Mesh> combinedMeshes;
	public List<Material> combinedMaterials;
	public MeshFilter[] allFilters;

	public Hashtable meshFilterLists;
	public void OptimizeMeshes()
	{
		meshFilterLists = new Hashtable();
		allFilters = GetComponentsInChildren<MeshFilter>(true);
		combinedMeshes = new List<Mesh>();
		combinedMaterials = new List<Material>();
		foreach(MeshFilter filter in allFilters)
		{
			// Each filter needs a MeshRenderer with a material; grouping goes by name, so distinct
			// materials sharing a name are merged together and the first filter's material stands
			// for the group.
			string materialName  = filter.GetComponent<MeshRenderer>().sharedMaterial.name;
			if(!meshFilterLists.ContainsKey(materialName))
			{
				meshFilterLists[materialName] = new List<MeshFilter>();
			}

			((List<MeshFilter>)meshFilterLists[materialName]).Add(filter);
			
		}

		foreach(List<MeshFilter> mFilters in meshFilterLists.Values)
		{
			Mesh mesh = MergeMeshes(mFilters);
			Debug.Log("NAME:" + mFilters.Count);
			combinedMaterials.Add(mFilters[0].GetComponent<MeshRenderer>().sharedMaterial);
			// For prefix "Lvl", material "Rock" and suffix "_A", the mesh is named
			// "Lvl_Rock_A_mesh".
			mesh.name = prefix + "_" + mFilters[0].GetComponent<MeshRenderer>().sharedMaterial.name + suffix + "_mesh";
			combinedMeshes.Add(mesh);
		}
		
	}
	
	/// <summary>
	/// The first pass sums the sizes so each array is allocated once, and the second pass copies
	/// each mesh in at running offsets.
	/// </summary>
	Mesh MergeMeshes(ICollection<MeshFilter> filters)
	{
		var mesh = new Mesh();
		
		var totalVertCount = 0;
		var totalTriCount  = 0;
		var totalUVCount = 0;
		foreach(var filter in filters)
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
		
		foreach(var meshFilter in filters)
		{
			Mesh m = meshFilter.sharedMesh;
			
			
			// TransformPoint bakes each filter's position, rotation and scale into its vertices,
			// so the result is in world space.
			Copy(ref vertices,	m.vertices, vertCurrentSize, m.vertexCount, 
			              v => meshFilter.transform.TransformPoint( v ));
			
			// Indices are shifted by the number of vertices already copied: after a 4-vertex mesh,
			// index 0 of the next mesh becomes 4.
			Copy(ref tris,		  m.triangles, triCurrentSize, m.triangles.Length,
			              k => k + vertCurrentSize);

			Copy(ref uvs, m.uv, uvCurrentSize, m.uv.Length,
			     k => k);
			
			vertCurrentSize += m.vertexCount;
			triCurrentSize  += m.triangles.Length;
			uvCurrentSize += m.vertexCount;
		}
		
		// This is set before the triangles are assigned, because 16-bit indices cannot address
		// vertices beyond 65535.
		if(totalVertCount > 65535)
		{
			mesh.indexFormat = UnityEngine.Rendering.IndexFormat.UInt32;
		}
		mesh.vertices = vertices;
		mesh.triangles = tris;
		mesh.uv = uvs;
		
		mesh.RecalculateNormals();
		
		return mesh;
	}
	
	/// <summary>
	/// Maps a T to a T; inside this class it takes the place of System.Action&lt;T&gt;.
	/// </summary>
	private delegate T Action<T>(T item);

	/// <summary>
	/// Writes size items from source into dest starting at destStart, passing each through action
	/// when one is given; a null array logs an error and leaves dest unchanged.
	/// </summary>
	static void Copy<T>( ref T[] dest, T[] source, int destStart, int size, Action<T> action = null)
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
