/*
 * Builds combined meshes from child objects through context-menu commands that also run in the
 * editor. MergeMergeFourAssets sorts children into four groups by their MeshMergerItem flags and
 * merges each group with its own offset. It then merges the four results into one mesh, names it
 * by key and shows it on this object's MeshFilter. MergeMergeKeyMesh instead groups child
 * MeshFilters by their MeshMergerKey string and returns one merged mesh per key.
 * CreateMeshColliders copies child MeshColliders as convex colliders under a new, separate root.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

using Lanretor.Procedural;

[ExecuteInEditMode]
[RequireComponent(typeof(MeshFilter))]
public class MeshMergerFour : MonoBehaviour
{
    /// <summary>
    /// Becomes the name of the mesh produced by MergeMergeFourAssets.
    /// </summary>
    public string key;
    public string foldername = "Assets/Models/Procedural/";

    public MeshFilter filter;

    /// <summary>
    /// Four lists of renderers, with indexes 0 to 3 matching the A, B, C and D flags; RebuildTables
    /// empties them before each command.
    /// </summary>
    private List<List<MeshRenderer>> tables;
    /// <summary>
    /// Holds the last result of MergeMergeFourAssets, the same mesh that is assigned to the
    /// filter's sharedMesh.
    /// </summary>
    public Mesh mergedMesh;

    private void RebuildTables()
    {
        tables = new List<List<MeshRenderer>>();
        tables.Add(new List<MeshRenderer>());
        tables.Add(new List<MeshRenderer>());
        tables.Add(new List<MeshRenderer>());
        tables.Add(new List<MeshRenderer>());
    }

    [ContextMenu("Merge MergeFour Mesh")]
    public void MergeMergeFourAssets()
    {
        filter = GetComponent<MeshFilter>();

        RebuildTables();

        MeshMergerItem[] items = GetComponentsInChildren<MeshMergerItem>();
        // An item with several flags set is added to every matching group, so its mesh appears
        // more than once in the result.
        foreach (MeshMergerItem item in items)
        {
            if (item.A) tables[0].Add(item.GetComponent<MeshRenderer>());
            if (item.B) tables[1].Add(item.GetComponent<MeshRenderer>());
            if (item.C) tables[2].Add(item.GetComponent<MeshRenderer>());
            if (item.D) tables[3].Add(item.GetComponent<MeshRenderer>());
        }

        List<MeshFilter> filtersA = MeshFilterListFromMeshRenderers(tables[0]);
        List<MeshFilter> filtersB = MeshFilterListFromMeshRenderers(tables[1]);
        List<MeshFilter> filtersC = MeshFilterListFromMeshRenderers(tables[2]);
        List<MeshFilter> filtersD = MeshFilterListFromMeshRenderers(tables[3]);

        // Each group gets a different offset with the same 0.5 size: A (0, 0.5), B (0.5, 0.5), C
        // (0, 0) and D (0.5, 0); the final merge then uses 1.0.
        Mesh meshA = MeshOperations.MergeFilters(filtersA, new Vector2(0.0f, 0.5f), 0.5f);
        Mesh meshB = MeshOperations.MergeFilters(filtersB, new Vector2(0.5f, 0.5f), 0.5f);
        Mesh meshC = MeshOperations.MergeFilters(filtersC, new Vector2(0.0f, 0.0f), 0.5f);
        Mesh meshD = MeshOperations.MergeFilters(filtersD, new Vector2(0.5f, 0.0f), 0.5f);

        List<Mesh> completeMeshes = new List<Mesh>();
        completeMeshes.Add(meshA);
        completeMeshes.Add(meshB);
        completeMeshes.Add(meshC);
        completeMeshes.Add(meshD);

        mergedMesh = MeshOperations.MergeMeshes(completeMeshes, 1.0f);

        mergedMesh.name = key;

        filter.sharedMesh = mergedMesh;
    }

    [ContextMenu("Merge MergeKey Mesh")]
    public Hashtable MergeMergeKeyMesh()
    {
        filter = GetComponent<MeshFilter>();

        RebuildTables();

        // GetComponentsInChildren also returns a MeshMergerKey on this object itself.
        MeshMergerKey[] items = GetComponentsInChildren<MeshMergerKey>();
        Hashtable filterTable = new Hashtable();
        foreach (MeshMergerKey item in items)
        {
            // The first item found with a key creates its list and later items with that key
            // append to it, so the order follows the hierarchy search.
            if (!filterTable.ContainsKey(item.key))
            {
                filterTable[item.key] = new List<MeshFilter>();
            }
            ((List<MeshFilter>)filterTable[item.key]).Add(item.GetComponent<MeshFilter>());
        }

        Hashtable completeMeshTable = new Hashtable();
        foreach (string keyvalue in filterTable.Keys)
        {
            // The results are not put on this object's filter; the caller receives them under the
            // same strings, so two children keyed "rock" yield one entry "rock" holding a single
            // mesh named "rock".
            Mesh mesh = MeshOperations.MergeFilters((List<MeshFilter>)filterTable[keyvalue], 1.0f);
            mesh.name = keyvalue;
            completeMeshTable[keyvalue] = mesh;
        }

        return completeMeshTable;
    }

    [ContextMenu("Create MeshColliders")]
    public void CreateMeshColliders()
    {
        filter = GetComponent<MeshFilter>();
        
        RebuildTables();

        MeshCollider[] colliders = GetComponentsInChildren<MeshCollider>();
        // The root is created at the scene's top level, not under this object, so the copies do
        // not follow this object when it moves.
        GameObject root = new GameObject();
        root.name = this.gameObject.name + "_root";

        foreach (MeshCollider collider in colliders)
        {
            GameObject newObject = new GameObject();
            newObject.transform.SetParent(root.transform);
            // World position, rotation and scale are copied; the new root is unscaled.
            newObject.transform.position = collider.transform.position;
            newObject.transform.rotation = collider.transform.rotation;
            newObject.transform.localScale = collider.transform.lossyScale;
            MeshCollider newCollider = newObject.AddComponent<MeshCollider>();
            newCollider.sharedMesh = collider.sharedMesh;
            // Every copy is made convex, whatever the setting on the source collider.
            newObject.GetComponent<MeshCollider>().convex = true;
        }
    }

    /// <summary>
    /// Returns one filter per renderer, in the same order, each taken from the renderer's own
    /// GameObject.
    /// </summary>
    private List<MeshFilter> MeshFilterListFromMeshRenderers(List<MeshRenderer> renderers)
    {
        List<MeshFilter> filters = new List<MeshFilter>();
        foreach (MeshRenderer renderer in renderers)
        {
            filters.Add(renderer.GetComponent<MeshFilter>());
        }
        return filters;
    }
}
