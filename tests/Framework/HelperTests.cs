/*
 * Each test calls a helper with small hand-worked inputs and checks the exact result. The numbers
 * in the comments below trace those results. The platform tests read the save folder, opened links
 * and the log from the test host set up by EngineTest.
 */
using System;
using System.IO;
using ObjectPool;
using RalteNex;
using UnityEngine;
using Xunit;

/// <summary>
/// Helpers: geometry, vector and string extensions, pooled references, plugin callbacks, the
/// save folder and links, file reading, and the debugging drawers.
/// </summary>
public class HelperTests : EngineTest
{
    [Fact]
    public void RaysMeetWhereBothParametersSayAndParallelOnesNever()
    {
        float t1, t2;

        // The first ray reaches (1.5,1.5) at t1 = 0.25 (1 + 0.25·2), and the second reaches the
        // same point at t2 = 1.5 (3 − 1.5, 0 + 1.5). The directions (1,2) and (−2,−4) are
        // parallel, so those rays never meet.
        Assert.True(PPGeometry.IntersectRays2D(new Vector2(1, 1), new Vector2(2, 2), new Vector2(3, 0), new Vector2(-1, 1), out t1, out t2));
        Assert.Equal(0.25f, t1);
        Assert.Equal(1.5f, t2);
        Assert.False(PPGeometry.IntersectRays2D(new Vector2(0, 0), new Vector2(1, 2), new Vector2(3, 0), new Vector2(-2, -4), out t1, out t2));
    }

    [Fact]
    public void ARayLeavesARectangleAtItsFarthestEdge()
    {
        var rect = new Rect(0, 0, 4, 2);
        float t;

        // The rectangle spans x 0 to 4 and y 0 to 2. From (1,1) going right, the ray leaves at x =
        // 4, so t = 3. From (5,1) going left, the far edge is x = 0, so t = 5. From y = −1 at
        // speed 0.5, y = 2 is reached at t = 6. From y = 4 going down, y = 0 is reached at t = 4.
        // A ray going away from the rectangle gives false and t = 0.
        Assert.True(PPGeometry.IntersectRayRect2D(new Vector2(1, 1), new Vector2(1, 0), rect, out t));
        Assert.Equal(3, t);
        Assert.True(PPGeometry.IntersectRayRect2D(new Vector2(5, 1), new Vector2(-1, 0), rect, out t));
        Assert.Equal(5, t);
        Assert.True(PPGeometry.IntersectRayRect2D(new Vector2(2, -1), new Vector2(0, 0.5f), rect, out t));
        Assert.Equal(6, t);
        Assert.True(PPGeometry.IntersectRayRect2D(new Vector2(3, 4), new Vector2(0, -1), rect, out t));
        Assert.Equal(4, t);
        Assert.False(PPGeometry.IntersectRayRect2D(new Vector2(6, 1), new Vector2(1, 0), rect, out t));
        Assert.Equal(0, t);
    }

    [Fact]
    public void VectorExtensionsWorkInTheXYPlane()
    {
        var a = new Vector3(3, 4, 7);
        var b = new Vector3(1, 2, 9);

        // Only x and y count: the distance is √(3²+4²) = 5, the dot product 3·1 + 4·2 = 11 and the
        // cross product 3·2 − 4·1 = 2. Normalizing scales x and y but keeps z at 7, and a vector
        // with zero x and y is left as it is.
        Assert.Equal(5, a.DistanceV2(new Vector3(0, 0, -5)));
        Assert.Equal(11, a.DotV2(b));
        Assert.Equal(2, a.CrossV2(b));
        Assert.Equal(5, a.LengthV2());
        Assert.Equal(new Vector3(0.6f, 0.8f, 7), a.NormalizeV2());
        Assert.Equal(new Vector3(0, 0, 7), new Vector3(0, 0, 7).NormalizeV2());
        // RotationRightV2 turns the x axis onto a's direction in the plane, (0.6,0.8). For (0,−2)
        // it turns the x axis to point straight down.
        Assert.Equal(new Vector3(0.6f, 0.8f, 0), a.RotationRightV2() * new Vector3(1, 0, 0));
        Assert.Equal(new Vector3(0, -1, 0), new Vector2(0, -2).RotationRight() * new Vector3(1, 0, 0));
    }

    [Fact]
    public void StringFallbacksAndPooledReferences()
    {
        Assert.Equal("x", string.Empty.IfEmpty("x"));
        // IfEmpty replaces only the empty string, while IfWhiteSpace also replaces blanks and
        // tabs.
        Assert.Equal(" ", " ".IfEmpty("x"));
        Assert.Equal("x", " \t".IfWhiteSpace("x"));
        Assert.Equal("a", "a".IfWhiteSpace("x"));

        var pooled = new Pooled();
        // Retain on a pooled object calls its own Retain, raising the count from 1 to 2, and
        // Release lowers it again. A string and null pass through unchanged.
        Assert.Same(pooled, Extensions.Retain(pooled));
        Assert.Equal(2, pooled.count);
        Extensions.Release(pooled);
        Assert.Equal(1, pooled.count);
        Assert.Equal("text", Extensions.Retain("text"));
        Extensions.Release("text");
        Assert.Null(Extensions.Retain<string>(null));
    }

    [Fact]
    public void PluginCallbacksAreTakenOnce()
    {
        var got = 0;
        UnityPluginManager.StoreCallback<Action<int>>("buy", x => got = x);
        // A callback stored under a null key leaves the one stored under "buy" untouched.
        UnityPluginManager.StoreCallback<Action<int>>(null, x => got = -1);
        UnityPluginManager.StoreCallback<Action>("other", () => { });

        // Extracting a callback removes it, so a second extract gives null. Asking for the wrong
        // delegate type throws InvalidCastException.
        UnityPluginManager.ExtractCallback<Action<int>>("buy")(5);
        Assert.Equal(5, got);
        Assert.Null(UnityPluginManager.ExtractCallback<Action<int>>("buy"));
        Assert.Throws<InvalidCastException>(() => UnityPluginManager.ExtractCallback<Action<int>>("other"));
    }

    [Fact]
    public void TheSaveFolderIsMadeAndOnlyWebLinksOpen()
    {
        var folder = PlatformUtilities.saveDataDirectory;

        // The save folder is the test's data folder with a trailing separator, and asking for it
        // creates it.
        Assert.Equal(dataFolder + Path.DirectorySeparatorChar, folder);
        Assert.True(Directory.Exists(folder));
        // Only http and https links are opened, and Host records them in order. mailto and file
        // links return false.
        Assert.True(PlatformUtilities.OpenUrl("https://example.org/a"));
        Assert.True(PlatformUtilities.OpenUrl("http://example.org/b"));
        Assert.False(PlatformUtilities.OpenUrl("mailto:someone@example.org"));
        Assert.False(PlatformUtilities.OpenUrl("file:///etc/hosts"));
        Assert.Equal(new[] { "https://example.org/a", "http://example.org/b" }, Host.openedUrls);

        // The é is written as UTF-8 by File and read back intact, and the bytes match exactly.
        File.WriteAllText(folder + "save.txt", "héllo\nworld");
        Assert.Equal("héllo\nworld", PPIO.ReadAllText(folder + "save.txt"));
        Assert.Equal(File.ReadAllBytes(folder + "save.txt"), PPIO.ReadAllBytes(folder + "save.txt"));
    }

    [Fact]
    public void DebugLabelsBoxesAndGizmosRunWithoutFaults()
    {
        // A camera with an orthographic size and a GUILayer exists before any label is drawn. The
        // test passes if the labels, boxes and gizmos log nothing over the frames before and after
        // ClearLabels.
        var cam = new GameObject("Camera").AddComponent<Camera>();
        cam.orthographicSize = 384;
        cam.gameObject.AddComponent<GUILayer>();
        var hero = new GameObject("Hero");

        PPDebug.DrawLabel("origin", Vector3.zero);
        PPDebug.AppendLabel("hp 10", hero.transform, Color.red);
        PPDebug.AppendLabel("mp 5", hero.transform);
        // A label with a null transform is part of the calls that must log nothing.
        PPDebug.AppendLabel("nobody", null);
        PPDebug.DrawBox(Vector3.zero, 2, 2, Color.red);
        PPGizmos.DrawBox(Vector3.zero, 2, 2);
        PPGizmos.DrawRect(new Rect(-1, -1, 2, 2), new Vector3(5, 0, 0), new Vector2(2, 1));
        PPGizmos.DrawCross(Vector3.zero, 2, 2);
        PPGizmos.DrawArrow(Vector3.zero, new Vector3(1, 1, 0));
        Host.Frames(2);
        PPDebug.ClearLabels();
        Host.Frame();

        Assert.Empty(Host.log);
    }

    sealed class Pooled : IPooledObject
    {
        /// <summary>
        /// The count starts at 1, so the first Retain takes it to 2.
        /// </summary>
        public int count = 1;

        public object Retain()
        {
            count++;
            return this;
        }

        public void Release()
        {
            count--;
        }
    }
}
