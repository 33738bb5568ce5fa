/*
 * Renders a string as a runtime mesh built from a bitmap font. Each visible glyph becomes one
 * quad, and the quads are split into one submesh per texture page, each drawn with that page's
 * material. Values set before Start are only stored. Start copies the start* defaults into every
 * backing field that was not set, registers with the opacity controller, computes opacity and then
 * builds the mesh. After Start, text, color, scale and offset changes rebuild the whole mesh.
 * Opacity changes, from this label or pushed by the controller, only rewrite vertex alpha or
 * toggle the renderer.
 */
using Cyotek.Drawing.BitmapFont;
using UnityEngine;

[RequireComponent(typeof(MeshFilter), typeof(MeshRenderer))]
[AddComponentMenu("PP Graphics/Bitmap Text Label")]
public class PPTextLabel : MonoBehaviour, IPPOpacityControllable, IPPOpaque
{
    /// <summary>
    /// Shared empty array used to clear the renderer's material list without allocating a new one
    /// on each clear.
    /// </summary>
    private static readonly Material[] zeroMaterial = new Material[0];

    public PPBitmapFont        font;
    public TextAlignment       alignment = TextAlignment.Center;
    public TextAnchor          anchor;
            string            _text,
                              _overrideText;
    public string              startText;
    public Color               startColor    = Color.white;
            Color             _color;
    public float               startOpacity  = 1f;
            float             _opacity;
    public PPOpacityController opacityController;
    public bool                isLocalized;
    public Vector2             startScale    = Vector2.one;
            Vector2           _scale         = Vector2.one;
    public Vector2             startOffset   = Vector2.zero;
            Vector2           _offset        = Vector2.zero;
            /// <summary>
            /// Defaults to 1 so the label is fully visible until a controller reports a value.
            /// </summary>
            float             _parentOpacity = 1f;
            /// <summary>
            /// Product of parent and own opacity; RecalculateOpacity sets it and RebuildText reads
            /// it for vertex alpha, so it must be computed before the first rebuild.
            /// </summary>
            float             _effectiveOpacity;
            /// <summary>
            /// Once a flag is set, the matching getter returns the backing field instead of the
            /// start* value; Start sets all of them.
            /// </summary>
            bool              _textChanged;
            bool              _colorChanged;
            bool              _opacityChanged;
            bool              _scaleChanged;
            bool              _offsetChanged;
            bool              _started;

    private MeshFilter   _filter;
    private MeshRenderer _renderer;
    private Mesh         _mesh;

    /// <summary>
    /// Before Start the value is only stored; Start's RecalculateOpacity applies it.
    /// </summary>
    void IPPOpacityControllable.ControllerOpacityChanged(float value)
    {
        _parentOpacity = value;
        if (_started)
            RecalculateOpacity();
    }

    public string text
    {
        // Until the text is set or Start runs, the start text is resolved on every read, through
        // localization when isLocalized is true; a null result reads as an empty string.
        get
        {
            if (_textChanged) return _text;

            return (isLocalized ? RalteNex.Localization.GetMessage(startText) : startText) ?? string.Empty;
        }
        set
        {
            if (value == null) value = string.Empty;
            // This compares with the backing field, which is null before any set, so the first
            // assignment marks the text as changed even when it equals the start text.
            if (_text == value) return;
            _textChanged = true;
            _text        = value;
            if (!_started)
                return;
            RebuildText();
        }
    }
    /// <summary>
    /// Color, scale and offset setters compare against the getter, like opacity, and rebuild the
    /// mesh once started.
    /// </summary>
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
        // The value is not clamped here; RecalculateOpacity combines it with the parent opacity
        // through PPUtilities.Mul01.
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

        if (!_textChanged)
        {
            _textChanged = true;
            // The localized message is fetched once here and kept in _text; later rebuilds reuse
            // it.
            _text        = isLocalized ? RalteNex.Localization.GetMessage(startText) : startText;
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

        // A controller callback arriving before _started is set only stores _parentOpacity, and
        // RecalculateOpacity below applies it.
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

        // Components must be fetched before RecalculateOpacity and RebuildText, which both use the
        // renderer.
        _filter   = GetComponent<MeshFilter>();
        _renderer = GetComponent<MeshRenderer>();

        // Opacity comes first so _effectiveOpacity holds its final value when RebuildText writes
        // vertex colors. _started is set last, so setters called before this point only store
        // their values.
        RecalculateOpacity();
        RebuildText();
        _started = true;
    }

    private void OnDestroy()
    {
        if (opacityController != null)
            opacityController.Unregister(this);

        // The mesh is created at runtime by this component and is not saved, so it is destroyed
        // here with the component.
        if (_mesh)
        {
            Destroy(_mesh);
            _mesh = null;
        }
    }


    private void RecalculateOpacity()
    {
        _effectiveOpacity = PPUtilities.Mul01(_parentOpacity, _opacity);

        // At zero the renderer is disabled and vertex alpha is left as it was; any other value
        // re-enables it and rewrites the alpha of every vertex.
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

    /// <summary>
    /// Works in two passes over the text. The first measures the horizontal span, from the first
    /// glyph's left offset to the visible right edge of the last glyph, and counts visible glyphs
    /// per texture page. The second places quads starting at a position chosen by alignment. The
    /// mesh, colors, submeshes and renderer materials are then replaced.
    /// </summary>
    private void RebuildText()
    {
        var text   = this._text;
        var font   = this.font.GetFontData();
        // One counter per texture page; only non-whitespace glyphs that exist in the font are
        // counted.
        var counts = new int[font.Pages.Length];

        var first = false;
        var lastChar = new Character();
        var left  = 0f;
        var right = 0f;
        var extra = offset;
        // seek through text until we're done and find the number of characters for each page
        for (int i = 0; i < text.Length; i++)
        {
            var        character = text[i];
            Character info;

            // Characters missing from the font are skipped in both passes and add neither width
            // nor a quad.
            if (!font.Characters.TryGetValue(character, out info))
                continue;

            // adjust left and right, taking kerning and width into account
            if (first)
            {
                // Adds the previous glyph's advance beyond its offset and width plus kerning, so
                // right ends at the visible edge of the last glyph.
                right += lastChar.XAdvance - lastChar.Offset.x - lastChar.Width;
                right += font.GetKerning(lastChar.Char, character);
            }

            // Example: glyph A (offset 1, width 8, advance 10) followed by B (offset 2, width 6,
            // no kerning) gives left 1 and right 9, then 9 + (10 − 1 − 8) + 2 + 6 = 18, which is
            // B's visible right edge.
            right += info.Offset.x + info.Width;

            if (!first)
            {
                left += info.Offset.x;
                first = true;
            }

            lastChar = info;

            // Whitespace adds to the measured span but gets no quad and no count.
            if (char.IsWhiteSpace(character)) continue;

            counts[info.TexturePage]++;
        }

        var allCount = 0;

        for (int i = 0; i < counts.Length; i++)
            allCount += counts[i];

        // With no visible glyphs, any existing mesh is detached, the renderer's materials are
        // cleared and the mesh is destroyed; with no mesh yet there is nothing to undo.
        if (allCount == 0)
        {
            if (_mesh != null)
            {
                _filter.sharedMesh                             = null;
                _renderer.sharedMaterial                       = null;
                _renderer.sharedMaterials                      = zeroMaterial;
                Destroy(_mesh);
                _mesh = null;
            }

            return;
        }

        // All quads share one vertex and UV buffer with four entries per glyph; only the triangle
        // lists are split by page.
        var vertices           = new Vector3[4 * allCount];
        var uvs                = new Vector2[4 * allCount];
        // create submesh arrays for each texture
        var triangleMap        = new int[font.Pages.Length][];
        var subMeshesUsedCount = 0;

        for (int i = 0; i < font.Pages.Length; i++)
        {
            if (counts[i] == 0)
                continue;

            // The count is reset so the second pass can reuse it as the write position in this
            // page's triangle array.
            triangleMap[i] = new int[6 * counts[i]];
            counts[i] = 0;
            subMeshesUsedCount++;
        }

        // Left alignment puts the first glyph's visible left edge at x = 0, Right puts the right
        // edge at 0, and any other value centers the span on 0. With left 1, right 18 and scale 1,
        // centering starts the pen at −9.5.
        var textappend = 0f;

        // seek through again and create triangles and  verts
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

        // last is not changed in the loop, so every glyph sits on one row at y = offset.y.
        var last = 0f;
        var vertexIndex = 0;

        for (int i = 0; i < text.Length; i++)
        {
            var        character = text[i];
            Character info;


            if (!font.Characters.TryGetValue(character, out info))
                continue;

            // setup kerning for next character
            if (i > 0)
                textappend += font.GetKerning(text[i - 1], character) * _scale.x;

            if (!char.IsWhiteSpace(character))
            {
                // The offset moves every quad but is not part of the alignment span. The page's
                // triangle array and counter are passed by ref so each quad lands in its page's
                // submesh.
                AppendSprite(textappend + extra.x, last + extra.y, info, font, vertices, uvs, triangleMap[info.TexturePage], ref vertexIndex, ref counts[info.TexturePage]);
            }

            // The pen advances by the scaled XAdvance for every found character, whitespace
            // included.
            textappend += info.XAdvance * _scale.x;
        }

        if (_mesh == null)
        {
            _mesh           = new Mesh();
            // The mesh is hidden in the hierarchy, not saved with the scene and not editable; it
            // exists only while this component does.
            _mesh.hideFlags = HideFlags.HideInHierarchy | HideFlags.DontSave | HideFlags.NotEditable;
        }
        else
        {
            // Clearing first drops the old triangles, which could point past the end of a shorter
            // vertex array.
            _mesh.Clear();
        }

        _mesh.vertices = vertices;
        _mesh.uv       = uvs;

        var colors  = new Color32[vertices.Length];
        var normals = new Vector3[vertices.Length];
        // The color's own alpha is replaced by the effective opacity, so alpha is controlled only
        // through opacity.
        var color   = (Color32)_color;
        color.a = (byte)Mathf.Clamp(Mathf.FloorToInt(256 * _effectiveOpacity), 0, 255);

        for (int i = vertices.Length - 1; i >= 0; --i)
        {
            colors[i]  = color;
            // Every normal faces +z.
            normals[i] = Vector3.forward;
        }

        _mesh.colors32 = colors;
        _mesh.normals  = normals;

        // Submeshes are numbered in page order, skipping unused pages, so submesh k matches the
        // k-th used page. The same order is used for materials below.
        _mesh.subMeshCount = subMeshesUsedCount;
        var mi = 0;

        // set triangles
        for (int i = 0; i < triangleMap.Length; i++)
        {
            if (triangleMap[i] == null)
                continue;

            _mesh.SetTriangles(triangleMap[i], mi);
            ++mi;
        }

        _mesh.RecalculateBounds();
        _filter.sharedMesh = _mesh;

        // With one used page, the material list is emptied first to drop extra slots, then the
        // single material of that page is set.
        if (subMeshesUsedCount == 1)
        {
            _renderer.sharedMaterials = zeroMaterial;
            for (int i = 0; i < triangleMap.Length; i++)
            {
                if (triangleMap[i] == null)
                    continue;

                _renderer.sharedMaterial = this.font.GetPageMaterial(i);
                break;
            }
        }
        else
        {
            // With several pages, the material array lines up with the submesh order built above.
            _renderer.sharedMaterial = null;
            var materials = new Material[subMeshesUsedCount];
            mi = 0;

            for (int i = 0; i < triangleMap.Length; i++)
            {
                if (triangleMap[i] == null)
                    continue;

                materials[mi] = this.font.GetPageMaterial(i);
                ++mi;
            }

            _renderer.sharedMaterials = materials;
        }
    }

    /// <summary>
    /// Builds one quad for a glyph whose pen position is (x, y) and writes its four vertices at vi
    /// and its six indices at ti. Both are then advanced for the next glyph.
    /// </summary>
    private void AppendSprite(float x, float y, Character c, BitmapFont f, Vector3[] vertices, Vector2[] uvs, int[] triangles, ref int vi, ref int ti)
    {
        x += c.Offset.x * _scale.x;
        // Font offsets grow downward, so the quad's bottom is placed offset.y + height below the
        // pen's y, and its top is offset.y below it.
        y -= (c.Offset.y + c.Height) * _scale.y;

        vertices[vi].Set(x, y, 0f);
        vertices[vi + 1].Set(x + c.Width * _scale.x, y, 0f);
        vertices[vi + 2].Set(x + c.Width * _scale.x, y + c.Height * _scale.y, 0f);
        vertices[vi + 3].Set(x, y + c.Height * _scale.y, 0f);

        // Bounds are in texture pixels measured from the top, so v is flipped. With a
        // 256-pixel-tall page and bounds y 10, height 20, v runs from 1 − 30/256 ≈ 0.883 up to 1 −
        // 10/256 ≈ 0.961. A single TextureSize is used for every page.
        var tx = (float)c.Bounds.x / f.TextureSize.x;
        var ty = 1f - (float)(c.Bounds.y + c.Bounds.height) / f.TextureSize.y;
        var tw = (float)c.Bounds.width / f.TextureSize.x;
        var th = (float)c.Bounds.height / f.TextureSize.y;

        uvs[vi].Set(tx, ty);
        uvs[vi + 1].Set(tx + tw, ty);
        uvs[vi + 2].Set(tx + tw, ty + th);
        uvs[vi + 3].Set(tx, ty + th);

        // Two triangles (0, 1, 2) and (0, 2, 3) over the quad's corners, which run bottom-left,
        // bottom-right, top-right, top-left.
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
