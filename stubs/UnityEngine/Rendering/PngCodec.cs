// Small PNG encoder/decoder for the Texture2D stand-in (own code on the BCL's ZLibStream).
// Writes 8-bit RGBA; reads 8-bit RGB and RGBA images that are not interlaced.
using System;
using System.IO;
using System.IO.Compression;
using System.Text;

namespace UnityEngine
{
    internal static class PngCodec
    {
        private static readonly byte[] Signature = { 137, 80, 78, 71, 13, 10, 26, 10 };

        /// <summary>Pixels run bottom row first (Unity's order); PNG rows run top first.</summary>
        public static byte[] Encode(Color[] pixels, int width, int height)
        {
            var packed = new MemoryStream();
            using (var z = new ZLibStream(packed, CompressionLevel.Optimal, true))
            {
                var row = new byte[width * 4 + 1];
                for (int y = height - 1; y >= 0; y--)
                {
                    for (int x = 0; x < width; x++)
                    {
                        Color c = pixels[y * width + x];
                        row[x * 4 + 1] = ToByte(c.r);
                        row[x * 4 + 2] = ToByte(c.g);
                        row[x * 4 + 3] = ToByte(c.b);
                        row[x * 4 + 4] = ToByte(c.a);
                    }
                    z.Write(row);
                }
            }
            var header = new byte[13];
            WriteBigEndian(header, 0, (uint)width);
            WriteBigEndian(header, 4, (uint)height);
            header[8] = 8;
            header[9] = 6;
            var png = new MemoryStream();
            png.Write(Signature);
            WriteChunk(png, "IHDR", header);
            WriteChunk(png, "IDAT", packed.ToArray());
            WriteChunk(png, "IEND", new byte[0]);
            return png.ToArray();
        }

        /// <summary>Null when the data is not a PNG that this reader understands.</summary>
        public static Color[] Decode(byte[] data, out int width, out int height)
        {
            width = height = 0;
            if (data == null || data.Length < 8 || !data.AsSpan(0, 8).SequenceEqual(Signature)) return null;
            int channels = 0;
            var packed = new MemoryStream();
            for (int pos = 8; pos + 12 <= data.Length;)
            {
                int length = (int)ReadBigEndian(data, pos);
                string type = Encoding.ASCII.GetString(data, pos + 4, 4);
                if (type == "IHDR")
                {
                    width = (int)ReadBigEndian(data, pos + 8);
                    height = (int)ReadBigEndian(data, pos + 12);
                    // Only 8-bit images without interlacing pass this check, and the next line
                    // keeps only colour type 6 (RGBA) or 2 (RGB), so anything else makes Decode
                    // return null. Unity's Texture2D.LoadImage also reads JPEG data.
                    bool plain = data[pos + 16] == 8 && data[pos + 20] == 0;
                    channels = !plain ? 0 : data[pos + 17] == 6 ? 4 : data[pos + 17] == 2 ? 3 : 0;
                }
                else if (type == "IDAT") packed.Write(data, pos + 8, length);
                pos += 12 + length;
            }
            if (channels == 0 || width <= 0 || height <= 0) return null;

            int stride = width * channels;
            var raw = new byte[(stride + 1) * height];
            packed.Position = 0;
            using (var z = new ZLibStream(packed, CompressionMode.Decompress)) z.ReadExactly(raw);

            var pixels = new Color[width * height];
            for (int y = 0; y < height; y++)
            {
                int start = y * (stride + 1) + 1, filter = raw[start - 1];
                for (int i = 0; i < stride; i++)
                {
                    int left = i >= channels ? raw[start + i - channels] : 0;
                    int up = y > 0 ? raw[start + i - stride - 1] : 0;
                    int upLeft = y > 0 && i >= channels ? raw[start + i - channels - stride - 1] : 0;
                    raw[start + i] += (byte)(filter switch { 1 => left, 2 => up, 3 => (left + up) / 2, 4 => Paeth(left, up, upLeft), _ => 0 });
                }
                for (int x = 0; x < width; x++)
                {
                    int i = start + x * channels;
                    byte a = channels == 4 ? raw[i + 3] : (byte)255;
                    pixels[(height - 1 - y) * width + x] = new Color(raw[i] / 255f, raw[i + 1] / 255f, raw[i + 2] / 255f, a / 255f);
                }
            }
            return pixels;
        }

        private static int Paeth(int a, int b, int c)
        {
            int p = a + b - c, pa = Math.Abs(p - a), pb = Math.Abs(p - b), pc = Math.Abs(p - c);
            return pa <= pb && pa <= pc ? a : pb <= pc ? b : c;
        }

        private static byte ToByte(float value)
        {
            return (byte)Math.Round(Math.Clamp(value, 0f, 1f) * 255f);
        }

        private static void WriteChunk(Stream png, string type, byte[] body)
        {
            var chunk = new byte[body.Length + 12];
            WriteBigEndian(chunk, 0, (uint)body.Length);
            Encoding.ASCII.GetBytes(type, 0, 4, chunk, 4);
            body.CopyTo(chunk, 8);
            uint crc = 0xFFFFFFFF;
            for (int i = 4; i < body.Length + 8; i++)
            {
                crc ^= chunk[i];
                for (int k = 0; k < 8; k++) crc = (crc & 1) != 0 ? 0xEDB88320 ^ (crc >> 1) : crc >> 1;
            }
            WriteBigEndian(chunk, body.Length + 8, ~crc);
            png.Write(chunk);
        }

        private static void WriteBigEndian(byte[] buffer, int offset, uint value)
        {
            buffer[offset] = (byte)(value >> 24);
            buffer[offset + 1] = (byte)(value >> 16);
            buffer[offset + 2] = (byte)(value >> 8);
            buffer[offset + 3] = (byte)value;
        }

        private static uint ReadBigEndian(byte[] buffer, int offset)
        {
            return (uint)(buffer[offset] << 24 | buffer[offset + 1] << 16 | buffer[offset + 2] << 8 | buffer[offset + 3]);
        }
    }
}
