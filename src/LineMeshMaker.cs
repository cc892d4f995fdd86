/*
 * Builds a ribbon mesh from two parallel point lists, pairing leftPoints[i] with rightPoints[i]
 * and joining each pair to the next with two triangles. Because of ExecuteInEditMode, Update
 * rebuilds the geometry into the existing Mesh every frame, in the editor as well as in play mode,
 * so edits made through AddPoint, RemovePoint or the inspector appear at once. CreateMeshes, which
 * Reset calls, must run first so that mesh is not null. Texture v runs along the strip and is
 * shared out among the LineMeshPair groups in pairs, each group getting a part of the 0..1 range
 * in proportion to its longer side.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[ExecuteInEditMode]
public class LineMeshMaker : MonoBehaviour {
    /// <summary>
    /// Must hold at least as many points as leftPoints, because every loop indexes rightPoints with
    /// the left list's indices; the add and remove helpers change both lists together.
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

    /// <summary>
    /// Groups a run of segments for texturing. range holds the first and last segment index
    /// inclusive, where a segment's index is the index of its end point, starting from 1. The two
    /// totals are that run's summed left and right lengths, and lengthScale is its share of the
    /// whole v range; all of these are rewritten on every rebuild.
    /// </summary>
    [Serializable]
    public class LineMeshPair {
        public float leftTotalDistance;
        public float rightTotalDistance;
        public Vector2 range;
        public float lengthScale;
    }
    
    /// <summary>
    /// Replaced with fresh lists on each rebuild; entry i holds the UV of point i on that edge,
    /// matching the mesh UVs.
    /// </summary>
    public List<Vector2> leftPairUV;
    public List<Vector2> rightPairUV;

    /// <summary>
    /// UVs of the left and right vertex at point uvIndex, refreshed on each rebuild; they keep
    /// their old values if uvIndex is outside the point range.
    /// </summary>
    public Vector2 leftUV;
    public Vector2 rightUV;

    public int uvIndex = 0;

    public void Update() {
        RecalculateMeshes();
    }

    /// <summary>
    /// Unity calls Reset when the component is added or reset from the inspector; it seeds a
    /// three-point strip, one unit wide, running along z and builds a new Mesh for it.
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
    /// GetComponentsInChildren also searches this GameObject. The last MeshFilter found on an
    /// object named "Mesh" wins, and if none matches, meshFilter keeps its current value.
    /// </summary>
    public void CreateMeshes() {
        var components = GetComponentsInChildren<MeshFilter>();
        foreach (var component in components) {
            if (component.gameObject.name == "Mesh") {
                meshFilter = component;
            }
        }

        // Each call creates a new Mesh instance, and the later per-frame updates write into this
        // one.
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

    /// <summary>
    /// Collects the vertex, triangle and UV lists from the points, then assigns them to the mesh.
    /// </summary>
    private void UpdateMesh(Mesh mesh, List<Vector3> leftPoints, List<Vector3> rightPoints, bool flipHorizontal) {
        var vertices = new List<Vector3>();
        var uvs = new List<Vector2>();
        var triangles = new List<int>();

        UpdateMesh(vertices, triangles, uvs, leftPoints, rightPoints, true);

        // Vertices are assigned before triangles because Unity checks triangle indices against the
        // current vertex count; normals are recomputed last, from the finished geometry.
        mesh.vertices = vertices.ToArray();
        mesh.triangles = triangles.ToArray();
        mesh.uv = uvs.ToArray();
        mesh.RecalculateNormals();
    }

    /// <summary>
    /// Returns the first pair in array order whose inclusive range contains index, so overlapping
    /// ranges resolve to the earlier pair; returns null when no range covers it.
    /// </summary>
    private LineMeshPair PairForIndex(int index) {
        foreach (var pair in pairs) {
            if (index >= pair.range.x && index <= pair.range.y) return pair;
        }
        return null;
    }

    /// <summary>
    /// The totals are accumulated with +=, so they must be zeroed before each rebuild; otherwise
    /// they would keep growing every frame.
    /// </summary>
    private void ClearPairs(LineMeshPair[] pairs) {
        foreach (var pair in pairs) {
            pair.leftTotalDistance = 0;
            pair.rightTotalDistance = 0;
        }
    }

    public LineMeshPair[] pairs;

    /// <summary>
    /// Worked example: left segment lengths 1, 1, 1, right lengths 1, 1, 2, and pairs A=(1,2) and
    /// B=(3,3). A sums to 2 and 2 and B to 1 and 2, so both longest values are 2, totalLength is 4
    /// and each lengthScale is 0.5. Left v then runs 0, 0.25, 0.5, 1.0 and right v runs 0, 0.25,
    /// 0.5, 1.0. Both edges therefore reach the same v at pair boundaries even when their lengths
    /// differ.
    /// </summary>
    private void UpdateMesh(List<Vector3> vertices, List<int> triangles, List<Vector2> uvs, List<Vector3> leftPoints, List<Vector3> rightPoints, bool flipnormals) {
        // Geometry comes first, with one left and one right vertex per index in that order, so
        // vertex 2i is left and vertex 2i+1 is right.
        for (int i = 0; i < leftPoints.Count; i++) {
            AddTerrainPoint(leftPoints[i], rightPoints[i], vertices, triangles, flipnormals);
        }
        ClearPairs(pairs);
        // Segment i runs from point i-1 to point i; a segment outside every range adds to no
        // total.
        for (int i = 1; i < leftPoints.Count; i++) {
            var pair = PairForIndex(i);
            if (pair != null) {
                pair.leftTotalDistance += (Vector3.Distance(leftPoints[i], leftPoints[i-1]));
                pair.rightTotalDistance += (Vector3.Distance(rightPoints[i], rightPoints[i-1]));
            }
        }

        float totalLength = 0f;
        foreach (var pair in pairs) {
            // Each pair is weighted by its longer side, so both edges share the same v extent.
            float longest = Mathf.Max(pair.leftTotalDistance, pair.rightTotalDistance);
            totalLength += longest;
        }

        foreach (var pair in pairs) {
            float longest = Mathf.Max(pair.leftTotalDistance, pair.rightTotalDistance);
            pair.lengthScale = (longest) / totalLength;
        }

        float yOffsetLeft = 0f;
        float yOffsetRight = 0f;
        leftPairUV = new List<Vector2>();
        rightPairUV = new List<Vector2>();
        // Two UVs are added per point, in the same left-then-right order as the vertices, which
        // keeps uvs aligned with the vertices.
        for (int i = 0; i < leftPoints.Count; i++) {
            float xLeft = 0f;
            float xRight = 1f;

            if (i > 0) {
                LineMeshPair pair = PairForIndex(i);
                float leftDistance = (Vector3.Distance(leftPoints[i], leftPoints[i-1]));
                float rightDistance = (Vector3.Distance(rightPoints[i], rightPoints[i-1]));
                float leftPercentage = 0f;
                float rightPercentage = 0f;
                // A segment covered by no pair gets 0, so v stays flat across it.
                if (pair != null) {
                    leftPercentage = leftDistance / pair.leftTotalDistance;
                    leftPercentage *= pair.lengthScale;
                    rightPercentage = rightDistance / pair.rightTotalDistance;
                    rightPercentage *= pair.lengthScale;
                }

                float newYOffsetLeft = yOffsetLeft + leftPercentage;
                float newYOffsetRight = yOffsetRight + rightPercentage;

                uvs.Add(new Vector2(xLeft, newYOffsetLeft));
                uvs.Add(new Vector2(xRight, newYOffsetRight));
                yOffsetLeft = newYOffsetLeft;
                yOffsetRight = newYOffsetRight;
                leftPairUV.Add(new Vector2(xLeft, newYOffsetLeft));
                rightPairUV.Add(new Vector2(xRight, newYOffsetRight));
            } else {
                uvs.Add(new Vector2(xLeft, 0f));
                uvs.Add(new Vector2(xRight, 0f));
                yOffsetLeft = 0;
                yOffsetRight = 0;
                leftPairUV.Add(new Vector2(xLeft, 0f));
                rightPairUV.Add(new Vector2(xRight, 0f));
            }

            // At this point uvs holds 2(i+1) entries, so indices i*2 and i*2+1 are this point's
            // left and right UVs.
            if (i == uvIndex) {
                if ((i*2 + 1) < uvs.Count) {
                    leftUV = uvs[i*2];
                    rightUV = uvs[i*2+1];
                }
            }
        }
    }

    /// <summary>
    /// Appends one left/right vertex pair and, once a previous pair exists, two triangles joining
    /// the two pairs. Example: on the second call the vertices are 0..3 (0 and 2 left, 1 and 3
    /// right) and currentIndex is 0, which gives (0,2,1),(2,3,1) with flipNormals and
    /// (0,1,2),(1,3,2) without. The two sets have opposite winding, so they face opposite ways.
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
    /// Passes Count to the one-based RemovePoint, which removes the last point; an empty list is
    /// left alone.
    /// </summary>
    public void RemoveLast() {
        RemovePoint(leftPoints.Count);
    }

    /// <summary>
    /// index is one-based: index n removes element n-1 from both lists, and 0 or any value above
    /// Count is ignored.
    /// </summary>
    public void RemovePoint(int index) {
        if (index > 0 && (index-1) < leftPoints.Count) {
            leftPoints.RemoveAt(index-1);
            rightPoints.RemoveAt(index-1);
        }
    }

    /// <summary>
    /// Passing Count makes AddPoint take its append branch, which extends the strip past the last
    /// point.
    /// </summary>
    public void AddAtEnd() {
        AddPoint(leftPoints.Count);
    }

    /// <summary>
    /// Inside the list, inserts the midpoint of points index-1 and index. At index 0 the origin is
    /// used as the previous point, so the new first point lies halfway between the origin and the
    /// old first point.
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
