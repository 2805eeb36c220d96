// Stand-in for Unity's engine: textures, sprites and the UI's image and canvas group, with only
// the members that this project calls. Images are decoded and encoded with StbImageSharp.
using System;
using System.IO;
using StbImageSharp;
using StbImageWriteSharp;

namespace UnityEngine
{
    /// <summary>
    /// RGBA pixels, 4 bytes each.
    /// </summary>
    public class Texture2D : Object
    {
        byte[] m_pixels;

        public Texture2D(int width, int height)
        {
            this.width = width;
            this.height = height;
            m_pixels = new byte[width * height * 4];
        }

        public int width { get; private set; }

        public int height { get; private set; }

        /// <summary>
        /// Decodes PNG or JPEG data and takes the image's size; false, with the texture as it was,
        /// when the data is no image.
        /// </summary>
        public bool LoadImage(byte[] data)
        {
            ImageResult image;
            try
            {
                image = ImageResult.FromMemory(data, StbImageSharp.ColorComponents.RedGreenBlueAlpha);
            }
            catch (Exception)
            {
                return false;
            }
            width = image.Width;
            height = image.Height;
            m_pixels = image.Data;
            return true;
        }

        internal override void OnDestroyed()
        {
            m_pixels = Array.Empty<byte>();
            width = height = 0;
        }

        public byte[] EncodeToPNG()
        {
            using var stream = new MemoryStream();
            new ImageWriter().WritePng(m_pixels, width, height, StbImageWriteSharp.ColorComponents.RedGreenBlueAlpha, stream);
            return stream.ToArray();
        }
    }

    public class Sprite : Object
    {
        public Texture2D texture { get; private set; }

        public Rect rect { get; private set; }

        public Vector2 pivot { get; private set; }

        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) =>
            new Sprite { texture = texture, rect = rect, pivot = pivot };
    }

    public class CanvasGroup : Component
    {
        public float alpha { get; set; } = 1;
    }
}

namespace UnityEngine.UI
{
    public class Image : MonoBehaviour
    {
        public Sprite sprite { get; set; }
    }
}
