/*
 * Extends a Unity TextMesh with localization, opacity and font switching. The initial text is
 * localized on first access. Opacity is written into the alpha of the TextMesh color and combined
 * with the value pushed by an opacity controller; the color property exposes only RGB. In play
 * mode, Start can switch to a double-size font on retina displays and to a pre-sized font loaded
 * from Resources when the font name ends in "+". Loaded fonts are cached in a static dictionary
 * shared by every instance.
 */
using System.Collections.Generic;
using RalteNex;
using UnityEngine;

[RequireComponent(typeof(TextMesh), typeof(MeshRenderer))]
[AddComponentMenu("PP Graphics/Text Mesh")]
public class PPTextMesh : MonoBehaviour, IPPOpacityControllable
{
    public Font doubleSizeFont;
    public Material doubleSizeFontMaterial;
    public PPOpacityController opacityController;
    public bool isLocalized;

    // This hack is necessary because some dummies decide to make C0000005 errors
    private TextMesh _textMesh;
    private bool _textMeshLoaded;

    /// <summary>
    /// The component is fetched once. On that first access, when isLocalized is true, its current
    /// text is used as a message key and replaced by the localized message. Awake clears the loaded
    /// flag if no TextMesh was found, so a later access looks again.
    /// </summary>
    public TextMesh textMesh
    {
        get
        {
            if (!_textMeshLoaded)
            {
                _textMeshLoaded = true;
                _textMesh = GetComponent<TextMesh>();
                if (isLocalized && _textMesh != null)
                    _textMesh.text = Localization.GetMessage(_textMesh.text);
            }
            return _textMesh;
        }
    }

    // This is UnityEngine.Renderer
    private Renderer _renderer;
    private bool _started;

    /// <summary>
    /// Keyed by resource name; null results are stored too, so a missing font is looked up only
    /// once per name.
    /// </summary>
    private static Dictionary<string, Font> _fontCache = new Dictionary<string, Font>();

    // These vars are basically for fade management
    private bool _opacityChanged = false;

    public float startOpacity = 1.0f;
    private float _opacity = 1.0f;
    private float _parentOpacity = 1.0f;
    private float _effectiveOpacity = 1.0f;

    void IPPOpacityControllable.ControllerOpacityChanged(float value)
    {
        _parentOpacity = value;
        if (_started) RecalculateOpacity();
    }

    #region Properties

    public float opacity
    {
        get
        {
            // Before Start and before any set, the clamped startOpacity is returned.
            if (!_started && !_opacityChanged)
                return Mathf.Clamp01(startOpacity);
            else
                return _opacity;
        }
        set
        {
            _opacityChanged = true;
            // The changed flag is set even when the clamped value equals the current one, so Start
            // will not overwrite it with startOpacity.
            value = Mathf.Clamp01(value);
            if (value == _opacity) return;
            _opacity = value;
            if (!_started) return;
            RecalculateOpacity();
        }
    }

    public Color color
    {
        get
        {
            // Alpha carries opacity, so the color always reads as fully opaque; the setter keeps
            // the existing alpha.
            if (textMesh == null) return Color.clear;
            var colorWithoutAlpha = textMesh.color;
            colorWithoutAlpha.a = 1f;
            return colorWithoutAlpha;
        }
        set
        {
            if (textMesh == null) return;
            // Keep an old alpha value.
            value.a = textMesh.color.a;
            textMesh.color = value;
        }
    }

    public string text
    {
        get
        {
            return textMesh != null ? textMesh.text : null;
        }
        set
        {
            if (textMesh != null)
                textMesh.text = value;
        }
    }

    #endregion Properties


    #region Unity functions

    private void Awake()
    {
        // Alpha starts at 0 so the text is invisible until Start applies the real opacity.
        if (textMesh != null)
        {
            // not visible yet
            var c = textMesh.color;
            c.a = 0f;
            textMesh.color = c;
        }
        // should we reload our textMesh?
        else
        {
            _textMeshLoaded = false;
        }
    }

    private void Start()
    {
        // In edit mode Start returns here, so no font switch, registration or opacity is applied.
        if (!Application.isPlaying) return;

        if (!_opacityChanged) _opacity = Mathf.Clamp01(startOpacity);

        if (opacityController != null)
            opacityController.Register(this);

        // Component's built-in renderer shortcut.
        _renderer = renderer;

        var font     = textMesh.font;
        var fontSize = textMesh.fontSize;
        var material = _renderer.sharedMaterial;

        if (PPGraphicsCore.current.isRetina)
        {
            if (doubleSizeFont != null)
            {
                font     = doubleSizeFont;
                material = font.material;
            }

            // A fontSize of 0 means the font's own size, so only an explicit size is doubled.
            if (fontSize > 0)
                fontSize *= 2;

            // Halving the character size keeps world size unchanged: size 16 with characterSize 1
            // becomes size 32 with characterSize 0.5.
            textMesh.characterSize *= 0.5f;

            // An explicit double-size material takes priority over the double-size font's own
            // material.
            if (doubleSizeFontMaterial != null)
                material = doubleSizeFontMaterial;
        }

        if (fontSize > 0)
        {
            // The name comes from the font still assigned to the TextMesh, not from the retina
            // replacement. Example: "Body+" at fontSize 32 loads "Fonts/Body+32".
            var fontName = textMesh.font.name;

            if (fontName.EndsWith("+"))
            {
                var suffixedFontName = fontName + fontSize;
                Font newFont;
                if (!_fontCache.TryGetValue(suffixedFontName, out newFont))
                {
                    _fontCache[suffixedFontName] = newFont = (Font)Resources.Load("Fonts/" + suffixedFontName);
                    if (newFont != null)
                        PPGraphicsCore.current.CorrectMaterialTextureOffset(newFont.material, "_MainTex");
                }

                if (newFont != null)
                {
                    // The pre-sized font renders at its own size, so fontSize becomes 0 and the
                    // style is reset to Normal.
                    fontSize = 0;
                    font = newFont;
                    textMesh.fontStyle = FontStyle.Normal;
                    material = newFont.material;
                }
                else
                {
                    // When the font is missing, the font, size and material chosen so far are
                    // kept.
                    Debug.LogWarning(name + ": font " + suffixedFontName + " is missing!");
                }
            }
        }

        // Each property is written only when it differs from the current value.
        if (textMesh.fontSize != fontSize)
            textMesh.fontSize = fontSize;

        if (_renderer.sharedMaterial != material)
            _renderer.sharedMaterial = material;

        if (textMesh.font != font)
            textMesh.font = font;

        RecalculateOpacity();
        _started = true;
    }

    private void OnDestroy()
    {
        if (opacityController != null)
            opacityController.Unregister(this);
    }
    #endregion Unity functions

    #region Private functions

    /// <summary>
    /// After Start, the opacity property returns _opacity. The renderer is disabled at zero, and
    /// the product is written directly as the text color's alpha.
    /// </summary>
    private void RecalculateOpacity()
    {
        _effectiveOpacity = PPUtilities.Mul01(_parentOpacity, opacity);
        if (_renderer != null) _renderer.enabled = !(_effectiveOpacity == 0f);
        var color = textMesh.color;
        color.a = _effectiveOpacity;
        textMesh.color = color;
    }

    #endregion Private functions
}
