/*
 * Builds one mesh of two ribbons that rise from a shared polyline of points, in edit mode as well
 * as play mode. One ribbon extends each point along its horizontal direction and the other along
 * its vertical direction, and each ribbon's height along the strip is shaped by its
 * AnimationCurve. Update rebuilds the mesh every frame from the serialized lists, so the mesh
 * field must already hold a Mesh, as CreateMeshes or Reset provides. points, verticalNormals and
 * horizontalNormals are parallel lists indexed together, and the add and remove helpers change all
 * three at once.
 */
using UnityEngine;
using Lanretor;
using System.Linq;
using System.Collections.Generic;

[ExecuteInEditMode]
public class CornerMeshMaker : MonoBehaviour
{
    public List<Vector3> points;

    public List<EdgePoint> verticalNormals;
    [Range(0f, 1f)]
    public float verticalHeight = 1f;
    public bool flipVertical = false;
    public AnimationCurve verticalCurve;

    public List<EdgePoint> horizontalNormals;
    [Range(0f, 1f)]
    public float horizontalHeight = 1f;
    public bool flipHorizontal = true;
    public AnimationCurve horizontalCurve;

    public Mesh mesh;

    public MeshFilter meshFilter;

    public string filename;

    public bool showVertical = true;
    public bool showHorizontal = true;
    public bool showShadow = true;

    public bool shouldValidate = true;

    public void Update()
    {
        RecalculateMeshes();
    }

    public void Reset()
    {
        // Default strip: three points one unit apart along z, each with an upward vertical and a
        // +x horizontal direction, one entry per point so the lists stay parallel.
        points = new List<Vector3>()
        {
            new Vector3(0f, 0f, 1f),
            new Vector3(0f, 0f, 2f),
            new Vector3(0f, 0f, 3f),
        };

        verticalNormals = new List<EdgePoint>(points.Count);

        for(int index = 0; index < points.Count; index++)
        {
            verticalNormals.Add(new EdgePoint(new Vector3(0f, 1f, 0f), 1f));
        }

        horizontalNormals = new List<EdgePoint>(points.Count);

        for(int index = 0; index < points.Count; index++)
        {
            horizontalNormals.Add(new EdgePoint(new Vector3(1f, 0f, 0f), 1f));
        }

        CreateMeshes();
    }

    public void CreateMeshes()
    {
        // If several children are named "Mesh", the last one found is used; if none matches,
        // meshFilter keeps whatever it held before.
        var children = GetComponentsInChildren<MeshFilter>();
        foreach(var child in children)
        {
            if(child.gameObject.name == "Mesh")
            {
                meshFilter = child;
            }
        }

        // A fresh Mesh replaces the field on each call, and the horizontal and vertical settings
        // go into their own parameters so that one mesh carries both ribbons.
        mesh = NewMesh("Horizontal", points, horizontalNormals, horizontalHeight, horizontalCurve, flipHorizontal, 
            verticalNormals, verticalHeight, verticalCurve, flipVertical);

        if(meshFilter != null)
        {
            meshFilter.mesh = mesh;
        }
    }

    private Mesh NewMesh(
        string name,
        List<Vector3> points,
        List<EdgePoint> horizontalDirection,
        float horizontalHeight,
        AnimationCurve horizontalCurve,
        bool flipHorizontal,
        List<EdgePoint> verticalDirection,
        float verticalHeight,
        AnimationCurve verticalCurve,
        bool flipVertical)
    {
        var mesh = new Mesh();
        mesh.subMeshCount = 2;
        mesh.name = name;

        UpdateMesh(mesh, points, horizontalDirection, horizontalHeight, horizontalCurve, flipHorizontal, 
            verticalDirection, verticalHeight, verticalCurve, flipVertical);

        return mesh;
    }

    public void RecalculateMeshes()
    {
        UpdateMesh(mesh, points, horizontalNormals, horizontalHeight, horizontalCurve, flipHorizontal,
             verticalNormals, verticalHeight, verticalCurve, flipVertical);
    }

    private void UpdateMesh(
        Mesh mesh,
        List<Vector3> points,
        List<EdgePoint> horizontalDirection,
        float horizontalHeight,
        AnimationCurve horizontalCurve,
        bool flipHorizontal,
        List<EdgePoint> verticalDirection,
        float verticalHeight,
        AnimationCurve verticalCurve,
        bool flipVertical)
    {
        // Each ribbon is built into its own lists, and the vertical lists are then appended after
        // the horizontal ones. For n points each ribbon has 2n vertices and 6(n-1) triangle
        // indices.
        var verticesH = new List<Vector3>();
        var verticesV = new List<Vector3>();
        var uvsH = new List<Vector2>();
        var uvsV = new List<Vector2>();

        var trianglesH = new List<int>();
        var trianglesV = new List<int>();

        UpdateMesh(verticesH, trianglesH, uvsH, points, horizontalDirection, horizontalHeight, horizontalCurve, flipHorizontal);
        // uvBottom false maps the vertical ribbon's upper edge to v = 1 instead of v = 0.
        UpdateMesh(verticesV, trianglesV, uvsV, points, verticalDirection, verticalHeight, verticalCurve, flipVertical, false);

        // The vertical indices were counted from zero, so adding the horizontal vertex count makes
        // them point at their vertices after the append; with 3 points, vertical index 0 becomes
        // 6.
        var shift = verticesH.Count;

        for(int _i = 0; _i < trianglesV.Count; _i++)
        {
            trianglesV[_i] += shift;
        }

        verticesH.AddRange(verticesV);
        // Vertices are assigned before triangles so that the new indices refer to the new vertex
        // array.
        mesh.vertices = verticesH.ToArray();

        mesh.subMeshCount = 1;
 
        var triangles = new List<int>();
        triangles.AddRange(trianglesH);
        triangles.AddRange(trianglesV);

        mesh.subMeshCount = 2;
        mesh.triangles = triangles.ToArray();

        uvsH.AddRange(uvsV);
        mesh.uv = uvsH.ToArray();

        // Normals follow the triangle winding, so the flip flags decide which side each ribbon
        // faces.
        mesh.RecalculateNormals();
    }

    /// <summary>
    /// Fills one ribbon: a lower and an upper vertex and the joining triangles for each point, then
    /// two UVs per point in the same lower-then-upper order. direction needs at least points.Count
    /// entries.
    /// </summary>
    private void UpdateMesh(
        List<Vector3> vertices,
        List<int> triangles,
        List<Vector2> uvs,
        List<Vector3> points,
        List<EdgePoint> direction,
        float height,
        AnimationCurve curve,
        bool flipnormals,
        bool uvBottom = true)
    {
        for(int _i = 0; _i < points.Count; _i++)
        {
            // The curve is sampled at i / Count, so it never reaches 1; with 3 points the samples
            // are 0, 1/3 and 2/3.
            var heightRatio = curve.Evaluate((float) _i / points.Count);
        
            AddTerrainPoint(points[_i], points[_i] + (direction[_i].point) * height * heightRatio, vertices, triangles, flipnormals);
        }

        // maxLength is the length of the ribbon's top edge, the sum of distances between
        // consecutive upper vertices.
        var maxLength = 0f;

        for(int _i = 1; _i < points.Count; _i++ )
        {
            var heightRatioCurrent = curve.Evaluate((float) _i / points.Count);
            var heightRatioPrevious = curve.Evaluate((float) (_i - 1) / points.Count);
            maxLength += Vector3.Distance(points[_i] + (direction[_i].point) * height * heightRatioCurrent, points[_i - 1] + (direction[_i - 1].point) * height * heightRatioPrevious);
        }

        var startU = 0f;
        var startV = 0f;

        // The lower edge sits at v = 0.5 in both ribbons. The upper edge goes to v = 0 for the
        // horizontal ribbon and to v = 1 for the vertical one, so the two ribbons share the
        // texture's middle line and split its halves.
        var heightV = 0.5f;
        if(!uvBottom)
        {
            heightV = 0.5f;
            startV = 1f;
        }

        for(int _i = 0; _i < points.Count; _i++)
        {
            if(_i > 0)
            {
                var currentLength = Vector3.Distance(points[_i] + (direction[_i].point) * height, points[_i - 1] + (direction[_i - 1].point) * height);
                // U advances by each segment's length over maxLength, with the divisor at least 1,
                // so a top edge shorter than one unit does not stretch across the whole texture.
                // For example, maxLength 0.5 and a segment of 0.25 give an increment of 0.25, not
                // 0.5, and the clamp keeps U within 0 to 1.
                var currentIncrement = Mathf.Max(currentLength / Mathf.Max(maxLength, 1f), 0f);
                var currentU = Mathf.Clamp(startU + currentIncrement, 0f, 1f);
            
                uvs.Add(new Vector2(currentU, heightV));
                uvs.Add(new Vector2(currentU, startV));

                startU = currentU;
            }
            else
            {
                uvs.Add(new Vector2(0f, heightV));
                uvs.Add(new Vector2(0f, startV));

                startU = 0f;
            }
        }
    }

    /// <summary>
    /// Appends the lower and upper vertex for one point, and from the second point on adds the quad
    /// between the previous pair and this one. startIndex is the previous lower vertex, so the
    /// previous upper is +1, the current lower +2 and the current upper +3.
    /// </summary>
    private void AddTerrainPoint(Vector3 lowerPoint, Vector3 upperPoint, List<Vector3> vertices, List<int> triangles, bool flipNormals)
    {
        vertices.Add(lowerPoint);
        vertices.Add(upperPoint);

        if(vertices.Count >= 4)
        {
            var startIndex = vertices.Count - 4;

            // Both branches list the same two triangles with opposite winding, which turns the
            // faces the other way.
            if(flipNormals)
            {
                triangles.Add(startIndex);
                triangles.Add(startIndex + 2);
                triangles.Add(startIndex + 1);
                
                triangles.Add(startIndex + 2);
                triangles.Add(startIndex + 3);
                triangles.Add(startIndex + 1);

            }
            else
            {
                triangles.Add(startIndex);
                triangles.Add(startIndex + 1);
                triangles.Add(startIndex + 2);
                
                
                triangles.Add(startIndex + 1);
                triangles.Add(startIndex + 3);
                triangles.Add(startIndex + 2);
            }
        }
    }

    public void OnValidate()
    {
    }

    /// <summary>
    /// Rescales every direction to unit length; a zero vector stays zero.
    /// </summary>
    public void ValidateAllPoints()
    {
        for(int _i = 0; _i < verticalNormals.Count; _i++)
        {
            verticalNormals[_i].point = verticalNormals[_i].point.normalized;
        }

        for(int _i = 0; _i < horizontalNormals.Count; _i++)
        {
            horizontalNormals[_i].point = horizontalNormals[_i].point.normalized;
        }
    }

    public void RemoveLast()
    {
        RemovePoint(points.Count);
    }

    /// <summary>
    /// index is one-based, so 1 removes the first point and points.Count the last; 0 or anything
    /// above Count is ignored. The same slot is removed from all three lists to keep them parallel.
    /// </summary>
    public void RemovePoint(int index)
    {
        if(index > 0 && index - 1 < points.Count)
        {
            points.RemoveAt(index - 1);

            verticalNormals.RemoveAt(index - 1);

            horizontalNormals.RemoveAt(index - 1);
        }
    }


    public void AddAtEnd()
    {
        AddPoint(points.Count);
    }

    /// <summary>
    /// An index inside the list inserts a point at the origin there, and any other index appends.
    /// An appended point continues the last segment, so (0,0,1) and (0,0,2) are followed by
    /// (0,0,3); with one point the new one is at (1,0,0), and with none it is at the origin.
    /// </summary>
    public void AddPoint(int index)
    {
        if(points.Count > index)
        {
            points.Insert(index, new Vector3(0f, 0f, 0f));
            verticalNormals.Insert(index, new EdgePoint(new Vector3(0f, 1f, 0f), 1f));
            horizontalNormals.Insert(index, new EdgePoint(new Vector3(1f, 0f, 0f), 1f));
        }
        else
        {
            Vector3 position = Vector3.zero;

            if(points.Count > 1)
            {
                position = points[points.Count - 1] - points[points.Count - 2];
                position += points[points.Count - 1];
            }
            else if(points.Count == 1)
            {
                position = new Vector3(1f, 0f, 0f);
            }

            points.Add(position);
            verticalNormals.Add(new EdgePoint(new Vector3(0f, 1f, 0f), 1f));
            horizontalNormals.Add(new EdgePoint(new Vector3(1f, 0f, 0f), 1f));
        }
    }
}

/// <summary>
/// Per-point direction for a ribbon, serializable so it can be edited in the inspector as part of
/// the lists.
/// </summary>
[System.Serializable]
public class EdgePoint
{
    public Vector3 point;
    public float scale;

    public EdgePoint(Vector3 point, float scale = 1f)
    {
        this.point = point;
        this.scale = scale;
    }
}
