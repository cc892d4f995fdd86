using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Draws a widening strip along the path the target has travelled, newest point first.
/// </summary>
[RequireComponent(typeof(MeshFilter))]
public class WakeMaker : MonoBehaviour
{
    public Transform target;

    /// <summary>
    /// Points kept along the path; at least 2.
    /// </summary>
    public int points = 10;
    public float spacing = 0.25f;
    public float width = 0.5f;

    private List<WakeData> _trail;
    private ProceduralStripMesh _stripMesh;

    void Start()
    {
        _trail = new List<WakeData>();
        _stripMesh = new ProceduralStripMesh(points);
        GetComponent<MeshFilter>().mesh = _stripMesh.mesh;
    }

    void LateUpdate()
    {
        if (target == null)
        {
            return;
        }

        // The first point rides with the target; a new one is left behind each time the target
        // has moved spacing away from the last point left.
        WakeData head = new WakeData(target.position, target.right);
        if (_trail.Count < 2 || Vector3.Distance(_trail[1].point, head.point) >= spacing)
        {
            _trail.Insert(0, head);
            if (_trail.Count > points)
            {
                _trail.RemoveAt(points);
            }
        }
        else
        {
            _trail[0] = head;
        }

        UpdateMesh();
    }

    void UpdateMesh()
    {
        float interval = 1f / (points - 1);
        for (int i = 0; i < points; i++)
        {
            // Rows past the recorded path collapse onto its oldest point.
            WakeData data = _trail[Mathf.Min(i, _trail.Count - 1)];
            float halfWidth = width * 0.5f * (i + 1) / points;

            _stripMesh.SetVertices(i * 2, transform.InverseTransformPoint(data.point - data.right * halfWidth));
            _stripMesh.SetVertices(i * 2 + 1, transform.InverseTransformPoint(data.point + data.right * halfWidth));
            _stripMesh.SetUVs(i * 2, new Vector2(0, 1 - i * interval));
            _stripMesh.SetUVs(i * 2 + 1, new Vector2(1, 1 - i * interval));
        }

        _stripMesh.Rebuild();
    }
}
