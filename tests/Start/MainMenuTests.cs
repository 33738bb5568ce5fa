/*
 * Tests of the main menu scene, driven by Tap on named objects, with Host.log, PlayerPrefs and the
 * files in dataFolder as the observed results. Panels are shown and hidden through opacity
 * controllers, so a panel at opacity 1 is open and one at 0 is closed. Saved slots are prepared by
 * writing save files before the scene loads. Loading 'comics_start' or 'worldmap' leaves an error
 * line in the log, which the tests use to see which level a choice went to.
 */
using System.IO;
using System.Linq;
using GameData;
using RalteNex;
using UnityEngine;
using Xunit;

/// <summary>
/// The main menu as the start builds it, driven by taps: new games, slots, popups, languages and
/// cross-promotion.
/// </summary>
public class MainMenuTests : LevelTest
{
    /// <summary>
    /// Opacity of the named panel's controller: 1 means shown, 0 means hidden.
    /// </summary>
    static float Opacity(string panel)
    {
        return Find<PPOpacityController>(panel).opacity;
    }

    /// <summary>
    /// Writes a slot's save holding only player data before the menu loads, so the slot list has
    /// something to show.
    /// </summary>
    void SaveSlot(int slot, int gold, int level)
    {
        var player = new ElementaryDictionary { { "dateSaved", System.DateTime.Now }, { "gold", gold }, { "level", level } };
        SaveManager.current.Save(SaveManager.MakeSlotName(Save.Id, slot), new ElementaryDictionary { { "player", player } });
    }

    [Fact]
    public void StartWithoutSavesChoosesADifficultyForANewGame()
    {
        Load(MainMenuScreen.sceneName);
        // The cross-promotion button is absent because no promo manifest was configured.
        Assert.Null(Host.Find("CrossPromo"));
        Assert.Contains(PPSoundManager.current.GetComponentsInChildren<AudioSource>(), s => s.isPlaying && s.clip.name == "Title");

        Tap("Start");
        Assert.Equal(1f, Opacity("Difficulties"));
        Assert.Equal(0f, Opacity("StartBig"));
        Assert.NotNull(Host.Find("Difficulties/Fade"));
        // With no saves, Start opens the difficulty panel rather than the slot list. Hard gives
        // difficulty 2, and the new game is saved to slot 0 at once.
        Tap("Hard", 20);

        Assert.Equal(2, Save.Current.Progress.difficulty);
        Assert.True(File.Exists(Path.Combine(dataFolder, "0-Save.dat")));
        Assert.Contains("Analytics: NewGame difficulty=2", Host.log);
        Assert.Contains(Host.log, line => line.StartsWith("Error: Level 'comics_start'"));
    }

    [Fact]
    public void SavedSlotsShowTheirPlayerAndCanBeDeleted()
    {
        SaveSlot(1, 120, 3);
        Load(MainMenuScreen.sceneName);

        Tap("Start");
        Assert.Equal(1f, Opacity("Slots"));
        Assert.Equal("120", Find<PPTextMesh>("Slot1Gold").text);
        Assert.Equal("3", Find<PPTextMesh>("Slot1Level").text);
        // Deleting asks for confirmation. After yes, the file is gone, the delete button is
        // disabled and the slot offers a new game.
        Tap("Slot1Delete", 15);
        Tap("PromptYes", 15);
        Assert.False(File.Exists(Path.Combine(dataFolder, "1-Save.dat")));
        Assert.False(Find<PPSpriteButton>("Slot1Delete").IsEnabled);
        Assert.Equal(1f, Find<PPTextMesh>("Slot1New").opacity);

        // An empty slot opens the difficulty panel. Each Back returns one panel, ending at
        // StartBig with the slot panel's fade removed.
        Tap("Slot0");
        Assert.Equal(1f, Opacity("Difficulties"));
        Assert.Equal(0f, Opacity("Slots"));
        Tap("DifficultiesBack");
        Assert.Equal(1f, Opacity("Slots"));
        Tap("SlotsBack");
        Assert.Equal(1f, Opacity("StartBig"));
        Assert.Null(Host.Find("Slots/Fade"));
    }

    [Fact]
    public void TheScreenShowsWhatItsPanelsShowAndMarksButtonsBehindAPanel()
    {
        SaveSlot(1, 120, 3);
        Load(MainMenuScreen.sceneName);
        // View.Lines lists each visible object as its name, its content and its screen position.
        var before = View.Lines();
        Assert.Contains("StartLabel: \"Start\" at 512,444", before);
        Assert.Contains("Version: \"\" at 952,754", before);
        Assert.Contains("Settings: sprite button at 952,54", before);

        Tap("Start");
        var lines = View.Lines();
        Assert.Contains("Slot1Level: \"3\" at 472,424", lines);
        Assert.Contains("Slot1Gold: \"120\" at 552,424", lines);
        Assert.Contains("Slot0New: \"New game\" at 512,534", lines);
        // With the slot panel open, the settings button stays listed but is marked as taking no
        // tap, and hidden labels drop out of the list.
        Assert.Contains("Settings: sprite button at 952,54 (takes no tap)", lines);
        Assert.DoesNotContain(lines, line => line.StartsWith("StartLabel") || line.StartsWith("Slot0Level"));
    }

    [Fact]
    public void AUsedSlotContinuesAndANewGameBesideItAsksAboutTheTutorial()
    {
        SaveSlot(2, 10, 1);
        Load(MainMenuScreen.sceneName);
        Tap("Start");

        // Tapping a used slot continues it, heading for the world map.
        Tap("Slot2", 20);
        Assert.Contains(Host.log, line => line.StartsWith("Error: Level 'worldmap'"));
        // Starting a new game while another slot is in use asks about the tutorial. Easy is
        // difficulty 0, and answering no sets disableTutorial.
        Tap("Slot0");
        Tap("Easy", 15);
        Tap("PromptNo", 20);

        Assert.Equal(0, SaveManager.current.currentSlot);
        Assert.True(Save.Current.Progress.disableTutorial);
        Assert.Contains("Analytics: NewGame difficulty=0", Host.log);
        Assert.Contains(Host.log, line => line.StartsWith("Error: Level 'comics_start'"));
    }

    [Fact]
    public void CreditsSettingsPurchaseAndExit()
    {
        var purchases = 0;
        Game.PurchaseClicked += () => purchases++;
        Load(MainMenuScreen.sceneName);

        Tap("Credits", 15);
        Assert.NotNull(Host.Find("CreditsPopup(Clone)"));
        // Escape closes the credits popup.
        Host.KeyUp(KeyCode.Escape);
        Host.Frames(10);
        Assert.Null(Host.Find("CreditsPopup(Clone)"));
        Tap("Settings", 15);
        // Music and Sound are each tapped off: music volume becomes 0, and sound shows as 0% and
        // is stored as 0 in PlayerPrefs.
        Tap("Music");
        Tap("Sound");
        Assert.Equal("0%", Find<TextMesh>("SoundVolume").text);
        Tap("VolumeClose", 15);
        Tap("Purchase");
        // Exit sets the host's quit request.
        Tap("Exit");

        Assert.Equal(0f, PPSoundManager.current.musicVolume);
        Assert.Equal(0f, PlayerPrefs.GetFloat("SoundVolume", 1));
        Assert.Null(Host.Find("VolumePopup(Clone)"));
        Assert.Equal(1, purchases);
        Assert.True(Host.quitRequested);
    }

    [Fact]
    public void CrossPromotionShowsItsBannersAndOpensTheirPages()
    {
        CrossPromoManager.current.Configure(PromoManifest());
        Load(MainMenuScreen.sceneName);
        // The mail pulse animates its target's opacity until a banner is tapped. After the tap the
        // pulse is disabled and holds its opacity, the manifest version is kept under
        // PrevVersionKey, and the banner's page is opened.
        var pulse = Find<OpacityPulse>("PromoMail");
        Assert.True(pulse.enabled);
        var shown = pulse.target.opacity;
        Host.Frames(5);
        Assert.NotEqual(shown, pulse.target.opacity);

        Tap("CrossPromo", 15);
        Tap("BannerPlace0/Banner(Clone)");

        Assert.Contains("Analytics: CrossPromoTap", Host.log);
        Assert.False(pulse.enabled);
        var held = pulse.target.opacity;
        Host.Frames(5);
        Assert.Equal(held, pulse.target.opacity);
        Assert.Equal(2, PlayerPrefs.GetInt(CrossPromoManager.PrevVersionKey));
        Assert.Equal(new[] { "https://localhost/b" }, Host.openedUrls);
    }

    [Fact]
    public void AnotherLanguageReloadsTheMenuInIt()
    {
        Load(MainMenuScreen.sceneName);
        // The current language's button is disabled, so tapping English leaves the menu as it is.
        // Choosing Russian reloads the menu in that language.
        Assert.False(Find<PPSpriteButton>("English").IsEnabled);
        Assert.Equal(1f, Find<PPSprite>("LanguageSelect").opacity);

        Tap("English");
        Assert.Equal(MainMenuScreen.sceneName, Application.loadedLevelName);
        Tap("Russian", 30);

        Assert.Equal(SystemLanguage.Russian, Localization.currentLocale);
        Assert.Equal("Начать", Find<PPTextMesh>("StartLabel").text);
        Assert.False(Find<PPSpriteButton>("Russian").IsEnabled);
    }
}
