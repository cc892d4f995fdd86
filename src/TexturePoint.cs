/*
 * Puts a material into one slot of a renderer. In play mode it changes the renderer's own material
 * instances, and in the editor it changes the shared materials. An index beyond the slot count is
 * ignored.
 */
using Characters;
using UnityEngine;

[ExecuteInEditMode]
public class TexturePoint : MonoBehaviour
{
	public TextureLocation texLocation;

	public Renderer meshRenderer;

	/// <summary>
	/// If no renderer is assigned, fills in this object's own renderer when values change in the
	/// editor.
	/// </summary>
	private void OnValidate()
	{
		if(!meshRenderer)
		{
			meshRenderer = GetComponent<Renderer>();
		}
	}

	public void SetTextureData(Material material, int index)
	{
		if(meshRenderer != null)
		{
			if(Application.isPlaying)
			{
				if (meshRenderer.materials.Length > index)
				{
					Material[] materials = meshRenderer.materials;
					materials[index] = material;
					meshRenderer.materials = materials;
				}
			}
			else
			{
				if(meshRenderer.sharedMaterials.Length > index)
				{ 
					Material[] sharedMaterials = meshRenderer.sharedMaterials;
					sharedMaterials[index] = material;
					meshRenderer.sharedMaterials = sharedMaterials;
				}
			}
		}
	}
}
