/*
 * Holds vertex, UV and triangle arrays and copies them into a Unity Mesh on Rebuild. The strip
 * subclass fixes the triangle indices for a ribbon of vertex pairs, and callers fill positions and
 * UVs by index before rebuilding.
 */
using UnityEngine;

[System.Serializable]
public class ProceduralMesh
{
    public Mesh mesh;
    public Vector3[] vertices;
    public Vector2[] uvs;
    public int[] triangles;

    public ProceduralMesh()
    {
            mesh = new Mesh();
    }

    public virtual void Rebuild()
    {
        // Vertices go in before triangles because Unity checks triangle indices against the
        // current vertex count.
        mesh.vertices = vertices;
        mesh.uv = uvs;
        mesh.triangles = triangles;
        mesh.RecalculateNormals();
        mesh.RecalculateBounds();
    }
}

[System.Serializable]
public class ProceduralStripMesh : ProceduralMesh
{


    /// <summary>
    /// Each division is a pair of vertices, and each gap between pairs becomes two triangles, so 4
    /// divisions give 8 vertices and 18 indices. Divisions below 1 make a negative array size,
    /// which throws.
    /// </summary>
    public ProceduralStripMesh(int divisions)
    {
            vertices = new Vector3[divisions * 2];
            uvs = new Vector2[divisions *2];
            triangles = new int[(divisions - 1) * 6];

            for (int i = 1; i < divisions; ++i)
            {
                // Equals 2(i-1): for i = 1 the quad uses vertices 0 to 3, giving triangles (0,2,1)
                // and (2,3,1).
                int currentStartVert = i * 2 + 2-4;
                Debug.Log("start " + currentStartVert +    " to " +  (currentStartVert + 3));
                triangles[(i - 1) * 6 + 0] = currentStartVert + 0;
                triangles[(i - 1) * 6 + 1] = currentStartVert + 2;
                triangles[(i - 1) * 6 + 2] = currentStartVert + 1;
                triangles[(i - 1) * 6 + 3] = currentStartVert + 2;
                triangles[(i - 1) * 6 + 4] = currentStartVert + 3;
                triangles[(i - 1) * 6 + 5] = currentStartVert + 1;
            }



    }

    public void SetUVs(int index, 
        Vector2 uv)
    {
        uvs[index] = uv;
    }
    public void SetVertices(int index, 
        Vector3 point)
    {
        vertices[index] = point;
    }
}
