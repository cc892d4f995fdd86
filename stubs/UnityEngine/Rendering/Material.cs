// Stand-in for UnityEngine's Material, Shader, Graphics and QualitySettings (plain: a material keeps
// its property values in dictionaries; nothing is drawn, so a blit does nothing).
using System.Collections.Generic;

namespace UnityEngine
{
    public enum ColorSpace
    {
        Uninitialized = -1,
        Gamma = 0,
        Linear = 1,
    }

    public class Shader : Object
    {
        private static readonly Dictionary<string, Shader> Found = new Dictionary<string, Shader>();

        /// <summary>Every shader name exists here; one Shader object per name.</summary>
        public static Shader Find(string name)
        {
            Shader shader;
            if (!Found.TryGetValue(name, out shader))
            {
                shader = new Shader { name = name };
                Found[name] = shader;
            }
            return shader;
        }
    }

    public class Material : Object
    {
        private readonly Dictionary<string, float> floats = new Dictionary<string, float>();
        private readonly Dictionary<string, Color> colors = new Dictionary<string, Color>();
        private readonly Dictionary<string, Vector4> vectors = new Dictionary<string, Vector4>();
        private readonly Dictionary<string, Texture> textures = new Dictionary<string, Texture>();
        private readonly Dictionary<string, Vector2> offsets = new Dictionary<string, Vector2>();
        private readonly Dictionary<string, Vector2> scales = new Dictionary<string, Vector2>();

        /// <summary>The renderer that made this material as its own instance (see Renderer.materials).</summary>
        internal Renderer instanceOwner;

        public Shader shader { get; set; }

        public Material(Shader shader)
        {
            this.shader = shader;
        }

        /// <summary>A copy of the source's shader and property values.</summary>
        public Material(Material source)
        {
            shader = source.shader;
            name = source.name;
            floats = new Dictionary<string, float>(source.floats);
            colors = new Dictionary<string, Color>(source.colors);
            vectors = new Dictionary<string, Vector4>(source.vectors);
            textures = new Dictionary<string, Texture>(source.textures);
            offsets = new Dictionary<string, Vector2>(source.offsets);
            scales = new Dictionary<string, Vector2>(source.scales);
        }

        public Color color
        {
            get { return GetColor("_Color"); }
            set { SetColor("_Color", value); }
        }

        public Vector2 mainTextureOffset
        {
            get { return GetTextureOffset("_MainTex"); }
            set { SetTextureOffset("_MainTex", value); }
        }

        public Vector2 mainTextureScale
        {
            get { Vector2 scale; return scales.TryGetValue("_MainTex", out scale) ? scale : new Vector2(1f, 1f); }
            set { scales["_MainTex"] = value; }
        }

        public void SetFloat(string name, float value) { floats[name] = value; }
        public float GetFloat(string name) { float value; return floats.TryGetValue(name, out value) ? value : 0f; }

        public void SetColor(string name, Color value) { colors[name] = value; }
        public Color GetColor(string name) { Color value; return colors.TryGetValue(name, out value) ? value : new Color(0f, 0f, 0f, 0f); }

        public void SetVector(string name, Vector4 value) { vectors[name] = value; }

        public void SetTexture(string name, Texture value) { textures[name] = value; }

        public void SetTextureOffset(string name, Vector2 value) { offsets[name] = value; }
        public Vector2 GetTextureOffset(string name) { Vector2 value; return offsets.TryGetValue(name, out value) ? value : new Vector2(0f, 0f); }
    }

    public static class Graphics
    {
        /// <summary>
        /// Both overloads do nothing here, unlike Unity, which copies the source texture into dest,
        /// through the material's given pass in the second overload.
        /// </summary>
        public static void Blit(Texture source, RenderTexture dest)
        {
        }

        public static void Blit(Texture source, RenderTexture dest, Material mat, int pass)
        {
        }
    }

    public static class QualitySettings
    {
        /// <summary>Gamma, the mobile default.</summary>
        public static ColorSpace activeColorSpace { get { return ColorSpace.Gamma; } }
    }
}
