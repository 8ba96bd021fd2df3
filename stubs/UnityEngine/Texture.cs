// Stand-in for UnityEngine.Texture, UnityEngine.Texture2D, TextureFormat, FilterMode and TextureWrapMode (Unity
// engine): a texture's size and sampling settings; LoadImage reads the size from PNG or JPEG bytes (no pixels kept).
namespace UnityEngine
{
    public enum TextureFormat
    {
        ARGB32 = 5
    }

    public enum FilterMode
    {
        Bilinear = 1
    }

    public enum TextureWrapMode
    {
        Repeat = 0,
        Clamp = 1
    }

    public class Texture : Object
    {
        internal int Width;
        internal int Height;

        protected Texture()
        {
            filterMode = FilterMode.Bilinear;
            wrapMode = TextureWrapMode.Repeat;
        }

        public int width
        {
            get { return Width; }
        }

        public int height
        {
            get { return Height; }
        }

        public FilterMode filterMode { get; set; }

        public TextureWrapMode wrapMode { get; set; }
    }

    public class Texture2D : Texture
    {
        public Texture2D(int width, int height)
        {
            Width = width;
            Height = height;
        }

        public Texture2D(int width, int height, TextureFormat format, bool mipmap)
            : this(width, height)
        {
        }

        // Takes the size of a PNG or JPEG image. Other data leaves an 8x8 texture (Unity's question-mark image)
        // and returns false.
        public bool LoadImage(byte[] data)
        {
            int imageWidth, imageHeight;
            if (ReadPngSize(data, out imageWidth, out imageHeight) || ReadJpegSize(data, out imageWidth, out imageHeight))
            {
                Width = imageWidth;
                Height = imageHeight;
                return true;
            }
            Width = 8;
            Height = 8;
            return false;
        }

        #region Image headers

        private static readonly byte[] PngSignature = { 0x89, 0x50, 0x4E, 0x47, 0x0D, 0x0A, 0x1A, 0x0A };

        // the IHDR chunk comes first: length (4), "IHDR" (4), width (4), height (4), big-endian
        private static bool ReadPngSize(byte[] data, out int width, out int height)
        {
            width = height = 0;
            if (data == null || data.Length < 24)
            {
                return false;
            }
            for (var i = 0; i < PngSignature.Length; i++)
            {
                if (data[i] != PngSignature[i])
                {
                    return false;
                }
            }
            if (data[12] != 'I' || data[13] != 'H' || data[14] != 'D' || data[15] != 'R')
            {
                return false;
            }
            width = (data[16] << 24) | (data[17] << 16) | (data[18] << 8) | data[19];
            height = (data[20] << 24) | (data[21] << 16) | (data[22] << 8) | data[23];
            return true;
        }

        // walks the segments after SOI up to a start-of-frame marker (C0-CF but C4, C8, CC), which holds
        // length (2), precision (1), height (2), width (2)
        private static bool ReadJpegSize(byte[] data, out int width, out int height)
        {
            width = height = 0;
            if (data == null || data.Length < 4 || data[0] != 0xFF || data[1] != 0xD8)
            {
                return false;
            }
            var i = 2;
            while (i + 3 < data.Length)
            {
                if (data[i] != 0xFF)
                {
                    return false;
                }
                var marker = data[i + 1];
                if (marker == 0xFF)
                {
                    i++; // fill byte
                    continue;
                }
                if (marker == 0x01 || (marker >= 0xD0 && marker <= 0xD7))
                {
                    i += 2; // markers without a length
                    continue;
                }
                if (marker == 0xD9 || marker == 0xDA)
                {
                    return false; // end of image or start of scan before any frame
                }
                var length = (data[i + 2] << 8) | data[i + 3];
                if (marker >= 0xC0 && marker <= 0xCF && marker != 0xC4 && marker != 0xC8 && marker != 0xCC)
                {
                    if (i + 8 >= data.Length)
                    {
                        return false;
                    }
                    height = (data[i + 5] << 8) | data[i + 6];
                    width = (data[i + 7] << 8) | data[i + 8];
                    return true;
                }
                i += 2 + length;
            }
            return false;
        }

        #endregion
    }
}
