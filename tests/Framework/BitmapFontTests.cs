/*
 * Most tests read the TestSans.fnt description under the test output's data folder. MakeFont wraps
 * that one description in three PPBitmapFont variants. The platform test then changes Screen's
 * resolution and Application.platform between calls, so the variant chosen by GetFontData and
 * GetPageMaterial can be seen to change.
 */
using System;
using System.IO;
using Cyotek.Drawing.BitmapFont;
using RalteNex;
using UnityEngine;
using Xunit;

/// <summary>
/// Bitmap fonts: BitmapFontLoader reads a BMFont text description, and PPBitmapFont picks the
/// variant for the platform and makes one material per texture page.
/// </summary>
public class BitmapFontTests : EngineTest
{
    static readonly string fontFile = Path.Combine(AppContext.BaseDirectory, "data", "Resources", "Fonts", "TestSans.fnt");

    [Fact]
    public void ReadsADescriptionFile()
    {
        var font = BitmapFontLoader.LoadFontFromFile(fontFile);

        Assert.Equal("Test Sans", font.FamilyName);
        Assert.Equal(32, font.FontSize);
        Assert.True(font.Bold);
        Assert.Equal(string.Empty, font.Charset);
        Assert.Equal(new Padding(4, 1, 2, 3), font.Padding);
        Assert.Equal(new Vector2(1, 2), font.Spacing);
        Assert.Equal(36, font.LineHeight);
        Assert.Equal(29, font.BaseHeight);
        Assert.Equal(new IntVector2(64, 32), font.TextureSize);
        // Each page prints as its id followed by its file name in brackets.
        Assert.Equal(new[] { "0 (test sans_0.png)", "1 (test sans_1.png)" }, Array.ConvertAll(font.Pages, p => p.ToString()));
        var y = font.Characters['Y'];
        Assert.Equal(new IntRect(0, 0, 10, 20), y.Bounds);
        Assert.Equal(new Vector2(1, 2), y.Offset);
        Assert.Equal(11, y.XAdvance);
        Assert.Equal(1, y.TexturePage);
        Assert.Equal(15, y.Channel);
        Assert.Equal(-1, font.Characters['e'].Offset.x);
        // Kerning is kept per ordered pair: Y followed by e gives -2, and e followed by Y gives
        // nothing.
        Assert.Equal(-2, font.GetKerning('Y', 'e'));
        Assert.Equal(0, font.GetKerning('e', 'Y'));
    }

    [Fact]
    public void ScalesTheMetricsAndTheExtraSpacingButNotTheTexturePixels()
    {
        // At half scale the metrics halve: the width goes from 10 to 5, height 20 to 10, offset
        // (1,2) to (0.5,1), kerning -2 to -1, line height 36 to 18 and base 29 to 14.5. The
        // advance of 11 comes out as 6, and the texture bounds stay at 10 by 20 pixels.
        var font = BitmapFontLoader.LoadFontFromText(File.ReadAllText(fontFile), 1, 0.5f);

        var y = font.Characters['Y'];
        Assert.Equal(6, y.XAdvance);
        Assert.Equal(5, y.Width);
        Assert.Equal(10, y.Height);
        Assert.Equal(new Vector2(0.5f, 1), y.Offset);
        Assert.Equal(new IntRect(0, 0, 10, 20), y.Bounds);
        Assert.Equal(-1, font.GetKerning('Y', 'e'));
        Assert.Equal(18, font.LineHeight);
        Assert.Equal(14.5f, font.BaseHeight);
    }

    [Fact]
    public void RefusesAnUnknownFormat()
    {
        Directory.CreateDirectory(dataFolder);
        var file = Path.Combine(dataFolder, "font.xml");
        File.WriteAllText(file, "<?xml version=\"1.0\"?>\n<font>\n</font>\n");

        // An XML description, even a well-formed one, is refused with InvalidOperationException.
        Assert.Throws<InvalidOperationException>(() => BitmapFontLoader.LoadFontFromFile(file));
    }

    [Fact]
    public void PicksTheVariantForThePlatformAndMakesOneMaterialPerPage()
    {
        var font = MakeFont();
        var standard = font.fontData[0];
        var retina = font.fontData[1];

        // At the default resolution the untagged variant is picked, with the file's line height of
        // 36.
        Assert.Equal(36, font.GetFontData().LineHeight);
        var page1 = font.GetPageMaterial(1);
        Assert.Same(standard.textures[1], page1.GetTexture("_MainTex"));
        Assert.Same(font.fontShader, page1.shader);
        // A page's material is made once and the same one is returned again, while the retina
        // variant has none until it is first picked.
        Assert.Same(page1, font.GetPageMaterial(1));
        Assert.Same(standard.textures[0], font.GetPageMaterial(0).GetTexture("_MainTex"));
        Assert.Null(retina.materials);

        Screen.SetResolution(2048, 1536, true);
        // At 2048x1536 the retina variant, at scale 2, is picked and its line height doubles to
        // 72.
        Assert.Equal(72, font.GetFontData().LineHeight);
        Assert.Same(retina.textures[0], font.GetPageMaterial(0).GetTexture("_MainTex"));

        Application.platform = RuntimePlatform.WindowsPlayer;
        // With the platform set to WindowsPlayer the retina variant still wins at 2048x1536. Only
        // at 1024x768 is the Windows variant picked.
        Assert.Same(retina.font, font.GetFontData());
        Screen.SetResolution(1024, 768, true);
        var windows = font.GetFontData();
        Assert.Same(font.fontData[2].font, windows);
        // The Windows variant's materials shift the texture by half a texel of its 64x32 page,
        // while retina's have no shift.
        Assert.Equal(new Vector2(0.5f / 64, 0.5f / 32), font.GetPageMaterial(0).GetTextureOffset("_MainTex"));
        Assert.Equal(Vector2.zero, retina.materials[0].GetTextureOffset("_MainTex"));
    }

    /// <summary>
    /// The test font in three variants: untagged, for retina screens (at twice the scale) and
    /// for Windows.
    /// </summary>
    internal static PPBitmapFont MakeFont()
    {
        var text = (TextAsset)Resources.Load("Fonts/TestSans", typeof(TextAsset));
        var font = ScriptableObject.CreateInstance<PPBitmapFont>();
        font.fontShader = Shader.Find("Unlit/Transparent");
        // The tests index this array directly, so the order is untagged, retina, then Windows.
        font.fontData = new[]
        {
            new PPBitmapFontData { data = text, textures = new Texture[] { new Texture2D(64, 32), new Texture2D(64, 32) } },
            new PPBitmapFontData { data = text, scale = 2, platformTags = new[] { "retina" }, textures = new Texture[] { new Texture2D(128, 64), new Texture2D(128, 64) } },
            new PPBitmapFontData { data = text, platformTags = new[] { "WindowsPlayer" }, textures = new Texture[] { new Texture2D(64, 32), new Texture2D(64, 32) } }
        };
        return font;
    }
}
