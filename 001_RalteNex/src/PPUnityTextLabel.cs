/*
 * Renders a string as a one-submesh quad mesh built from a dynamic Unity Font at startSize.
 * Properties, Start and opacity follow the same pattern as the bitmap label: values are stored
 * until Start and applied afterwards. Before laying out glyphs, RebuildText asks the font to place
 * the needed characters in its texture. Because a texture rebuild changes glyph UVs, the label
 * subscribes to textureRebuildCallback and rebuilds its mesh when it fires. The material is the
 * assigned one, or the font's own material when none is set.
 */
using UnityEngine;

[RequireComponent(typeof(MeshFilter), typeof(MeshRenderer))]
[AddComponentMenu("PP Graphics/Unity Text Label")]
public class PPUnityTextLabel : MonoBehaviour, IPPOpacityControllable, IPPOpaque
{
    public Font               font;
    public Material           material;
    public TextAlignment      alignment = TextAlignment.Center;
    public TextAnchor         anchor;
            string            _text;
    public string              startText;
    public Color               startColor    = Color.white;
            Color             _color;
    public float               startOpacity  = 1f;
            float             _opacity;
    public int                 startSize;
    public PPOpacityController opacityController;
    public Vector2             startScale    = Vector2.one;
            Vector2           _scale         = Vector2.one;
    public Vector2             startOffset   = Vector2.zero;
            Vector2           _offset        = Vector2.zero;
            float             _parentOpacity = 1f;
            float             _effectiveOpacity;
            bool              _textChanged;
            bool              _colorChanged;
            bool              _opacityChanged;
            bool              _scaleChanged;
            bool              _offsetChanged;
            bool              _started;

    private MeshFilter _filter;
    private MeshRenderer _renderer;
    private Mesh _mesh;
    /// <summary>
    /// Set while this label's own character request runs, so rebuild callbacks raised during that
    /// request are ignored.
    /// </summary>
    private bool _rebuilding;

    void IPPOpacityControllable.ControllerOpacityChanged(float value)
    {
        _parentOpacity = value;
        if (_started)
            RecalculateOpacity();
    }


    public string text
    {
        get
        {
            if (_textChanged) return _text;

            // No localization here; the start text is returned as is.
            return startText ?? string.Empty;
        }
        set
        {
            if (value == null) value = string.Empty;
            if (_text == value) return;
            _textChanged = true;
            _text        = value;
            if (!_started)
                return;
            RebuildText();
        }
    }
    public Color color
    {
        get { return _colorChanged ? _color : startColor; }
        set
        {
            if (color == value) return;
            _colorChanged = true;
            _color        = value;
            if (!_started)
                return;
            RebuildText();
        }
    }

    public float opacity
    {
        get { return _opacityChanged ? _opacity : startOpacity; }
        set
        {
            if (opacity == value) return;
            _opacityChanged = true;
            _opacity        = value;
            if (!_started)
                return;
            RecalculateOpacity();
        }
    }

    public Vector2 scale
    {
        get { return _scaleChanged ? _scale : startScale; }
        set
        {
            if (scale == value) return;
            _scaleChanged = true;
            _scale        = value;
            if (!_started)
                return;
            RebuildText();
        }
    }

    public Vector2 offset
    {
        get { return _offsetChanged ? _offset : startOffset; }
        set
        {
            if (offset == value) return;
            _offsetChanged = true;
            _offset        = value;
            if (!_started)
                return;
            RebuildText();
        }
    }

    private void Start()
    {
        if (_started) return;

        // Subscribed here and removed in OnDestroy.
        if (font != null)
            font.textureRebuildCallback += OnTextureRebuild;

        if (!_textChanged)
        {
            _textChanged = true;
            _text        = startText;
        }

        if (!_colorChanged)
        {
            _colorChanged = true;
            _color        = startColor;
        }

        if (!_opacityChanged)
        {
            _opacityChanged = true;
            _opacity        = startOpacity;
        }

        if (opacityController != null)
            opacityController.Register(this);

        if (!_scaleChanged)
        {
            _scaleChanged = true;
            _scale        = startScale;
        }

        if (!_offsetChanged)
        {
            _offsetChanged = true;
            _offset        = startOffset;
        }

        _filter   = GetComponent<MeshFilter>();
        _renderer = GetComponent<MeshRenderer>();

        RecalculateOpacity();
        RebuildText();
        _started = true;
    }

    private void OnDestroy()
    {
        if (font != null)
            font.textureRebuildCallback -= OnTextureRebuild;

        if (opacityController != null)
            opacityController.Unregister(this);

        if (_mesh)
        {
            Destroy(_mesh);
            _mesh = null;
        }
    }

    /// <summary>
    /// A rebuilt font texture moves glyph UVs, so the mesh is rebuilt with fresh character info.
    /// During this label's own request the callback is skipped, because RebuildText continues and
    /// reads the new info anyway.
    /// </summary>
    private void OnTextureRebuild()
    {
        if (_rebuilding) return;

        RebuildText();
    }


    private void RecalculateOpacity()
    {
        _effectiveOpacity = PPUtilities.Mul01(_parentOpacity, _opacity);

        if (_effectiveOpacity == 0f)
        {
            _renderer.enabled = false;
        }
        else
        {
            _renderer.enabled = true;

            if (_mesh != null)
            {
                var colors = _mesh.colors32;

                for (int i = colors.Length - 1; i >= 0; --i)
                    colors[i].a = (byte)Mathf.Clamp(Mathf.FloorToInt(256 * _effectiveOpacity), 0, 255);

                _mesh.colors32 = colors;
            }
        }
    }

    private void RebuildText()
    {
        var text = _text;

        if (!string.IsNullOrEmpty(text))
        {
            _rebuilding = true;
            // Makes the glyphs available at startSize before GetCharacterInfo is called; the
            // request can rebuild the font texture and raise textureRebuildCallback.
            font.RequestCharactersInTexture(text, startSize);
            _rebuilding = false;
        }
        var left  = 0f;
        var right = 0f;
        var first = false;
        var lastChar = new CharacterInfo();
        var extra = offset;
        var length = 0;

        // seek through text until we're done
        for (int i = 0; i < text.Length; i++)
        {
            var        character = text[i];
            CharacterInfo info;

            // Characters with no info at startSize are skipped in both passes.
            if (!font.GetCharacterInfo(character, out info, startSize))
                continue;

            // adjust left and right, taking width into account
            if (first)
            {
                // Adds the previous glyph's advance beyond its offset and drawn width, so right
                // ends at the last glyph's visible edge.
                right += lastChar.width - lastChar.vert.x - lastChar.vert.width;
            }

            // width is the advance and vert is the drawn rectangle. Example: A (vert.x 1,
            // vert.width 8, width 10) then B (vert.x 2, vert.width 6) gives left 1 and right 9 +
            // (10 − 1 − 8) + 2 + 6 = 18.
            right += info.vert.x + info.vert.width;

            if (!first)
            {
                left += info.vert.x;
                first = true;
            }

            // Counts visible glyphs, one quad each; whitespace only adds width.
            if (!char.IsWhiteSpace(character))
                ++length;

            lastChar = info;
        }

        // With nothing visible, any existing mesh is detached and destroyed and the material is
        // cleared.
        if (length == 0)
        {
            if (_mesh != null)
            {
                _filter.sharedMesh       = null;
                _renderer.sharedMaterial = null;
                Destroy(_mesh);
                _mesh = null;
            }
            return;
        }

        // A single index array is used because the mesh has one submesh drawn with one material.
        var vertices = new Vector3[4 * length];
        var uvs      = new Vector2[4 * length];
        var indices  = new int[6 * length];

        // Same alignment rule as the bitmap label: Left puts the left edge at 0, Right puts the
        // right edge at 0, and any other value centers the span on 0.
        var textappend = 0f;
        // seek through again and create triangles and verts
        switch (alignment)
        {
        case TextAlignment.Left:
            textappend = -left * _scale.x;
            break;

        case TextAlignment.Right:
            textappend = -right * _scale.x;
            break;

        default:
            textappend = -0.5f * (left + right) * _scale.x;
            break;
        }

        // last is not changed in the loop, so all glyphs share one row at y = offset.y.
        var last = 0f;
        var vertexIndex = 0;
        var indexIndex = 0;

        for (int i = 0; i < text.Length; i++)
        {
            var ch = text[i];
            CharacterInfo c;

            if (!font.GetCharacterInfo(ch, out c, startSize))
                continue;

            if (!char.IsWhiteSpace(ch))
                AppendSprite(textappend + extra.x, last + extra.y, c, vertices, uvs, indices, ref vertexIndex, ref  indexIndex);

            // The pen advances by the scaled advance width; no kerning is applied.
            textappend += c.width * _scale.x;
        }

        if (_mesh == null)
        {
            _mesh           = new Mesh();
            _mesh.hideFlags = HideFlags.HideInHierarchy | HideFlags.DontSave | HideFlags.NotEditable;
        }
        else
        {
            _mesh.Clear();
        }

        _mesh.vertices = vertices;
        _mesh.uv       = uvs;

        var colors  = new Color32[vertices.Length];
        var normals = new Vector3[vertices.Length];
        var color = (Color32)_color;
        color.a = (byte)Mathf.Clamp(Mathf.FloorToInt(256 * _effectiveOpacity), 0, 255);

        for (int i = vertices.Length - 1; i >= 0; --i)
        {
            colors[i]  = color;
            normals[i] = Vector3.forward;
        }

        _mesh.colors32 = colors;
        _mesh.normals  = normals;
        // Triangles are set after the vertices so every index refers to an existing vertex.
        _mesh.triangles = indices;

        _filter.sharedMesh       = _mesh;
        // The assigned material is used if present; otherwise the font's own material.
        _renderer.sharedMaterial = material == null ? font.material : material;
    }

    /// <summary>
    /// Places a glyph quad at pen position (x, y) and writes four vertices at vi and six indices at
    /// ti, then advances both.
    /// </summary>
    private void AppendSprite(float x, float y, CharacterInfo c, Vector3[] vertices, Vector2[] uvs, int[] triangles, ref int vi, ref int ti)
    {
        x += c.vert.x * _scale.x;
        y += c.vert.y * _scale.y;

        // The quad's corner is rounded to whole units: an x of 3.6 becomes 4.
        x = Mathf.Round(x);
        y = Mathf.Round(y);

        // For flipped glyphs, the vertex positions shift one slot against the fixed UV order
        // below, which changes which corner of the glyph's texture area each position receives.
        if (!c.flipped)
        {
            vertices[vi].Set(x, y, 0f);
            vertices[vi + 1].Set(x + c.vert.width * _scale.x, y, 0f);
            vertices[vi + 2].Set(x + c.vert.width * _scale.x, y + c.vert.height * _scale.y, 0f);
            vertices[vi + 3].Set(x, y + c.vert.height * _scale.y, 0f);
        }
        else
        {
            vertices[vi + 1].Set(x, y, 0f);
            vertices[vi + 2].Set(x + c.vert.width * _scale.x, y, 0f);
            vertices[vi + 3].Set(x + c.vert.width * _scale.x, y + c.vert.height * _scale.y, 0f);
            vertices[vi].Set(x, y + c.vert.height * _scale.y, 0f);
        }

        var tx = c.uv.xMin;
        var ty = c.uv.yMax;
        var tw = c.uv.width;
        // th is negative, so UVs run from uv.yMax at the first two vertices down to uv.yMin at the
        // last two.
        var th = -c.uv.height;
        uvs[vi].Set(tx, ty);
        uvs[vi + 1].Set(tx + tw, ty);
        uvs[vi + 2].Set(tx + tw, ty + th);
        uvs[vi + 3].Set(tx, ty + th);

        // Two triangles (0, 1, 2) and (0, 2, 3) cover the quad.
        triangles[ti]     = vi;
        triangles[ti + 1] = vi + 1;
        triangles[ti + 2] = vi + 2;
        triangles[ti + 3] = vi;
        triangles[ti + 4] = vi + 2;
        triangles[ti + 5] = vi + 3;

        vi += 4;
        ti += 6;
    }
}
