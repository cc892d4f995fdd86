/*
 * Builds a ribbon mesh from paired left and right point lists, with the same vertex and triangle
 * layout as LineMeshMaker, and rebuilds it every frame in both edit and play mode. Texture u is
 * centred on 0.5 and widens with the distance between paired points, while v runs along the strip
 * by cumulative left-edge length. CreateMeshes, called from Reset, must run before Update so that
 * mesh exists.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[ExecuteInEditMode]
public class WaterMeshMaker : MonoBehaviour {
    /// <summary>
    /// Indexed with leftPoints' indices, so rightPoints must be at least as long; the add and
    /// remove helpers change both lists together.
    /// </summary>
    public List<Vector3> leftPoints;
    public List<Vector3> rightPoints;
    public Mesh mesh;
    public MeshFilter meshFilter;
    public string filename;

    public bool flipHorizontal = true;
    public bool showHorizontal = true;
    public bool showShadow = true;

    public bool shouldValidate = true;

    public void Update() {
        RecalculateMeshes();
    }

    /// <summary>
    /// Unity calls Reset when the component is added or reset; it seeds a three-point strip one
    /// unit wide and builds the mesh.
    /// </summary>
    public void Reset() {
        leftPoints = new List<Vector3>() {
            new Vector3(0, 0f, 1),
            new Vector3(0, 0f, 2),
            new Vector3(0, 0f, 3),
        };
        rightPoints = new List<Vector3>() {
            new Vector3(1, 0f, 1),
            new Vector3(1, 0f, 2),
            new Vector3(1, 0f, 3),
        };
        CreateMeshes();
    }

    /// <summary>
    /// Uses the last MeshFilter found on this object or a child named "Mesh"; without a match,
    /// meshFilter keeps its current value.
    /// </summary>
    public void CreateMeshes() {
        var components = GetComponentsInChildren<MeshFilter>();
        foreach (var component in components) {
            if (component.gameObject.name == "Mesh") {
                meshFilter = component;
            }
        }

        mesh = NewMesh("Mesh", leftPoints, rightPoints, flipHorizontal);

        if (meshFilter != null) {
            meshFilter.mesh = mesh;
        }
    }

    private Mesh NewMesh(string name, List<Vector3> leftPoints, List<Vector3> rightPoints, bool flipHorizontal) {
        var mesh = new Mesh();
        mesh.subMeshCount = 2;
        mesh.name = name;

        UpdateMesh(mesh, leftPoints, rightPoints, flipHorizontal);   
        return mesh; 
    }

    public void RecalculateMeshes() {
        UpdateMesh(mesh, leftPoints, rightPoints, flipHorizontal);
    }

    private void UpdateMesh(Mesh mesh, List<Vector3> leftPoints, List<Vector3> rightPoints, bool flipHorizontal) {
        var vertices = new List<Vector3>();
        var uvs = new List<Vector2>();
        var triangles = new List<int>();

        UpdateMesh(vertices, triangles, uvs, leftPoints, rightPoints, true);

        // Vertices are set before triangles, since Unity rejects triangle indices beyond the
        // vertex count.
        mesh.vertices = vertices.ToArray();
        mesh.triangles = triangles.ToArray();
        mesh.uv = uvs.ToArray();
        mesh.RecalculateNormals();
    }

    /// <summary>
    /// Example: left segment lengths 2 and 3 give a totalLengthLeft of 5 and v values of 0, 0.4 and
    /// 1.0. A total below 1 is treated as 1, so a strip whose left edge is 0.5 long ends at v 0.5,
    /// and v is clamped to 0..1.
    /// </summary>
    private void UpdateMesh(List<Vector3> vertices, List<int> triangles, List<Vector2> uvs, List<Vector3> leftPoints, List<Vector3> rightPoints, bool flipnormals) {
        for (int i = 0; i < leftPoints.Count; i++) {
            AddTerrainPoint(leftPoints[i], rightPoints[i], vertices, triangles, flipnormals);
        }
        float totalLengthLeft = 0f;
        for (int i = 1; i < leftPoints.Count; i++) {
            totalLengthLeft += (Vector3.Distance(leftPoints[i], leftPoints[i-1]));
        }

        float yOffset = 0f;
        float maxWidth = 10f;
        for (int i = 0; i < leftPoints.Count; i++) {
            // A width of 4 gives a length of 0.4 and u from 0.3 to 0.7; any width of 10 or more
            // spans 0 to 1.
            float pointWidth = Vector3.Distance(leftPoints[i], rightPoints[i]);
            float length = Mathf.Min(1f, pointWidth/maxWidth);
            
            float xOffsetLeft = 0.5f - length*0.5f;
            float xOffsetRight = 0.5f + length*0.5f;

            if (i > 0) {
                float lengthLeft = (Vector3.Distance(leftPoints[i], leftPoints[i-1]));
                float percentage = Mathf.Max(lengthLeft / Mathf.Max(totalLengthLeft, 1), 0f);
                float newYOffset = Mathf.Clamp(yOffset + percentage, 0f, 1f);
                // The first UV of each pair goes to the left vertex, so left points take the
                // larger u and the texture is mirrored across the strip.
                uvs.Add(new Vector2(xOffsetRight, newYOffset));
                uvs.Add(new Vector2(xOffsetLeft, newYOffset));
                yOffset = newYOffset;
            } else {
                uvs.Add(new Vector2(xOffsetRight, 0f));
                uvs.Add(new Vector2(xOffsetLeft, 0f));
                yOffset = 0;
            }
        }
    }

    /// <summary>
    /// Adds a left and a right vertex and, from the second pair on, two triangles joining them to
    /// the previous pair; flipNormals reverses the winding and therefore the facing.
    /// </summary>
    private void AddTerrainPoint(Vector3 lowerPoint, Vector3 upperPoint, List<Vector3> vertices, List<int> triangles, bool flipNormals) {
        vertices.Add(lowerPoint);
		vertices.Add(upperPoint);

        if (vertices.Count >= 4) {
            // Add new triangles
            int currentIndex = vertices.Count - 4;
            if (flipNormals) {
                triangles.Add(currentIndex);
                triangles.Add(currentIndex + 2);
                triangles.Add(currentIndex + 1);

                triangles.Add(currentIndex+2);
                triangles.Add(currentIndex+3);
                triangles.Add(currentIndex+1);
            } else {
                triangles.Add(currentIndex);
                triangles.Add(currentIndex+1);
                triangles.Add(currentIndex + 2);

                triangles.Add(currentIndex+1);
                triangles.Add(currentIndex + 3);
                triangles.Add(currentIndex + 2);
            }
        }
    }

    public void OnValidate() {
    }

    /// <summary>
    /// Passing Count to the one-based RemovePoint deletes the last point; empty lists are left
    /// alone.
    /// </summary>
    public void RemoveLast() {
        RemovePoint(leftPoints.Count);
    }

    /// <summary>
    /// index n removes element n-1 from both lists, and 0 or any value past Count is ignored.
    /// </summary>
    public void RemovePoint(int index) {
        if (index > 0 && (index-1) < leftPoints.Count) {
            leftPoints.RemoveAt(index-1);
            rightPoints.RemoveAt(index-1);
        }
    }

    public void AddAtEnd() {
        AddPoint(leftPoints.Count);
    }

    /// <summary>
    /// Before the end, inserts the midpoint of points index-1 and index, using the origin as point
    /// index-1 when index is 0. At or past the end, appends the last point plus the last step, so
    /// (0,0,2),(0,0,3) gives (0,0,4). A single point appends (0,0,0) and (1,0,0), and an empty list
    /// appends the origin to both lists.
    /// </summary>
    public void AddPoint(int index) {
        if (leftPoints.Count > index) {
            Vector3 previousLeft = index > 0 ? leftPoints[index - 1] : Vector3.zero;
            Vector3 previousRight = index > 0 ? rightPoints[index - 1] : Vector3.zero;
            Vector3 nextLeft = index < leftPoints.Count ? leftPoints[index] : Vector3.zero;
            Vector3 nextRight = index < rightPoints.Count ? rightPoints[index] : Vector3.zero;
            leftPoints.Insert(index, Vector3.Lerp(previousLeft, nextLeft, 0.5f));
            rightPoints.Insert(index, Vector3.Lerp(previousRight, nextRight, 0.5f));
        } else {
            Vector3 newLeft = Vector3.zero;
            Vector3 newRight = Vector3.zero;
            if (leftPoints.Count > 1) {
                newLeft = leftPoints[leftPoints.Count-1] - leftPoints[leftPoints.Count-2];
                newLeft += leftPoints[leftPoints.Count-1];
                newRight = rightPoints[rightPoints.Count-1] - rightPoints[rightPoints.Count-2];
                newRight += rightPoints[rightPoints.Count-1];
            } else if (leftPoints.Count == 1) {
                newLeft = new Vector3(0f, 0f, 0f);
                newRight = new Vector3(1f, 0f, 0f);
            }
            leftPoints.Add(newLeft);
            rightPoints.Add(newRight);
        }
    }
}
