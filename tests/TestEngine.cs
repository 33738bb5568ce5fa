using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Puts the stand-in engine back to a fresh start of the player before each test: no objects, the
/// game's Resources, an empty data folder, and the static state of the game's code as first
/// loaded.
/// </summary>
public abstract class EngineTest
{
    protected readonly string dataFolder;

    static readonly Type[] StaticTypes =
    {
        typeof(RalteNex.Localization), typeof(RalteNex.PlatformUtilities), typeof(RalteNex.UnityPluginManager), typeof(PPSoundManager),
        typeof(PPTextMesh), typeof(GameData.Save), typeof(GameData.Achievements), typeof(AchievementManager), typeof(Game)
    };

    protected EngineTest()
    {
        dataFolder = Path.Combine(Path.GetTempPath(), "game-tests", Guid.NewGuid().ToString("N"));
        Restart();
    }

    /// <summary>
    /// A fresh start of the player over the same data folder.
    /// </summary>
    protected void Restart()
    {
        Host.Reset();
        Host.resourceFolders.Add(Path.Combine(AppContext.BaseDirectory, "Resources"));
        Host.resourceFolders.Add(Path.Combine(AppContext.BaseDirectory, "data", "Resources"));
        Application.persistentDataPath = dataFolder;
        Application.streamingAssetsPath = Path.Combine(dataFolder, "StreamingAssets");
        Application.systemLanguage = SystemLanguage.English;
        Application.platform = RuntimePlatform.LinuxPlayer;
        Screen.SetResolution(1024, 768, false);
        foreach (var type in StaticTypes)
            ResetStatics(type);
    }

    /// <summary>
    /// Puts the type's static fields back to the values they had before the first test ran;
    /// collections come back empty.
    /// </summary>
    protected static void ResetStatics(Type type)
    {
        foreach (var f in type.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic))
        {
            if (f.IsLiteral || f.IsInitOnly)
                continue;
            object initial;
            if (!initialValues.TryGetValue(f, out initial))
                initialValues[f] = initial = f.GetValue(null);
            f.SetValue(null, initial is ICollection ? Activator.CreateInstance(initial.GetType()) : initial);
        }
    }

    static readonly Dictionary<FieldInfo, object> initialValues = new Dictionary<FieldInfo, object>();
}
