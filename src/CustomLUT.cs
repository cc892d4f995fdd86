using UnityEngine;

// This must be attached to a camera
[ExecuteInEditMode]
public class CustomLUT : MonoBehaviour
{
    // This is the main shader. This will be fed into a material in order to get the final result.
    [Tooltip("Shader to use for the lookup.")]
    public Shader Shader;

    [Tooltip("Texture to use for the lookup. Make sure it has read/write enabled and mipmaps disabled. The height must equal the square root of the width.")]
    public Texture2D LookupTexture1;

    [Tooltip("Texture 2 to use for the lookup. Make sure it has read/write enabled and mipmaps disabled. The height must equal the square root of the width.")]
    public Texture2D LookupTexture2;

    [Tooltip("Center of Circle")]
    public Vector2 centerPoint;

    [Tooltip("Lerp between original (0) and corrected color (1)")]
    [Range(0f, 1f)]
    public float Amount = 1.0f;

    [Tooltip("Tint color, applied to the final pixel")]
    public Color TintColor = Color.white;

    [Tooltip("Lerp between original (0) and corrected color (1)")]
    [Range(0f, 1f)]
    public float circleProgress = 1.0f;

    // This is the material that will be used to process the lookup
    private Material material;

    // These are the constants used to properly scale the LUT texture. Needed to adjust
    // for the middle of the pixel.
    private int lutSize;

    private float lutScale;
    private float lutOffset;

    // These are the first and second LUT textures.
    public LUTMaterial lutMaterial1;
    public LUTMaterial lutMaterial2;

    private float yScale = 1f;

    // This will generate a material based on the configured shader.
    private void CreateMaterial()
    {
        // Leaving material null makes OnRenderImage pass frames through unchanged. Update retries
        // every frame until a shader is set.
        if (Shader == null)
        {
            material = null;
            Debug.LogError("Must set a shader to use LUT");
            return;
        }

        material = new Material(Shader);
        // HideAndDontSave keeps the runtime material out of the hierarchy and scene saves.
        // ExecuteInEditMode means it is also created in the editor.
        material.hideFlags = HideFlags.HideAndDontSave;
    }

    private void OnEnable()
    {
        // Only logs. Unity calls OnRenderImage only on camera objects.
        if (gameObject.GetComponent<Camera>() == null)
        {
            Debug.LogError("This script must be attached to a Camera");
        }
        // Read once per enable, so a later rotation is not picked up. For example, 1080 wide by
        // 1920 tall gives about 1.778.
        yScale = (float)Screen.height / (float)Screen.width;
        // Set the LUT textures to a default "identity" LUT.
        lutMaterial1.SetIdentityLut();
        lutMaterial2.SetIdentityLut();
    }

    private void Start()
    {
    }

    private void Update()
    {
        // Make sure we have our material
        if (material == null)
            CreateMaterial();

        // Reference comparison against the texture last converted, so assigning a new texture in
        // the inspector triggers a reconversion.
        if(LookupTexture1 != lutMaterial1.Texture)
        {
            lutMaterial1.Convert(LookupTexture1);
            // Both LUTs share one scale and offset, so whichever was converted last sets the size.
            // The two textures should match in size.
            SetLUTSize(lutMaterial1.LUTWidth());
        }

        if(LookupTexture2 != lutMaterial2.Texture)
        {
            lutMaterial2.Convert(LookupTexture2);
            SetLUTSize(lutMaterial2.LUTWidth());
        }
    }

    private void SetLUTSize(int lutSize)
    {
        this.lutSize = lutSize;
        // For lutSize 16, scale is 15/16 = 0.9375 and offset is 1/32 = 0.03125. This maps 0..1
        // onto the centres of the first and last texels.
        this.lutScale = (this.lutSize - 1)/(1.0f * this.lutSize);
        this.lutOffset = 1.0f /(2.0f * this.lutSize);
    }

    private void OnDestroy()
    {
        // Textures created at runtime are not released with the component, so the generated 3D
        // LUTs are destroyed here.
        lutMaterial1.OnDestroy();
        lutMaterial2.OnDestroy();
    }

    // We will process the lookup in this method. If the config is bad, we will
    // fall back to a straight blit.
    private void OnRenderImage(RenderTexture source, RenderTexture destination)
    {
        // Frames are copied unchanged until both 3D LUTs exist, for example on devices without 3D
        // texture support.
        if (material == null || lutMaterial1 == null || lutMaterial2 == null || !lutMaterial1.IsLoaded() || !lutMaterial2.IsLoaded())
            Graphics.Blit(source, destination);

        else
        {
            // Setup the params we need for the lut calculation. Scale and offset are there
            // to ensure we align with the middle of each pixel.
            material.SetTexture("_MainTex", source);
            material.SetFloat("_Amount", Amount);
            material.SetColor("_TintColor", TintColor);
            material.SetVector("_Center", centerPoint);
            material.SetFloat("_CircleProgress", circleProgress);
            material.SetFloat("_YScale", yScale);
            material.SetFloat("_Scale", lutScale);
            material.SetFloat("_Offset", lutOffset);
            lutMaterial1.Apply("_ClutTex1", material);
            // Both LUTs must be bound before the blit below. It uses pass 1 in linear colour space
            // and pass 0 in gamma.
            lutMaterial2.Apply("_ClutTex2", material);

            // Blit using the LUT magic, copying the source to the destination.
            Graphics.Blit(source, destination, material, QualitySettings.activeColorSpace == ColorSpace.Linear ? 1 : 0);
        }
    }
}
