/*
 * Stores per-platform variants of a bitmap font and serves the one that best fits the running
 * platform. GetData scores each variant against PPGraphicsCore.current.platformTags. GetFontData
 * and GetPageMaterial then parse that variant's text data, or create a material for one of its
 * pages, on first request. Both cache the result on the chosen PPBitmapFontData object, so every
 * later caller gets the same font and materials.
 */
using Cyotek.Drawing.BitmapFont;
using UnityEngine;

public class PPBitmapFont : ScriptableObject
{
    public PPBitmapFontData[] fontData;
    public Shader           fontShader;

    /// <summary>
    /// Scores each variant by how many of the current platform tags appear in its own tags;
    /// variants with null or empty tags score 0. Example: with current tags {a, b}, a variant
    /// tagged {a} scores 1 and one tagged {a, b} scores 2 and wins. An empty fontData array returns
    /// null.
    /// </summary>
    private PPBitmapFontData GetData()
    {
        var platformTags = PPGraphicsCore.current.platformTags;
        // Starting below zero lets the first variant win even with no matching tags, so any
        // non-empty array yields a result.
        var platformMatch = -1;

        PPBitmapFontData data = null;

        for (int i = 0; i < fontData.Length; ++i)
        {
            var fd = fontData[i];
            var localMatch = 0;

            if (fd.platformTags != null && fd.platformTags.Length > 0)
            {
                for (int j = 0; j < platformTags.Length; ++j)
                {
                    if (System.Array.IndexOf(fd.platformTags, platformTags[j]) >= 0)
                        ++localMatch;
                }
            }

            // On an equal score, a later variant replaces the current pick only if
            // PPGraphicsCore.AreDefaultTags accepts its tags; otherwise the earlier variant stays.
            if (localMatch > platformMatch || (localMatch == platformMatch && PPGraphicsCore.AreDefaultTags(fd.platformTags)))
            {
                data          = fd;
                platformMatch = localMatch;
            }
        }

        return data;
    }

    public BitmapFont GetFontData()
    {
        var fontData = GetData();

        if (fontData == null) return null;

        // The parsed font is cached on the variant, so the text is parsed only once per variant.
        if (fontData.font == null)
            fontData.font = BitmapFontLoader.LoadFontFromText(fontData.data.text, fontData.xExtraSpace, fontData.scale);

        return fontData.font;
    }

    /// <summary>
    /// i is a texture page index; it must be within the parsed font's page count and the variant's
    /// textures array.
    /// </summary>
    public Material GetPageMaterial(int i)
    {
        var fontData = GetData();

        if (fontData == null) return null;

        if (fontData.font == null)
            fontData.font = BitmapFontLoader.LoadFontFromText(fontData.data.text, fontData.xExtraSpace, fontData.scale);

        // The array is sized to the page count and filled lazily, one material per page with
        // fontShader and that page's texture.
        if (fontData.materials == null)
            fontData.materials = new Material[fontData.font.Pages.Length];


        if (fontData.materials[i] == null)
        {
            fontData.materials[i] = new Material(fontShader);
            fontData.materials[i].SetTexture("_MainTex", fontData.textures[i]);
            PPGraphicsCore.current.CorrectMaterialTextureOffset(fontData.materials[i], "_MainTex");
        }

        return fontData.materials[i];
    }
}
