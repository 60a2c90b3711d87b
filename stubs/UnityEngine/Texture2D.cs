// Stands in for Unity's engine API: Texture and Texture2D (real pixels, PNG through BigGustave), TextureFormat, FilterMode.
using System;
using System.IO;
using BigGustave;

namespace UnityEngine
{
    public enum TextureFormat { RGB24 = 3, RGBA32 = 4, ARGB32 = 5 }
    public enum FilterMode { Point = 0 }

    public class Texture : Object
    {
        internal int w, h;
        public int width { get { return w; } }
        public int height { get { return h; } }
        public FilterMode filterMode { get; set; }
    }

    public sealed class Texture2D : Texture
    {
        Color[] px;
        TextureFormat format;

        public Texture2D(int width, int height) : this(width, height, TextureFormat.RGBA32, true) { }

        public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain)
        {
            format = textureFormat;
            Size(width, height);
        }

        void Size(int width, int height) { w = width; h = height; px = new Color[w * h]; }

        public void SetPixel(int x, int y, Color color)
        {
            if (x < 0 || y < 0 || x >= w || y >= h) return;
            px[y * w + x] = new Color(Quantize(color.r), Quantize(color.g), Quantize(color.b), format == TextureFormat.RGB24 ? 1 : Quantize(color.a));
        }

        static float Quantize(float v) { return ToByte(v) / 255f; }
        static byte ToByte(float v) { return (byte)Math.Round(Math.Max(0, Math.Min(1, v)) * 255); }

        /// <summary>
        /// Out-of-range coordinates are always clamped here; Unity clamps or repeats by the
        /// texture's wrap mode.
        /// </summary>
        public Color GetPixel(int x, int y) { return px[Math.Max(0, Math.Min(h - 1, y)) * w + Math.Max(0, Math.Min(w - 1, x))]; }
        public Color[] GetPixels() { return (Color[])px.Clone(); }
        /// <summary>
        /// Empty here, since nothing is sent to a GPU as in Unity.
        /// </summary>
        public void Apply(bool updateMipmaps = true) { }

        public void ReadPixels(Rect source, int destX, int destY)
        {
            // Fills with black instead of reading the screen as Unity does; the source's position
            // is not used.
            for (int y = 0; y < source.height; y++)
                for (int x = 0; x < source.width; x++) SetPixel(destX + x, destY + y, Color.black);
        }

        public bool LoadImage(byte[] data)
        {
            Png png;
            try { png = Png.Open(data); }
            catch (Exception) { return false; }
            Size(png.Width, png.Height);
            for (int y = 0; y < h; y++)
                for (int x = 0; x < w; x++)
                {
                    Pixel p = png.GetPixel(x, h - 1 - y);
                    px[y * w + x] = new Color(p.R / 255f, p.G / 255f, p.B / 255f, p.A / 255f);
                }
            return true;
        }

        public byte[] EncodeToPNG()
        {
            bool alpha = format != TextureFormat.RGB24;
            PngBuilder b = PngBuilder.Create(w, h, alpha);
            for (int y = 0; y < h; y++)
                for (int x = 0; x < w; x++)
                {
                    Color c = px[(h - 1 - y) * w + x];
                    b.SetPixel(new Pixel(ToByte(c.r), ToByte(c.g), ToByte(c.b), alpha ? ToByte(c.a) : (byte)255, false), x, y);
                }
            using (MemoryStream s = new MemoryStream()) { b.Save(s); return s.ToArray(); }
        }
    }
}
