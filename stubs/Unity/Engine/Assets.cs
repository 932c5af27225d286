// Stand-in for the Unity engine: asset classes (textures, sprites, fonts, clips, text, materials, bundles); no pixels are drawn.
using System;

namespace UnityEngine
{
    public class ScriptableObject : Object
    {
    }

    public class Texture : Object
    {
        internal int m_Width;
        internal int m_Height;
        public int width => m_Width;
        public int height => m_Height;
    }

    public sealed class Texture2D : Texture
    {
        internal byte[] m_EncodedData;
        internal Color[] m_Pixels;

        public Texture2D(int width, int height)
        {
            m_Width = width;
            m_Height = height;
            m_Pixels = new Color[Math.Max(0, width * height)];
        }

        public void SetPixel(int x, int y, Color color)
        {
            // Out-of-range points are dropped here, as are all writes after LoadImage has cleared
            // the pixel array; Unity clamps or repeats them by the wrap mode.
            if (x < 0 || y < 0 || x >= m_Width || y >= m_Height || m_Pixels == null) return;
            m_Pixels[y * m_Width + x] = color;
        }

        /// <summary>
        /// Does nothing, whereas Unity's Apply uploads the set pixels to the GPU.
        /// </summary>
        public void Apply() { }

        internal bool LoadEncoded(byte[] data)
        {
            if (data == null || data.Length == 0) return false;
            m_EncodedData = data;
            if (ImageConversion.TryReadSize(data, out int w, out int h))
            {
                m_Width = w;
                m_Height = h;
                m_Pixels = null;
            }
            // Any non-empty bytes give true, even ones that are neither PNG nor JPEG, which leave
            // the size unchanged; Unity's LoadImage returns false on data it cannot load.
            return true;
        }
    }

    public static class ImageConversion
    {
        // Decoding pixels is rendering work: the bytes are kept and only the image size is read.
        public static bool LoadImage(this Texture2D tex, byte[] data) => tex != null && tex.LoadEncoded(data);

        internal static bool TryReadSize(byte[] d, out int w, out int h)
        {
            w = h = 0;
            if (d.Length >= 24 && d[0] == 0x89 && d[1] == 'P' && d[2] == 'N' && d[3] == 'G')
            {
                w = (d[16] << 24) | (d[17] << 16) | (d[18] << 8) | d[19];
                h = (d[20] << 24) | (d[21] << 16) | (d[22] << 8) | d[23];
                return true;
            }
            if (d.Length >= 4 && d[0] == 0xFF && d[1] == 0xD8)
            {
                int i = 2;
                while (i + 9 < d.Length)
                {
                    if (d[i] != 0xFF) { i++; continue; }
                    byte m = d[i + 1];
                    if (m >= 0xC0 && m <= 0xCF && m != 0xC4 && m != 0xC8 && m != 0xCC)
                    {
                        h = (d[i + 5] << 8) | d[i + 6];
                        w = (d[i + 7] << 8) | d[i + 8];
                        return true;
                    }
                    int len = (d[i + 2] << 8) | d[i + 3];
                    i += 2 + len;
                }
            }
            return false;
        }
    }

    public sealed class Sprite : Object
    {
        private Texture2D m_Texture;
        private Rect m_Rect;
        private Vector2 m_Pivot;

        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot)
        {
            if (texture == null) throw new ArgumentException("Texture is null");
            return new Sprite { m_Texture = texture, m_Rect = rect, m_Pivot = pivot };
        }

        public Rect rect => m_Rect;
        public Rect textureRect => m_Rect;
        public Texture2D texture => m_Texture;

        internal static Sprite Placeholder(string name)
        {
            var tex = new Texture2D(1, 1) { name = name };
            var s = Create(tex, new Rect(0f, 0f, 1f, 1f), new Vector2(0.5f, 0.5f));
            s.name = name;
            return s;
        }
    }

    public sealed class Font : Object
    {
        internal Font(string name) { this.name = name; }

        /// <summary>
        /// The size is ignored and no OS font is loaded; the font only keeps the name.
        /// </summary>
        public static Font CreateDynamicFontFromOSFont(string fontname, int size) => new Font(fontname);
    }

    public sealed class AudioClip : Object
    {
        internal float m_Length;
        public float length => m_Length;

        // A blank clip for audio that is not decoded here (Resources, web downloads).
        internal static AudioClip CreatePlaceholder(string name) => new AudioClip { name = name };
    }

    public class TextAsset : Object
    {
        private readonly string m_Text;

        public TextAsset(string text) { m_Text = text ?? ""; }

        public string text => m_Text;
    }

    public sealed class Shader : Object
    {
    }

    public class Material : Object
    {
        private readonly System.Collections.Generic.Dictionary<string, float> m_Floats = new System.Collections.Generic.Dictionary<string, float>();

        public Material(Shader shader)
        {
            name = shader != null ? shader.name : "";
        }

        // Shader sources are not available, so a property exists once it has been set.
        public bool HasProperty(string name) => m_Floats.ContainsKey(name);
        public float GetFloat(string name) => m_Floats.TryGetValue(name, out var v) ? v : 0f;
        public void SetFloat(string name, float value) => m_Floats[name] = value;
    }

    public sealed class AssetBundle : Object
    {
        // No asset bundles are built for this machine, so none can be opened.
        public static AssetBundle LoadFromFile(string path) => null;

        public T LoadAsset<T>(string name) where T : Object => null;

        /// <summary>
        /// The flag is ignored and only the bundle is destroyed; Unity with true also destroys the
        /// assets loaded from it.
        /// </summary>
        public void Unload(bool unloadAllLoadedObjects) => Destroy(this);
    }
}
