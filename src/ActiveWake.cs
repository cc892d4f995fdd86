/*
 * Drives a vertical ribbon mesh whose profile is a fixed curve shape multiplied by a periodically
 * refreshed wave pattern. Start samples wakeCurve into both height arrays and hands the strip mesh
 * to the MeshFilter. Update regenerates heights from two sine waves at most once per repeatRate
 * seconds, then rebuilds every vertex and UV on each frame. SetValue changes an overall scale that
 * is read on the next rebuild.
 */
using UnityEngine;

public class ActiveWake : MonoBehaviour
{
	float[] heights;
	float[] workingHeights;

	public ProceduralStripMesh stripMesh;

    public AnimationCurve wakeCurve;

    public int rows = 10;
    public float spacing = 0.1f;

    public float uvSpacing = 0.1f;

    float scale = 1;

    public float lastRepeat;
    public float repeatRate;

    public float randomHeight;
    public float randomScale;
    public float randomSpacing;

    public float randomHeight2;
    public float randomScale2;
    public float randomSpacing2;

    public float maxHeight;

    // Use this for initialization
    void Start()
    {
        stripMesh = new ProceduralStripMesh(rows);
        GetComponent<MeshFilter>().mesh = stripMesh.mesh;
        workingHeights = new float[rows];
        heights = new float[rows];

        // Spreads the samples evenly over the curve's 0..1 range: with rows = 10 the step is 1/9,
        // so row 9 samples at exactly 1.
        float interval = 1f / (rows - 1);
        for (int i = 0; i < rows; i++)
        {
            workingHeights[i] = heights[i] = wakeCurve.Evaluate(i * interval);
        }
    }

    public void SetValue(float value)
    {
        scale = value;
    }

    void UpdateMesh()
    {
        for (int i = 0; i < workingHeights.Length; i++)
        {
            stripMesh.SetVertices(i * 2, new Vector3(0, 0, spacing * i));
            // Odd vertices form the top edge; their height multiplies the fixed curve sample,
            // SetValue's scale, maxHeight and the current wave value.
            stripMesh.SetVertices(i * 2 + 1, new Vector3(0, workingHeights[i] * (scale) * maxHeight * heights[i], spacing * i));

            stripMesh.SetUVs(i * 2, new Vector2(0, 1 - uvSpacing * i));
            stripMesh.SetUVs(i * 2 + 1, new Vector2(1, 1 - uvSpacing * i));
        }

        stripMesh.Rebuild();
    }

    void Update()
    {
        // Heights are refreshed only after repeatRate seconds have passed since lastRepeat;
        // between refreshes the mesh reuses the last values.
        if (lastRepeat + repeatRate < Time.time)
        {
            lastRepeat = Time.time;
            
            for (int i = 0; i < heights.Length; i++)
            {
                // Each sine term is remapped from -1..1 to 0..1 before weighting, so with
                // non-negative weights newHeight stays between 0 and randomHeight + randomHeight2.
                float newHeight = randomHeight * (Mathf.Sin((i * randomSpacing + Time.time) * randomScale) * 0.5f + 0.5f) +  randomHeight2 * (Mathf.Sin((i * randomSpacing2 + Time.time) * randomScale2) * 0.5f + 0.5f);
                heights[i] = newHeight;
            }
        }

        UpdateMesh();
    }
}
