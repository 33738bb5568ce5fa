/*
 * Tests for text labels build each component inside Host.Build, run a frame so it starts, and then
 * inspect the mesh, materials and vertex colors it produced. The bitmap label uses the test font
 * from BitmapFontTests, whose glyphs lie on two pages. PPUnityTextLabel uses a dynamic font and
 * rebuilds when that font's texture changes. PPTextMesh replaces its TextMesh font with a sized
 * one on retina screens. StartLabel, Extent and XExtent are the shared helpers for setup and
 * measurement.
 */
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// Text labels: PPTextLabel and PPUnityTextLabel build their meshes from a bitmap or a dynamic
/// font, PPTextMesh dresses a TextMesh; all localize or fade as their controller says.
/// </summary>
public class TextLabelTests : EngineTest
{
    [Fact]
    public void BitmapLabelBuildsOneSubmeshPerPageFromLocalizedText()
    {
        var font = BitmapFontTests.MakeFont();
        PPOpacityController group = null;
        PPTextLabel label = null;
        Host.Build(() =>
        {
            group = new GameObject("Group").AddComponent<PPOpacityController>();
            label = new GameObject("Label").AddComponent<PPTextLabel>();
            label.font = font;
            // With isLocalized set, startText is a message key, so the label shows the localized
            // text.
            label.startText = "Common.Yes";
            label.isLocalized = true;
            label.alignment = TextAlignment.Left;
            label.startColor = Color.red;
            label.opacityController = group;
        });
        Host.Frame();

        var mesh = label.GetComponent<MeshFilter>().sharedMesh;
        var renderer = label.GetComponent<MeshRenderer>();
        Assert.Equal("Yes", label.text);
        // Three glyphs give twelve vertices, four for each quad.
        Assert.Equal(12, mesh.vertices.Length);
        Assert.Equal(new Vector3(0, -22, 0), mesh.vertices[0]);
        Assert.Equal(new Vector3(10, -2, 0), mesh.vertices[2]);
        Assert.Equal(7, mesh.vertices[4].x);
        Assert.Equal(25, mesh.vertices.Max(v => v.x));
        Assert.Equal(new Vector2(0, 0.375f), mesh.uv[0]);
        Assert.Equal(2, mesh.subMeshCount);
        // Submesh 0 holds the page-0 glyphs, the second and third letters, and submesh 1 holds the
        // first letter on page 1; both index into one vertex array kept in text order.
        Assert.Equal(new[] { 4, 5, 6, 4, 6, 7, 8, 9, 10, 8, 10, 11 }, mesh.GetTriangles(0));
        Assert.Equal(new[] { 0, 1, 2, 0, 2, 3 }, mesh.GetTriangles(1));
        Assert.Equal(new[] { font.GetPageMaterial(0), font.GetPageMaterial(1) }, renderer.sharedMaterials);
        Assert.Equal(new Color32(255, 0, 0, 255), mesh.colors32[5]);

        // The group's opacity scales the vertex alpha, 0.5 × 255 rounding to 128, and at zero the
        // renderer is switched off instead.
        group.opacity = 0.5f;
        Assert.Equal(128, mesh.colors32[11].a);
        group.opacity = 0;
        Assert.False(renderer.enabled);
    }

    [Fact]
    public void BitmapLabelAlignsOnTheMeasuredExtentWithKerning()
    {
        var label = StartLabel<PPTextLabel>(l =>
        {
            l.font = BitmapFontTests.MakeFont();
            l.startText = "Yes";
        });

        // Yes measures 25 wide, so centered it spans ±12.5 and right aligned it ends at 0.
        Assert.Equal(new[] { -12.5f, 12.5f }, Extent(label, TextAlignment.Center, "Yes"));
        Assert.Equal(new[] { -25f, 0f }, Extent(label, TextAlignment.Right, "Yes"));
        // s alone is 7 wide, and since it lies only on page 0 the renderer keeps just that page's
        // material.
        Assert.Equal(new[] { -3.5f, 3.5f }, Extent(label, TextAlignment.Center, "s"));
        var renderer = label.GetComponent<MeshRenderer>();
        Assert.Equal(new[] { label.font.GetPageMaterial(0) }, renderer.sharedMaterials);
        // Ys measures 18; the extent comes from glyph advances and the kerning of the pair, not
        // from adding single-letter widths.
        Assert.Equal(new[] { -18f, 0f }, Extent(label, TextAlignment.Right, "Ys"));

        // Text that is only whitespace leaves no mesh and no materials.
        label.text = " ";
        Assert.Null(label.GetComponent<MeshFilter>().sharedMesh);
        Assert.Empty(renderer.sharedMaterials);
    }

    [Fact]
    public void UnityLabelBuildsAtItsSizeAndRebuildsWithTheFontTexture()
    {
        var font = new Font("Arial");
        var label = StartLabel<PPUnityTextLabel>(l =>
        {
            l.font = font;
            l.startText = "Yes";
            l.startSize = 20;
        });

        var mesh = label.GetComponent<MeshFilter>().sharedMesh;
        // At size 20, Yes is 36 wide and centered by default.
        Assert.Equal(new[] { -18f, 18f }, XExtent(mesh));
        Assert.Equal(new Vector3(-18, 16, 0), mesh.vertices[0]);
        Assert.Equal(new Vector3(-6, -4, 0), mesh.vertices[2]);
        Assert.Same(font.material, label.GetComponent<MeshRenderer>().sharedMaterial);

        label.alignment = TextAlignment.Right;
        font.RequestCharactersInTexture("No", 20);
        // After the alignment change and the font texture update, the rebuilt mesh is right
        // aligned, with Yes still 36 wide.
        Assert.Equal(new[] { -36f, 0f }, XExtent(mesh));
        label.text = "No";
        // Replacing the text rebuilds at once: No is 24 wide.
        Assert.Equal(new[] { -24f, 0f }, XExtent(mesh));

        label.color = Color.black;
        Assert.Equal(new Color32(0, 0, 0, 255), mesh.colors32[0]);
        // Scale multiplies x, so No's 24 becomes 48.
        label.scale = new Vector2(2, 1);
        Assert.Equal(new[] { -48f, 0f }, XExtent(mesh));
        label.offset = new Vector2(0, 10);
        // Offset moves every vertex: 16 + 10 = 26.
        Assert.Equal(26, mesh.vertices[0].y);
    }

    [Fact]
    public void BitmapLabelTakesColorScaleAndOffsetSetBeforeAndAfterStart()
    {
        var label = StartLabel<PPTextLabel>(l =>
        {
            l.font = BitmapFontTests.MakeFont();
            l.startText = "Yes";
            l.alignment = TextAlignment.Left;
            l.startColor = Color.red;
            l.startScale = new Vector2(2, 2);
            l.startOffset = new Vector2(5, 5);
            // These values are set after the start values and win over them, so the first mesh is
            // unscaled and not moved.
            l.color = Color.clear;
            l.scale = Vector2.one;
            l.offset = Vector2.zero;
        });

        var mesh = label.GetComponent<MeshFilter>().sharedMesh;
        Assert.Equal(new Vector3(0, -22, 0), mesh.vertices[0]);
        Assert.Equal(25, mesh.vertices.Max(v => v.x));
        Assert.Equal(new Color32(0, 0, 0, 255), mesh.colors32[0]);

        label.color = Color.red;
        Assert.Equal(new Color32(255, 0, 0, 255), mesh.colors32[0]);
        label.scale = new Vector2(2, 2);
        // Scale 2 doubles the extent from 25 to 50.
        Assert.Equal(50, mesh.vertices.Max(v => v.x));
        label.offset = new Vector2(5, 5);
        // With scale 2 and offset (5,5), vertex 0 goes from y -22 to -44 and then up 5 to -39, and
        // from x 0 to 5.
        Assert.Equal(new Vector3(5, -39, 0), mesh.vertices[0]);
    }

    [Fact]
    public void TextMeshTakesTheDoubleSizedFontOfItsFamilyOnARetinaScreen()
    {
        // The test expects a 2048 by 1536 screen to count as retina and to use the font named for
        // twice the 16 size, with characterSize halved to 0.5.
        Screen.SetResolution(2048, 1536, true);
        PPOpacityController group = null;
        PPTextMesh text = null;
        TextMesh textMesh = null;
        Host.Build(() =>
        {
            group = new GameObject("Group").AddComponent<PPOpacityController>();
            text = new GameObject("Text").AddComponent<PPTextMesh>();
            text.isLocalized = true;
            text.opacityController = group;
            textMesh = text.GetComponent<TextMesh>();
            textMesh.text = "Common.Ok";
            textMesh.font = new Font("Title+");
            textMesh.fontSize = 16;
            textMesh.fontStyle = FontStyle.Bold;
        });
        // Before the first frame the text is fully transparent.
        Assert.Equal(0, textMesh.color.a);
        group.opacity = 0.5f;
        Host.Frame();

        Assert.Equal("OK", text.text);
        Assert.Equal("Title+32", textMesh.font.name);
        // Once the sized font is in use, fontSize and fontStyle go back to the font's own, zero
        // and Normal.
        Assert.Equal(0, textMesh.fontSize);
        Assert.Equal(FontStyle.Normal, textMesh.fontStyle);
        Assert.Equal(0.5f, textMesh.characterSize);
        Assert.Same(textMesh.font.material, text.GetComponent<MeshRenderer>().sharedMaterial);
        Assert.Equal(0.5f, textMesh.color.a);

        text.opacity = 0.5f;
        // The text's own opacity multiplies the group's: 0.5 × 0.5 = 0.25.
        Assert.Equal(0.25f, textMesh.color.a);
        group.opacity = 0;
        Assert.False(text.GetComponent<MeshRenderer>().enabled);
    }

    [Fact]
    public void TextMeshWarnsOfAMissingSizedFontAndKeepsItsOwn()
    {
        var text = StartLabel<PPTextMesh>(t =>
        {
            t.textMesh.font = new Font("Title+");
            t.textMesh.fontSize = 16;
        });

        // Without retina the wanted font is Title+16; it does not exist, so a warning is logged
        // and the TextMesh keeps its font, size and character size.
        Assert.Equal("Title+", text.textMesh.font.name);
        Assert.Equal(16, text.textMesh.fontSize);
        Assert.Equal(1, text.textMesh.characterSize);
        Assert.Equal(new[] { "Warning: Text: font Title+16 is missing!" }, Host.log);
    }

    /// <summary>
    /// Creates the component inside Host.Build so that setUp runs before Start, then runs one frame
    /// so it starts and builds its mesh.
    /// </summary>
    static T StartLabel<T>(System.Action<T> setUp) where T : Component
    {
        T label = null;
        Host.Build(() =>
        {
            label = new GameObject("Text").AddComponent<T>();
            setUp(label);
        });
        Host.Frame();
        return label;
    }

    static float[] Extent(PPTextLabel label, TextAlignment alignment, string text)
    {
        label.alignment = alignment;
        // Assigning empty text before the new text makes each call a real change, even when the
        // same text is measured again.
        label.text = string.Empty;
        label.text = text;
        return XExtent(label.GetComponent<MeshFilter>().sharedMesh);
    }

    static float[] XExtent(Mesh mesh)
    {
        return new[] { mesh.vertices.Min(v => v.x), mesh.vertices.Max(v => v.x) };
    }
}
