/*
 * Each Replace call builds a fresh weighted randomizer from the material list and assigns one pick
 * as the renderer's shared material; ExecuteInEditMode lets it run in the editor too.
 */
using UnityEngine;
using System.Collections.Generic;
using Lanretor.Util;

[ExecuteInEditMode]
public class WeightedMaterialPlacer : MonoBehaviour {
    [System.Serializable]
    public class WeightedMaterial : WeightedItem<Material> {

    }
    public MeshRenderer meshRenderer;

    public List<WeightedMaterial> materials;

    public void Replace()
    {
        var randomizer = new WeightedRandomizer<Material>();
        foreach (var mat in materials)
        {
            randomizer.AddItem(mat);
        }
        meshRenderer.sharedMaterial = randomizer.GetOne();
    }
}
