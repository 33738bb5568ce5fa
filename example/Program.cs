// The example: how a game calls the framework's parts that the game and the start leave aside. It
// sets the stand-in's folders as the start does (the example's Resources and StreamingAssets beside
// it), then, each once: loads a bitmap font from Resources/Fonts/TestSans.fnt with its blank page
// images, lays a bitmap label out left, centred and right and builds a dynamic-font label, plays a
// sound through an alias, fades a label out with a tween to its end, intersects rays, reads a file,
// answers a plugin callback, and draws debug labels and gizmos. One line is printed per result.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Cyotek.Drawing.BitmapFont;
using RalteNex;
using UnityEngine;

static class Program
{
    static int Main()
    {
        Application.dataPath = AppContext.BaseDirectory;
        Application.streamingAssetsPath = Path.Combine(AppContext.BaseDirectory, "StreamingAssets");
        Application.persistentDataPath = Path.Combine(Directory.GetCurrentDirectory(), "PersistentData");
        Host.resourceFolders.Add(Path.Combine(AppContext.BaseDirectory, "Resources"));
        Host.Logged += Console.WriteLine;

        // The font: its description from Resources, a page image for each page it names.
        var description = (TextAsset)Resources.Load("Fonts/TestSans", typeof(TextAsset));
        var parsed = BitmapFontLoader.LoadFontFromText(description.text, 0, 1);
        var pages = Array.ConvertAll(parsed.Pages, p => (Texture)new WWW("file://" + Path.Combine(Application.streamingAssetsPath, "Fonts", p.FileName)).texture);
        Console.WriteLine("BitmapFontLoader: {0} {1}, {2} glyphs, line height {3}, kerning Y-e {4}, pages {5}",
            parsed.FamilyName, parsed.FontSize, parsed.Characters.Count, parsed.LineHeight, parsed.GetKerning('Y', 'e'),
            string.Join(", ", parsed.Pages.Select((p, i) => p.FileName + " " + pages[i].width + "x" + pages[i].height)));
        var font = ScriptableObject.CreateInstance<PPBitmapFont>();
        font.fontShader = Shader.Find("Unlit/Transparent");
        font.fontData = new[] { new PPBitmapFontData { data = description, textures = pages } };

        var alignments = new[] { TextAlignment.Left, TextAlignment.Center, TextAlignment.Right };
        var labels = new PPTextLabel[alignments.Length];
        PPUnityTextLabel dynamicLabel = null;
        Host.Build(() =>
        {
            new GameObject("Camera").AddComponent<Camera>().gameObject.AddComponent<GUILayer>();
            for (int i = 0; i < labels.Length; i++)
            {
                labels[i] = new GameObject(alignments[i] + "Label").AddComponent<PPTextLabel>();
                labels[i].font = font;
                labels[i].alignment = alignments[i];
                labels[i].startText = "Yes";
            }
            dynamicLabel = new GameObject("DynamicLabel").AddComponent<PPUnityTextLabel>();
            dynamicLabel.font = (Font)Resources.Load("Fonts/Title+32", typeof(Font));
            dynamicLabel.startText = "Yes";
            dynamicLabel.startSize = 20;
        });
        Host.Frame();
        foreach (var label in labels)
        {
            var mesh = label.GetComponent<MeshFilter>().sharedMesh;
            Console.WriteLine("PPTextLabel \"{0}\" {1}: {2}, {3} submeshes", label.text, label.alignment, Extent(mesh), mesh.subMeshCount);
        }
        Console.WriteLine("PPUnityTextLabel \"{0}\" in {1} at size 20: {2}", dynamicLabel.text, dynamicLabel.font.name,
            Extent(dynamicLabel.GetComponent<MeshFilter>().sharedMesh));

        var click = ScriptableObject.CreateInstance<PPAudioClipAlias>();
        click.Sound = (AudioClip)Resources.Load("Sounds/click", typeof(AudioClip));
        click.Volume = 0.5f;
        click.Play();
        var played = Host.Find("One shot audio").GetComponent<AudioSource>();
        Console.WriteLine("PPAudioClipAlias: played {0} at volume {1}", played.clip.name, played.volume);

        PPDebug.DrawLabel("origin", Vector3.zero);
        PPDebug.AppendLabel("right", labels[2].transform);
        PPDebug.DrawBox(Vector3.zero, 25, 20, Color.red);
        PPGizmos.DrawBox(Vector3.zero, 25, 20);
        PPGizmos.DrawRect(new Rect(-1, -1, 2, 2), Vector3.zero, new Vector2(12.5f, 10));
        PPGizmos.DrawCross(Vector3.zero, 25, 20);
        PPGizmos.DrawArrow(Vector3.zero, new Vector3(25, 0, 0));
        Console.WriteLine("PPDebug, PPGizmos: labels, boxes, a rect, a cross and an arrow drawn (nothing to give back)");

        // The tween fades the left label out by its clock; at its end the animation-event helper
        // removes the label. The debug labels are laid out on every frame it runs.
        var fader = new GameObject("Fader").AddComponent<TimeControlledBehaviour>();
        var events = fader.gameObject.AddComponent<PPAnimationUtilities>();
        events.target = labels[0].gameObject;
        var seen = new List<string>();
        var ended = false;
        fader.AnimateTime(1, 0, 0.2f, a =>
        {
            labels[0].opacity = a.CurrentValue;
            seen.Add(a.CurrentValue.ToString("0.###"));
        }, a =>
        {
            events.DestroyTarget();
            ended = true;
        });
        while (!ended)
            Host.Frame();
        Console.WriteLine("AnimateTime: left label opacity {0}; then PPAnimationUtilities removed it: {1}", string.Join(" ", seen), labels[0] == null);
        PPDebug.ClearLabels();

        float t1, t2, t;
        Vector2 p1 = new Vector2(1, 1), d1 = new Vector2(2, 2), p2 = new Vector2(3, 0), d2 = new Vector2(-1, 1);
        PPGeometry.IntersectRays2D(p1, d1, p2, d2, out t1, out t2);
        Console.WriteLine("PPGeometry: rays {0}+t{1} and {2}+t{3} meet at {4} (t1 {5}, t2 {6})", p1, d1, p2, d2, p1 + d1 * t1, t1, t2);
        var rect = new Rect(0, 0, 4, 2);
        var d3 = new Vector2(1, 0);
        PPGeometry.IntersectRayRect2D(p1, d3, rect, out t);
        Console.WriteLine("PPGeometry: ray {0}+t{1} leaves the rect x {2} to {3}, y {4} to {5} at {6} (t {7})",
            p1, d3, rect.xMin, rect.xMax, rect.yMin, rect.yMax, p1 + d3 * t, t);

        var bytes = PPIO.ReadAllBytes(Path.Combine(Application.streamingAssetsPath, "hello.txt"));
        Console.WriteLine("PPIO: hello.txt, {0} bytes: {1}", bytes.Length, BitConverter.ToString(bytes));

        // A native plugin's answer comes back by id to the callback stored for it, taken once.
        UnityPluginManager.StoreCallback<Action<string>>("share", answer => Console.WriteLine(
            "UnityPluginManager: the share callback got \"{0}\" and is taken: {1}", answer, UnityPluginManager.ExtractCallback<Action<string>>("share") == null));
        UnityPluginManager.ExtractCallback<Action<string>>("share")("sent");
        return 0;
    }

    static string Extent(Mesh mesh)
    {
        return string.Format("x {0} to {1}, y {2} to {3}", mesh.vertices.Min(v => v.x), mesh.vertices.Max(v => v.x),
            mesh.vertices.Min(v => v.y), mesh.vertices.Max(v => v.y));
    }
}
