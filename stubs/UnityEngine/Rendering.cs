// Stand-in for the Unity 4 engine: cameras and what a renderer would draw (Camera, Renderer,
// MeshFilter, Mesh, Material, Shader, Texture2D, TextMesh, Font, GUI, Gizmos, ParticleSystem).
// A renderer is not rebuilt: these hold or ignore what is set. An orthographic camera converts
// points, and a font answers glyph boxes for the characters asked of it.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// Holds what drawing code sets without drawing anything. Renderers, meshes and materials only
    /// keep their values, while texture pixels, GUI labels and Gizmos calls are dropped.
    /// Camera.main and allCameras scan Host.sceneObjects. The point conversions always treat the
    /// camera as orthographic and unrotated, facing along z, unlike Unity, which also handles
    /// perspective and rotated cameras.
    /// </summary>
    public sealed class Camera : Behaviour
    {
        public float orthographicSize = 5f;
        public int cullingMask = -1;
        float _aspect;

        public float aspect
        {
            get { return _aspect > 0 ? _aspect : Screen.width / (float)Screen.height; }
            set { _aspect = value; }
        }

        /// <summary>
        /// The first enabled camera of an active object tagged MainCamera.
        /// </summary>
        public static Camera main
        {
            get
            {
                foreach (var c in allCameras)
                {
                    if (c.gameObject.tag == "MainCamera")
                        return c;
                }
                return null;
            }
        }

        public static Camera[] allCameras
        {
            get
            {
                var result = new List<Camera>();
                foreach (var go in Host.sceneObjects)
                {
                    var c = go.GetComponent<Camera>();
                    if (c != null && c.enabled && go.activeInHierarchy)
                        result.Add(c);
                }
                return result.ToArray();
            }
        }

        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            var p = transform.position;
            return new Vector3(
                p.x + (position.x / Screen.width * 2 - 1) * orthographicSize * aspect,
                p.y + (position.y / Screen.height * 2 - 1) * orthographicSize,
                p.z + position.z);
        }

        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            var p = transform.position;
            return new Vector3(
                ((position.x - p.x) / (orthographicSize * aspect) + 1) * 0.5f * Screen.width,
                ((position.y - p.y) / orthographicSize + 1) * 0.5f * Screen.height,
                position.z - p.z);
        }
    }

    public sealed class GUILayer : Behaviour
    {
    }

    public class Renderer : Component
    {
        bool _enabled = true;
        Material[] _materials = new Material[0];

        public bool enabled
        {
            get { return _enabled; }
            set { _enabled = value; }
        }

        public Material sharedMaterial
        {
            get { return _materials.Length > 0 ? _materials[0] : null; }
            set { _materials = new[] { value }; }
        }

        public Material[] sharedMaterials
        {
            get { return _materials; }
            set { _materials = value ?? new Material[0]; }
        }
    }

    public class MeshRenderer : Renderer
    {
    }

    public sealed class MeshFilter : Component
    {
        public Mesh sharedMesh { get; set; }
    }

    public sealed class Mesh : Object
    {
        int[][] _triangles = { new int[0] };

        public Vector3[] vertices { get; set; } = new Vector3[0];
        public Vector2[] uv { get; set; } = new Vector2[0];
        public Color32[] colors32 { get; set; } = new Color32[0];
        public Vector3[] normals { get; set; } = new Vector3[0];

        public int subMeshCount
        {
            get { return _triangles.Length; }
            set { Array.Resize(ref _triangles, value); }
        }

        public int[] triangles
        {
            get { return GetTriangles(0); }
            set { _triangles = new[] { value }; }
        }

        public void SetTriangles(int[] triangles, int submesh)
        {
            _triangles[submesh] = triangles;
        }

        public int[] GetTriangles(int submesh)
        {
            return _triangles[submesh] ?? new int[0];
        }

        public void Clear()
        {
            vertices = new Vector3[0];
            uv = new Vector2[0];
            colors32 = new Color32[0];
            normals = new Vector3[0];
            _triangles = new[] { new int[0] };
        }

        public void RecalculateBounds()
        {
        }
    }

    public class Material : Object
    {
        readonly Dictionary<string, Texture> _textures = new Dictionary<string, Texture>();
        readonly Dictionary<string, Vector2> _offsets = new Dictionary<string, Vector2>();

        public Material(Shader shader)
        {
            this.shader = shader;
            name = string.Empty;
        }

        public Shader shader { get; set; }

        public void SetTexture(string propertyName, Texture texture)
        {
            _textures[propertyName] = texture;
        }

        public Texture GetTexture(string propertyName)
        {
            Texture t;
            return _textures.TryGetValue(propertyName, out t) ? t : null;
        }

        public void SetTextureOffset(string propertyName, Vector2 offset)
        {
            _offsets[propertyName] = offset;
        }

        public Vector2 GetTextureOffset(string propertyName)
        {
            Vector2 offset;
            return _offsets.TryGetValue(propertyName, out offset) ? offset : Vector2.zero;
        }
    }

    public sealed class Shader : Object
    {
        static readonly Dictionary<string, Shader> _shaders = new Dictionary<string, Shader>();

        /// <summary>
        /// Nothing is compiled here, so every name gives its one shader.
        /// </summary>
        public static Shader Find(string name)
        {
            Shader s;
            // Any name, known or not, makes or returns a shader, unlike Unity, where a name with
            // no shader gives null.
            if (!_shaders.TryGetValue(name, out s))
                _shaders[name] = s = new Shader { name = name };
            return s;
        }
    }

    public class Texture : Object
    {
        public int width { get; protected set; }
        public int height { get; protected set; }
    }

    /// <summary>
    /// Its pixels are not kept, since nothing is drawn.
    /// </summary>
    public class Texture2D : Texture
    {
        public Texture2D(int width, int height)
        {
            this.width = width;
            this.height = height;
        }

        public TextureWrapMode wrapMode { get; set; }

        public void SetPixel(int x, int y, Color color)
        {
        }

        public void Apply()
        {
        }
    }

    public sealed class TextMesh : Component
    {
        public string text { get; set; } = string.Empty;
        public Color color { get; set; } = Color.white;
        public Font font { get; set; }
        public int fontSize { get; set; }
        public float characterSize { get; set; } = 1f;
        public FontStyle fontStyle { get; set; }
    }

    public struct CharacterInfo
    {
        public int index;
        public int size;
        public float width;
        public Rect vert;
        public Rect uv;
        public bool flipped;
    }

    /// <summary>
    /// A dynamic font: each character asked for at a size gets a glyph box and a cell of its
    /// texture; adding characters rebuilds the texture and calls textureRebuildCallback.
    /// </summary>
    public sealed class Font : Object
    {
        const int DefaultSize = 16;
        const int Cells = 16;
        readonly Dictionary<long, CharacterInfo> _glyphs = new Dictionary<long, CharacterInfo>();

        public delegate void FontTextureRebuildCallback();

        public Font() : this(string.Empty)
        {
        }

        public Font(string name)
        {
            this.name = name;
            material = new Material(Shader.Find("Font")) { name = name };
        }

        public Material material { get; set; }

        public FontTextureRebuildCallback textureRebuildCallback { get; set; }

        public void RequestCharactersInTexture(string characters, int size = 0, FontStyle style = FontStyle.Normal)
        {
            if (size <= 0)
                size = DefaultSize;
            var added = false;
            // The style argument is ignored, so bold and italic requests share the normal glyphs.
            // Every glyph gets the same made-up box, unlike Unity's real font metrics: at size 16
            // each advance is Math.Round(9.6) = 10.
            foreach (var ch in characters)
            {
                var key = Key(ch, size);
                if (_glyphs.ContainsKey(key))
                    continue;
                var n = _glyphs.Count;
                var advance = (float)Math.Round(size * 0.6f);
                _glyphs[key] = new CharacterInfo {
                    index = ch,
                    size = size,
                    width = advance,
                    vert = new Rect(0, size * 0.8f, ch == ' ' ? 0 : advance, -size),
                    uv = new Rect((n % Cells) / (float)Cells, ((n / Cells) % Cells) / (float)Cells, 1f / Cells, 1f / Cells)
                };
                added = true;
            }
            if (added && textureRebuildCallback != null)
                textureRebuildCallback();
        }

        public bool GetCharacterInfo(char ch, out CharacterInfo info, int size = 0, FontStyle style = FontStyle.Normal)
        {
            return _glyphs.TryGetValue(Key(ch, size <= 0 ? DefaultSize : size), out info);
        }

        static long Key(char ch, int size)
        {
            return ((long)size << 16) | ch;
        }
    }

    public class GUIContent
    {
        public string text;

        public GUIContent(string text)
        {
            this.text = text;
        }
    }

    public class GUIStyleState
    {
        public Texture2D background { get; set; }
    }

    public class GUIStyle
    {
        public GUIStyleState normal { get; } = new GUIStyleState();
        public TextAnchor alignment { get; set; }
        public int fontSize { get; set; }

        /// <summary>
        /// A plain estimate of the text's box at the style's size.
        /// </summary>
        public Vector2 CalcSize(GUIContent content)
        {
            var size = fontSize > 0 ? fontSize : 12;
            return new Vector2((float)Math.Ceiling(content.text.Length * size * 0.6f), size + 4);
        }
    }

    public sealed class GUISkin
    {
        public GUIStyle label { get; } = new GUIStyle();
    }

    public static class GUI
    {
        public static GUISkin skin { get; } = new GUISkin();
        public static Color contentColor { get; set; } = Color.white;

        /// <summary>
        /// Both overloads draw nothing and can be called anywhere, unlike Unity, where GUI calls
        /// made outside OnGUI throw.
        /// </summary>
        public static void Label(Rect position, string text, GUIStyle style)
        {
        }

        public static void Label(Rect position, GUIContent content)
        {
        }
    }

    public static class Gizmos
    {
        public static void DrawLine(Vector3 from, Vector3 to)
        {
        }

        public static void DrawRay(Vector3 from, Vector3 direction)
        {
        }
    }

    /// <summary>
    /// Its particles live for duration seconds of game time from its creation.
    /// </summary>
    public sealed class ParticleSystem : Component
    {
        public float duration = 1f;
        [NonSerialized]
        float _startTime = Time.time;

        public bool IsAlive()
        {
            return Time.time - _startTime < duration;
        }
    }
}
