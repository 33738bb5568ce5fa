using System.IO;
using UnityEngine;

/// <summary>
/// Runs levels and prefabs as the start registers them, and taps their objects as the start does.
/// </summary>
public abstract class LevelTest : EngineTest, System.IDisposable
{
    protected LevelTest()
    {
        Levels.crossPromoManifestUrl = null;
        Levels.Register();
    }

    /// <summary>
    /// Nothing the engine called threw.
    /// </summary>
    public void Dispose()
    {
        Xunit.Assert.DoesNotContain(Host.log, line => line.StartsWith("Exception"));
    }

    protected void Load(string level, int frames = 30)
    {
        Application.LoadLevel(level);
        Host.Frames(frames);
    }

    /// <summary>
    /// A press and release at the object's screen point, then frames for what it starts.
    /// </summary>
    protected void Tap(string name, int frames = 10)
    {
        var go = Host.Find(name);
        Xunit.Assert.True(go != null, name + " is not in the level");
        Host.Tap(Host.ScreenPoint(go));
        Host.Frames(frames);
    }

    protected static T Find<T>(string name) where T : Component
    {
        var go = Host.Find(name);
        return go == null ? null : go.GetComponent<T>();
    }

    /// <summary>
    /// A cross-promotion manifest in the data folder, with one banner.
    /// </summary>
    protected string PromoManifest()
    {
        Directory.CreateDirectory(dataFolder);
        var path = Path.Combine(dataFolder, "promo.json");
        File.WriteAllText(path, "{\"version\":2,\"banners\":[{\"id\":\"b\",\"image\":\"b.png\",\"urls\":[\"mailto:x\",\"https://localhost/b\"]}]}");
        return "file://" + path;
    }
}
