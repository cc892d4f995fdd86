/*
 * Scrolls the main texture offset of each material on the attached MeshRenderer at uvMapping UV
 * units per second, scaled by frame time.
 */
using UnityEngine;

// Moves UV coordinates.
[RequireComponent(typeof(MeshRenderer))]
public class AnimatedUVs : MonoBehaviour
{
    public Vector2 uvMapping;

    private MeshRenderer meshRenderer;

    void Start()
    {
        meshRenderer = GetComponent<MeshRenderer>();
    }

    public void Update()
    {
        foreach (Material mat in meshRenderer.materials)
        {
            Vector2 uv = mat.GetTextureOffset("_MainTex");

            mat.SetTextureOffset("_MainTex", uv + uvMapping * Time.deltaTime);
        }
    }
}
