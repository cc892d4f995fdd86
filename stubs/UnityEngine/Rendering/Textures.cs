// Stand-in for UnityEngine's textures (Texture, Texture2D, Texture3D, RenderTexture) and ScreenCapture.
// Texture2D and Texture3D hold real pixels; Texture2D really encodes and decodes PNG (see PngCodec.cs).
// Nothing is drawn: a screen capture is a blank (opaque black) image of the screen's size.
using System;

namespace UnityEngine
{
    public enum TextureFormat
    {
        RGB24 = 3,
        RGBA32 = 4,
        ARGB32 = 5,
        RGBA4444 = 13,
    }

    public enum TextureWrapMode
    {
        Repeat,
        Clamp,
    }

    public class Texture : Object
    {
        public int width { get; protected set; }
        public int height { get; protected set; }
        public TextureWrapMode wrapMode { get; set; }
    }

    public class Texture2D : Texture
    {
        private Color[] pixels;
        private readonly bool mipChain;

        public Texture2D(int width, int height) : this(width, height, TextureFormat.RGBA32, true)
        {
        }

        public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain)
        {
            this.width = width;
            this.height = height;
            this.mipChain = mipChain;
            pixels = new Color[width * height];
        }

        /// <summary>1 without a mip chain, else one level per halving of the larger side.</summary>
        public int mipmapCount
        {
            get
            {
                if (!mipChain) return 1;
                int count = 1;
                for (int size = Math.Max(width, height); size > 1; size /= 2) count++;
                return count;
            }
        }

        /// <summary>Rows run from the bottom (y = 0) up, as in Unity.</summary>
        public Color[] GetPixels()
        {
            return (Color[])pixels.Clone();
        }

        public Color[] GetPixels(int x, int y, int blockWidth, int blockHeight)
        {
            if (x < 0 || y < 0 || x + blockWidth > width || y + blockHeight > height)
                throw new ArgumentException("Texture2D.GetPixels: the block is outside the texture");
            var block = new Color[blockWidth * blockHeight];
            for (int row = 0; row < blockHeight; row++)
                Array.Copy(pixels, (y + row) * width + x, block, row * blockWidth, blockWidth);
            return block;
        }

        public void SetPixels(Color[] colors, int miplevel)
        {
            if (colors == null || colors.Length != pixels.Length)
                throw new ArgumentException("Texture2D.SetPixels: the array size does not match the texture");
            Array.Copy(colors, pixels, pixels.Length);
        }

        public void Apply()
        {
        }

        public byte[] EncodeToPNG()
        {
            return PngCodec.Encode(pixels, width, height);
        }

        /// <summary>No JPEG encoder here: the image is written as PNG, which LoadImage reads back.</summary>
        public byte[] EncodeToJPG()
        {
            return EncodeToPNG();
        }

        /// <summary>Replaces size and pixels with the decoded PNG; false (texture unchanged) when it is not one.</summary>
        public bool LoadImage(byte[] data)
        {
            int w, h;
            Color[] decoded = PngCodec.Decode(data, out w, out h);
            if (decoded == null) return false;
            width = w;
            height = h;
            pixels = decoded;
            return true;
        }
    }

    public class Texture3D : Texture
    {
        private Color[] pixels;

        public Texture3D(int width, int height, int depth, TextureFormat textureFormat, bool mipChain)
        {
            this.width = width;
            this.height = height;
            pixels = new Color[width * height * depth];
        }

        /// <summary>Index x + y * width + z * width * height.</summary>
        public void SetPixels(Color[] colors)
        {
            if (colors == null || colors.Length != pixels.Length)
                throw new ArgumentException("Texture3D.SetPixels: the array size does not match the texture");
            Array.Copy(colors, pixels, pixels.Length);
        }

        public void Apply()
        {
        }
    }

    /// <summary>Plain: holds no pixels, as nothing renders into it.</summary>
    public class RenderTexture : Texture
    {
    }

    public static class ScreenCapture
    {
        /// <summary>A blank (opaque black) image of the screen's size times superSize.</summary>
        public static Texture2D CaptureScreenshotAsTexture(int superSize)
        {
            int scale = Math.Max(1, superSize);
            var texture = new Texture2D(Screen.width * scale, Screen.height * scale, TextureFormat.RGBA32, false);
            var blank = new Color[texture.width * texture.height];
            for (int i = 0; i < blank.Length; i++) blank[i] = new Color(0f, 0f, 0f, 1f);
            texture.SetPixels(blank, 0);
            return texture;
        }
    }
}
