// Stand-in for Unity's asset and rendering types: Texture, Texture2D (size and loaded bytes only),
// Sprite, Material (main texture and texture offsets), Renderer/MeshRenderer (per-renderer material).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum TextureFormat
    {
        DXT5 = 12
    }

    public class Texture : Object
    {
        public int width { get; protected set; }
        public int height { get; protected set; }
    }

    public class Texture2D : Texture
    {
        internal byte[] data;

        public Texture2D(int width, int height)
        {
            this.width = width;
            this.height = height;
        }

        public Texture2D(int width, int height, TextureFormat format, bool mipmap) : this(width, height)
        {
        }
    }

    public class Sprite : Object
    {
        public Texture2D texture { get; private set; }
        public Rect rect { get; private set; }

        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot)
        {
            return new Sprite { texture = texture, rect = rect };
        }
    }

    public class Material : Object
    {
        public Texture mainTexture;
        readonly Dictionary<string, Vector2> offsets = new Dictionary<string, Vector2>();

        public void SetTextureOffset(string name, Vector2 value)
        {
            offsets[name] = value;
        }
    }

    public class Renderer : Component
    {
        public bool enabled = true;
        [NonSerialized] Material m_material;

        // The renderer's own material, made on first use, as in Unity.
        public Material material
        {
            get
            {
                if (m_material == null) m_material = new Material { name = "Default-Material (Instance)" };
                return m_material;
            }
        }
    }

    public class MeshRenderer : Renderer
    {
    }
}
