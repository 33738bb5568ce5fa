/*
 * Tests of the start-up levels, built on LevelTest. A scene is loaded and a fixed number of frames
 * is run, then the active level, the loader's opacity and Host.log are checked. The splash reaches
 * the main menu through the loader overlay, which first covers the screen, then fades out and is
 * destroyed. The Android entry level logs Unity's paths and goes straight to the loader.
 */
using System.IO;
using RalteNex;
using UnityEngine;
using Xunit;

/// <summary>
/// Boot: the splash, the loader screen and the loader overlay take the game to the main menu.
/// </summary>
public class BootTests : LevelTest
{
    [Fact]
    public void TheSplashLeadsThroughTheLoaderToTheMainMenu()
    {
        Levels.crossPromoManifestUrl = PromoManifest();
        // Puts the locale folder first among the resource folders, so the localization files are
        // found there.
        Host.resourceFolders.Insert(0, Path.Combine(System.AppContext.BaseDirectory, "data", "Locales"));
        Load(Host.levels[0], 1);
        var splash = Find<PPBackgroundArea>("SplashBackground");
        // The splash area is 4/3 of twice 384 plus 2, about 1026 wide, and 770 high: two more in
        // each direction than the menu background checked at the end.
        Assert.Equal(new Vector2(2 * 384 * 4f / 3 + 2, 770), splash.size);
        Assert.Null(Localization.GetLocaleCode(SystemLanguage.Japanese));
        // After 88 frames the splash is still showing. Six more frames reach the main menu with
        // the loader fully opaque.
        Host.Frames(88);
        Assert.Equal("splash", Application.loadedLevelName);

        Host.Frames(6);
        Assert.Equal(MainMenuScreen.sceneName, Application.loadedLevelName);
        Assert.Equal(1f, Find<LoaderMain>("LoaderMain(Clone)").opacityController.opacity);
        Assert.Contains("Analytics: session started", Host.log);
        Assert.True(Social.localUser.authenticated);
        Assert.True(CrossPromoManager.current.isConfigured);

        // Thirty more frames let the loader fade out and be destroyed.
        Host.Frames(30);
        Assert.Null(Host.Find("LoaderMain(Clone)"));
        Assert.True(Host.Find("Start") != null);
        Assert.True(Host.Find("CrossPromo") != null);
        Assert.Equal(new Vector2(2 * 384 * 4f / 3, 768), Find<PPBackgroundArea>("MenuBackground").size);
        Assert.DoesNotContain(Host.log, line => line.StartsWith("Exception") || line.StartsWith("Error"));
    }

    [Fact]
    public void TheLoaderFadesInLoadsAndFadesOut()
    {
        Load("loader", 3);
        Host.Frames(30);
        Loader.LoadLevel("levels");
        Host.Frame();
        var loader = Find<Loader>("Loader(Clone)");
        Host.Frames(4);
        // Four frames after the call the loader is mid-fade while the old scene is still loaded.
        // The new level appears six frames later.
        Assert.InRange(loader.opacityController.opacity, 0.01f, 0.99f);
        Assert.Equal(MainMenuScreen.sceneName, Application.loadedLevelName);

        Host.Frames(6);
        Assert.Equal("levels", Application.loadedLevelName);
        // FinishLoading returns the loader already on screen. Five frames later its opacity is
        // 2/3, with its background at 0.75.
        Assert.Same(loader, Loader.FinishLoading());
        Host.Frames(5);
        Assert.Equal(0.75f, loader.background.opacity, 4);
        Assert.Equal(2f / 3, loader.opacityController.opacity, 4);
        Host.Frames(30);
        // Unity's bool conversion of a destroyed object is false, so this checks that the loader
        // was destroyed.
        Assert.False(loader);
        // With no loader left, FinishLoading makes a new one, fully opaque a frame later, without
        // changing the level.
        var made = Loader.FinishLoading();
        Host.Frame();
        Assert.Equal(1f, made.opacityController.opacity);
        Assert.Equal("levels", Application.loadedLevelName);
    }

    [Fact]
    public void TheAndroidEntryLogsItsPathsAndGoesToTheLoader()
    {
        Load("android", 2);

        Assert.Equal(new[] { "started!", Application.dataPath, Application.streamingAssetsPath, Application.persistentDataPath }, Host.log);
        Assert.Equal("loader", Application.loadedLevelName);
    }
}
