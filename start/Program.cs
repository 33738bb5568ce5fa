// The start: the host's part of the engine for this game, and no more. It sets the stand-in's
// folders (data under the working directory, the game's Resources beside the start), registers the
// levels and prefabs, loads level 0 (or the level named on the command line), and then reads typed
// input: "tap <object>" presses and releases at that object's screen point, "escape" releases the
// Escape key, "show" prints what the screen shows, a number runs that many frames. The log and
// every level change are printed.
using System;
using System.IO;
using UnityEngine;

static class Program
{
    static int Main(string[] args)
    {
        Application.dataPath = AppContext.BaseDirectory;
        Application.streamingAssetsPath = Path.Combine(AppContext.BaseDirectory, "StreamingAssets");
        Application.persistentDataPath = Path.Combine(Directory.GetCurrentDirectory(), "PersistentData");
        Host.resourceFolders.Add(Path.Combine(AppContext.BaseDirectory, "Resources"));
        Host.Logged += Console.WriteLine;
        Host.LevelLoaded += name => Console.WriteLine("[level] " + name);
        Levels.crossPromoManifestUrl = "file://" + Path.Combine(Application.streamingAssetsPath, "CrossPromo", "manifest.json");
        Levels.Register();

        Application.LoadLevel(args.Length > 0 ? args[0] : Host.levels[0]);
        Host.Frame();
        var urls = 0;
        string line;
        while (!Host.quitRequested && (line = Console.ReadLine()) != null)
        {
            line = line.Trim();
            int frames;
            if (int.TryParse(line, out frames))
                Host.Frames(frames);
            else if (line.StartsWith("tap "))
                Tap(line.Substring(4).Trim());
            else if (line == "escape")
            {
                Host.KeyUp(KeyCode.Escape);
                Host.Frame();
            }
            else if (line == "show")
                View.Lines().ForEach(Console.WriteLine);
            else if (line.Length > 0)
                Console.WriteLine("Type: tap <object>, escape, show, or a number of frames.");
            for (; urls < Host.openedUrls.Count; urls++)
                Console.WriteLine("[url] " + Host.openedUrls[urls]);
        }
        if (Host.quitRequested)
            Console.WriteLine("[quit]");
        return 0;
    }

    static void Tap(string name)
    {
        var go = Host.Find(name);
        if (go == null)
            Console.WriteLine("No active object named " + name);
        else
            Host.Tap(Host.ScreenPoint(go));
    }
}
