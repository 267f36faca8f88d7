// Stand-in for UnityEngine's Texture2D (Unity engine, not available here): pixels kept on the CPU, nothing uploaded.
using System;
using System.Runtime.CompilerServices;
using Unity.Mathematics;

namespace UnityEngine
{
    /// <summary>
    /// Pixels live only in a CPU array. Apply does nothing here, whereas Unity uploads the pixels
    /// to the GPU. The mipChain argument is ignored, so no mip levels exist.
    /// </summary>
    public class Texture2D : Texture
    {
        /// <summary>Pixels Graphics.Blit wrote into each render texture, for ReadPixels.</summary>
        internal static readonly ConditionalWeakTable<RenderTexture, Color[]> renderTexturePixels = new ConditionalWeakTable<RenderTexture, Color[]>();

        Color[] pixels;

        public Texture2D(int width, int height) : this(width, height, TextureFormat.RGBA32, true) { }
        public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain)
        {
            this.width = width; this.height = height;
            format = textureFormat;
            pixels = new Color[width * height];
        }

        public TextureFormat format { get; }
        public FilterMode filterMode { get; set; } = FilterMode.Bilinear;
        public TextureWrapMode wrapMode { get; set; } = TextureWrapMode.Repeat;

        public void SetPixel(int x, int y, Color color)
        {
            if (x >= 0 && y >= 0 && x < width && y < height) pixels[y * width + x] = color;
        }

        /// <summary>Outside the texture, coordinates clamp or repeat as wrapMode says.</summary>
        public Color GetPixel(int x, int y)
        {
            if (wrapMode == TextureWrapMode.Clamp) { x = Math.Clamp(x, 0, width - 1); y = Math.Clamp(y, 0, height - 1); }
            else { x = ((x % width) + width) % width; y = ((y % height) + height) % height; }
            return pixels[y * width + x];
        }

        public Color[] GetPixels() => (Color[])pixels.Clone();

        public Color[] GetPixels(int x, int y, int blockWidth, int blockHeight)
        {
            var block = new Color[blockWidth * blockHeight];
            for (var j = 0; j < blockHeight; j++)
            for (var i = 0; i < blockWidth; i++)
                block[j * blockWidth + i] = pixels[(y + j) * width + x + i];
            return block;
        }

        public void SetPixels(Color[] colors)
        {
            if (colors.Length != pixels.Length) throw new ArgumentException("SetPixels called with invalid number of pixels in the array");
            Array.Copy(colors, pixels, colors.Length);
        }

        /// <summary>Raw texel data; half and float data also fill the pixels' red channel.</summary>
        public void SetPixelData<T>(T[] data, int mipLevel, int sourceDataStartIndex = 0) where T : struct
        {
            // Unity copies the raw texel bytes. This stub stores only half or float elements, as
            // the red channel with alpha 1, and any other element type leaves the pixels
            // unchanged.
            for (var i = 0; i + sourceDataStartIndex < data.Length && i < pixels.Length; i++)
            {
                object v = data[i + sourceDataStartIndex];
                if (v is half h) pixels[i] = new Color(h, 0, 0, 1);
                else if (v is float f) pixels[i] = new Color(f, 0, 0, 1);
            }
        }

        /// <summary>Reads from RenderTexture.active what Graphics.Blit put there (black if nothing).</summary>
        public void ReadPixels(Rect source, int destX, int destY)
        {
            var rt = RenderTexture.active;
            if (rt == null || !renderTexturePixels.TryGetValue(rt, out var src)) return;
            for (var j = 0; j < (int)source.height; j++)
            for (var i = 0; i < (int)source.width; i++)
            {
                int sx = (int)source.x + i, sy = (int)source.y + j;
                if (sx < rt.width && sy < rt.height) SetPixel(destX + i, destY + j, src[sy * rt.width + sx]);
            }
        }

        public void Apply() { }
        public void Apply(bool updateMipmaps, bool makeNoLongerReadable = false) { }
    }
}
