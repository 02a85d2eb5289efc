// Stand-in for Unity's Texture, Texture2D, TextureFormat and Sprite: pixels kept in a SkiaSharp bitmap for real decode/encode.
using SkiaSharp;

namespace UnityEngine
{
    public enum TextureFormat
    {
        RGB24 = 3,
        RGBA32 = 4,
        ARGB32 = 5,
    }

    public class Texture : Object
    {
        public virtual int width { get; }
        public virtual int height { get; }
    }

    public class Texture2D : Texture
    {
        SKBitmap bitmap;

        public TextureFormat format { get; private set; }

        public Texture2D(int width, int height) : this(width, height, TextureFormat.RGBA32, true) { }

        /// <summary>
        /// The mip chain flag is ignored, and pixels are always stored as RGBA; format is only kept
        /// as a label.
        /// </summary>
        public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain)
        {
            format = textureFormat;
            Resize(width, height);
        }

        public override int width { get { return bitmap == null ? 0 : bitmap.Width; } }
        public override int height { get { return bitmap == null ? 0 : bitmap.Height; } }

        void Resize(int w, int h)
        {
            bitmap = w > 0 && h > 0 ? new SKBitmap(new SKImageInfo(w, h, SKColorType.Rgba8888, SKAlphaType.Unpremul)) : null;
            if (bitmap != null) bitmap.Erase(SKColors.Transparent);
        }

        public bool LoadImage(byte[] data)
        {
            if (data == null || data.Length == 0) return false;
            using (SKCodec codec = SKCodec.Create(new SKMemoryStream(data)))
            {
                if (codec == null) return false;
                SKBitmap decoded = SKBitmap.Decode(codec, new SKImageInfo(codec.Info.Width, codec.Info.Height, SKColorType.Rgba8888, SKAlphaType.Unpremul));
                if (decoded == null) return false;
                bitmap = decoded;
                format = codec.EncodedFormat == SKEncodedImageFormat.Jpeg ? TextureFormat.RGB24 : TextureFormat.ARGB32;
            }
            return true;
        }

        // The screen has no pixels here: the read area is left as it is.
        public void ReadPixels(Rect source, int destX, int destY)
        {
        }

        /// <summary>
        /// Unity uploads pixel changes to the GPU here; pixels live only in the bitmap, so there is
        /// nothing to do.
        /// </summary>
        public void Apply()
        {
        }

        public byte[] EncodeToPNG()
        {
            return Encode(SKEncodedImageFormat.Png, 100);
        }

        public byte[] EncodeToJPG()
        {
            return EncodeToJPG(75);
        }

        public byte[] EncodeToJPG(int quality)
        {
            return Encode(SKEncodedImageFormat.Jpeg, Mathf.Clamp(quality, 1, 100));
        }

        byte[] Encode(SKEncodedImageFormat fmt, int quality)
        {
            if (bitmap == null) return null;
            SKAlphaType alpha = format == TextureFormat.RGB24 ? SKAlphaType.Opaque : SKAlphaType.Unpremul;
            using (SKPixmap pixels = new SKPixmap(bitmap.Info.WithAlphaType(alpha), bitmap.GetPixels(), bitmap.RowBytes))
            using (SKData d = pixels.Encode(fmt, quality))
                return d == null ? null : d.ToArray();
        }
    }

    public class Sprite : Object
    {
        public Texture2D texture { get; private set; }

        /// <summary>
        /// The rect and pivot are ignored: the sprite only keeps the whole texture and its name.
        /// </summary>
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot)
        {
            Sprite s = new Sprite();
            s.texture = texture;
            s.name = texture != null ? texture.name : "";
            return s;
        }
    }
}
