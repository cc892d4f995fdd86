/*
 * Builds and holds a 3D color lookup texture for a post-process material, either an identity cube
 * or one converted from a 2D strip of slices. CustomLUT calls Convert when its assigned texture
 * differs from Texture, checks IsLoaded before Apply binds the cube to a shader property, and
 * calls OnDestroy on teardown. Each rebuild destroys the previous cube first.
 */
using UnityEngine;
using System;

[System.Serializable]
public class LUTMaterial
{
    private Texture3D converted3DLut = null;

    private Texture2D texture;

    public Texture2D Texture { get { return texture; } }

    public bool IsLoaded()
    {
        return converted3DLut != null;
    }

    public void Apply(string key, Material material)
    {
        material.SetTexture(key, converted3DLut);
    }

    public void SetIdentityLut()
    {
        if (!SystemInfo.supports3DTextures)
            return;

        if (converted3DLut != null) GameObject.DestroyImmediate(converted3DLut);

        int dim = 16;
        var newC = new Color[dim * dim * dim];
        // Each channel runs from 0 to 1 across the cube: with dim 16, index 15 maps to 1.0 and
        // index 8 to 8/15, about 0.53.
        float oneOverDim = 1.0f / (1.0f * dim - 1.0f);

        for (int i = 0; i < dim; i++)
        {
            for (int j = 0; j < dim; j++)
            {
                for (int k = 0; k < dim; k++)
                {
                    // Red varies along x (i), green along y (j) and blue along z (k), in the
                    // x-fastest order Texture3D.SetPixels reads.
                    newC[i + (j * dim) + (k * dim * dim)] = new Color((i * 1.0f) * oneOverDim, (j * 1.0f) * oneOverDim, (k * 1.0f) * oneOverDim, 1.0f);
                }
            }
        }

        converted3DLut = new Texture3D(dim, dim, dim, TextureFormat.ARGB32, false);
        converted3DLut.SetPixels(newC);
        converted3DLut.Apply();
        converted3DLut.wrapMode = TextureWrapMode.Clamp;
    }
	
    public bool ValidDimensions(Texture2D tex2d)
    {
        if (!tex2d) return false;
        // A 256x16 strip passes because the square root of 256 is 16.
        if (tex2d.height != Mathf.FloorToInt(Mathf.Sqrt(tex2d.width)))
        {
            return false;
        }
        return true;
    }
	
    // the lookup texture is actually a 3D texture (else it would be rather limited as the z axis usually is used for applying the lut in x or y)
    internal bool Convert(Texture2D lookupTexture)
    {
        if (!SystemInfo.supports3DTextures)
        {
            Debug.LogError("System does not support 3D textures");
            return false;
        }

        // A null input falls back to the identity cube and leaves Texture unchanged.
        if (lookupTexture == null)
        {
            SetIdentityLut();
            return true;
        }
        else
            texture = lookupTexture;

        if (converted3DLut != null) GameObject.DestroyImmediate(converted3DLut);
        if (lookupTexture.mipmapCount > 1)
        {
            Debug.LogError("Lookup texture must not have mipmaps");
            return false;
        }

        try
        {
            int pixels = lookupTexture.width * lookupTexture.height;
            pixels = lookupTexture.height;
            // validate the lut texture additionally: wide enough, mipmaps disabled, size = power of two
            if (!ValidDimensions(lookupTexture))
            {
                Debug.LogError("Lookup texture dimensions must be a power of two. The height must equal the square root of the width.");
                return false;
            }
			
            var c = lookupTexture.GetPixels();
            var newC = new Color[c.Length];
            // The cube edge N is the strip height, and the strip holds N slices of N by N side by
            // side, one for each blue level.
            for (int i = 0; i < pixels; i++)
            {
                for (int j = 0; j < pixels; j++)
                {
                    for (int k = 0; k < pixels; k++)
                    {
                        // GetPixels lists rows from the bottom, and j_ flips the row order. With N
                        // 16, i 3, j 0 and k 2, source index 2*16+3+15*256 = 3875 goes to cube
                        // index 3+2*256 = 515.
                        int j_ = pixels - j - 1;
                        newC[i + (j*pixels) + (k*pixels*pixels)] = c[(k*pixels) + i + (j_*pixels*pixels)];
                    }
                }
            }
            converted3DLut = new Texture3D(pixels, pixels, pixels, TextureFormat.ARGB32, false);
            converted3DLut.SetPixels(newC);
            converted3DLut.Apply();
            converted3DLut.wrapMode = TextureWrapMode.Clamp;
        }
        catch (Exception ex)
        {
            // GetPixels throws on a texture without read/write access, which lands here and
            // reports failure.
            Debug.LogError("Unable to convert texture to LUT texture, make sure it is read/write. Error: " + ex);
            return false;
        }

        return true;
    }

    public int LUTWidth()
    {
        // Needs a loaded cube.
        return converted3DLut.width;
    }

    public void OnDestroy()
    {
        if (converted3DLut != null) GameObject.DestroyImmediate(converted3DLut);
        converted3DLut = null;
    }
}
