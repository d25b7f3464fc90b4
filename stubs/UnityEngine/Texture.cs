// Stand-in for Unity's textures, sprites, Resources, Canvas and Camera. Camera.Render is the renderer
// stand-in: it draws nothing, so a RenderTexture keeps its blank pixels. PNG reading and writing is
// handed to the NuGet package BigGustave; Unity's rows run bottom-up, PNG rows top-down.
using System;
using System.IO;
using System.Linq;
using BigGustave;

namespace UnityEngine
{
    public enum TextureFormat { Alpha8 = 1, RGB24 = 3, RGBA32 = 4, ARGB32 = 5 }
    public enum TextureWrapMode { Repeat, Clamp }

    public abstract class Texture : Object
    {
        public abstract int width { get; }
        public abstract int height { get; }
        public TextureWrapMode wrapMode { get; set; }
    }

    public class Texture2D : Texture
    {
        int w, h;
        Color[] pixels;
        public TextureFormat format { get; private set; }
        public override int width => w;
        public override int height => h;

        public Texture2D(int width, int height) : this(width, height, TextureFormat.RGBA32, true) { }
        /// <summary>
        /// mipChain is ignored: the stub keeps a single level, while Unity builds a mipmap chain
        /// when it is true.
        /// </summary>
        public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain)
        {
            format = textureFormat;
            Reinitialize(width, height);
        }
        public bool Reinitialize(int width, int height)
        {
            w = width; h = height;
            pixels = new Color[width * height];
            return true;
        }

        int Index(int x, int y)
        {
            if (wrapMode == TextureWrapMode.Clamp) { x = Mathf.Clamp(x, 0, w - 1); y = Mathf.Clamp(y, 0, h - 1); }
            else { x = ((x % w) + w) % w; y = ((y % h) + h) % h; }
            return y * w + x;
        }
        public Color GetPixel(int x, int y) => w == 0 || h == 0 ? Color.clear : pixels[Index(x, y)];
        public void SetPixel(int x, int y, Color c) { if (w > 0 && h > 0) pixels[Index(x, y)] = Store(c); }
        public Color[] GetPixels() => (Color[])pixels.Clone();
        public Color[] GetPixels(int x, int y, int blockWidth, int blockHeight)
        {
            if (x < 0 || y < 0 || x + blockWidth > w || y + blockHeight > h)
                throw new ArgumentException("Texture rectangle is out of bounds");
            var result = new Color[blockWidth * blockHeight];
            for (int j = 0; j < blockHeight; j++)
                Array.Copy(pixels, (y + j) * w + x, result, j * blockWidth, blockWidth);
            return result;
        }
        public void SetPixels(Color[] colors)
        {
            if (colors.Length != pixels.Length) throw new ArgumentException("Array size must be at least width*height");
            for (int i = 0; i < colors.Length; i++) pixels[i] = Store(colors[i]);
        }
        Color Store(Color c) => format == TextureFormat.Alpha8 ? new Color(1, 1, 1, c.a) : c;

        /// <summary>Alpha8: one byte a pixel; RGBA32: four; rows bottom-up.</summary>
        public void LoadRawTextureData(byte[] data)
        {
            // Any format but Alpha8 is read as four bytes a pixel in R, G, B, A order, unlike
            // Unity, which reads RGB24 as three bytes a pixel and ARGB32 with alpha first.
            int stride = format == TextureFormat.Alpha8 ? 1 : 4;
            if (data.Length < pixels.Length * stride) throw new ArgumentException("LoadRawTextureData: not enough data provided");
            for (int i = 0; i < pixels.Length; i++)
                pixels[i] = stride == 1 ? new Color(1, 1, 1, data[i] / 255f)
                    : new Color(data[4 * i] / 255f, data[4 * i + 1] / 255f, data[4 * i + 2] / 255f, data[4 * i + 3] / 255f);
        }
        /// <summary>
        /// Both overloads do nothing, as the pixels live only in the array; Unity's Apply uploads
        /// the pixels to the GPU.
        /// </summary>
        public void Apply() { }
        public void Apply(bool updateMipmaps) { }

        /// <summary>Copies from RenderTexture.active into this texture at (destX, destY).</summary>
        public void ReadPixels(Rect source, int destX, int destY)
        {
            var rt = RenderTexture.active;
            if (rt == null) throw new InvalidOperationException("ReadPixels needs an active RenderTexture");
            for (int j = 0; j < (int)source.height; j++)
                for (int i = 0; i < (int)source.width; i++)
                {
                    int sx = (int)source.x + i, sy = (int)source.y + j, dx = destX + i, dy = destY + j;
                    if (sx < rt.width && sy < rt.height && dx < w && dy < h) pixels[dy * w + dx] = rt.pixels[sy * rt.width + sx];
                }
        }

        public byte[] EncodeToPNG()
        {
            var builder = PngBuilder.Create(w, h, true);
            for (int y = 0; y < h; y++)
                for (int x = 0; x < w; x++)
                {
                    Color c = pixels[y * w + x];
                    builder.SetPixel(new Pixel(ToByte(c.r), ToByte(c.g), ToByte(c.b), ToByte(c.a), false), x, h - 1 - y);
                }
            using var stream = new MemoryStream();
            builder.Save(stream);
            return stream.ToArray();
        }
        static byte ToByte(float f) => (byte)Math.Round(Mathf.Clamp(f, 0, 1) * 255);

        internal bool DecodePNG(byte[] data)
        {
            Png png;
            try { png = Png.Open(data); }
            catch (Exception) { return false; }
            format = TextureFormat.RGBA32;
            Reinitialize(png.Width, png.Height);
            for (int y = 0; y < h; y++)
                for (int x = 0; x < w; x++)
                {
                    Pixel p = png.GetPixel(x, h - 1 - y);
                    pixels[y * w + x] = new Color(p.R / 255f, p.G / 255f, p.B / 255f, png.HasAlphaChannel ? p.A / 255f : 1);
                }
            return true;
        }
    }

    public static class ImageConversion
    {
        /// <summary>
        /// Only PNG data decodes here; Unity's LoadImage also accepts JPG.
        /// </summary>
        public static bool LoadImage(this Texture2D tex, byte[] data) => tex.DecodePNG(data);
    }

    public class RenderTexture : Texture
    {
        internal Color[] pixels;
        int w, h;
        public override int width => w;
        public override int height => h;
        public static RenderTexture active { get; set; }
        public RenderTexture(int width, int height, int depth)
        {
            w = width; h = height;
            pixels = new Color[width * height];
        }
    }

    public class Sprite : Object
    {
        public Texture2D texture { get; private set; }
        public Rect rect { get; private set; }
        public Vector2 pivot { get; private set; }
        /// <summary>
        /// The sprite takes the texture's name here, where Unity's Sprite.Create leaves it empty,
        /// and pivot is stored as given, whereas Unity's Sprite.pivot reports it in pixels.
        /// </summary>
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) =>
            new Sprite { texture = texture, rect = rect, pivot = pivot, name = texture.name };
    }

    public static class Resources
    {
        /// <summary>Loads &lt;Application.dataPath&gt;/Resources/&lt;path&gt;.png; the texture is named after the file.</summary>
        public static T Load<T>(string path) where T : Object
        {
            string file = Path.Combine(Application.dataPath, "Resources", path + ".png");
            // Only a Texture2D backed by an existing PNG loads; any other type gives null here,
            // while Unity's Resources.Load returns assets of any type from every Resources folder.
            if (typeof(T) != typeof(Texture2D) || !File.Exists(file)) return null;
            var tex = new Texture2D(1, 1);
            if (!tex.LoadImage(File.ReadAllBytes(file))) return null;
            tex.name = Path.GetFileNameWithoutExtension(file);
            return tex as T;
        }
    }

    public class Canvas : Behaviour { }

    public class Camera : Behaviour
    {
        public RenderTexture targetTexture { get; set; }
        /// <summary>The renderer stand-in draws nothing; the target keeps its pixels.</summary>
        public void Render() { }
    }
}
