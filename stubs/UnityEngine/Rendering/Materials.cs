// Stand-in for Unity's UnityEngine.Material, Texture, RenderTexture, Sprite and Mesh (engine stand-in): plain
// assets that keep what is set on them; nothing is drawn.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Material : Object
    {
        private Color _color = Color.white;
        private readonly Dictionary<string, Vector2> _offsets = new Dictionary<string, Vector2>();

        internal Material(string name)
        {
            this.name = name;
        }

        public Material(Material source)
        {
            name = source.name;
            _color = source._color;
            _offsets = new Dictionary<string, Vector2>(source._offsets);
        }

        public Color color
        {
            get { return _color; }
            set { _color = value; }
        }

        public Vector2 GetTextureOffset(string name)
        {
            return _offsets.TryGetValue(name, out Vector2 offset) ? offset : new Vector2(0f, 0f);
        }

        public void SetTextureOffset(string name, Vector2 value)
        {
            _offsets[name] = value;
        }
    }

    public class Texture : Object
    {
    }

    public class RenderTexture : Texture
    {
        /// <summary>
        /// Width, height and depth are ignored in this stub, unlike Unity, which creates a texture
        /// of that size.
        /// </summary>
        public RenderTexture(int width, int height, int depth)
        {
        }
    }

    public class Sprite : Object
    {
    }

    public class Mesh : Object
    {
        public Bounds bounds { get; set; }
    }
}
