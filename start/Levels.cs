// The start: the levels this part of the game loads by name, built from the game's components as
// the engine's scenes hold them. Level 0 is the splash; android is the Android entry scene. Levels
// the game names that this part does not hold (worldmap, comics_start, comics_end, demo_end) stay
// unregistered.
using UnityEngine;

public static class Levels
{
    /// <summary>
    /// The cross-promotion manifest's url, the setting the loader's scene holds.
    /// </summary>
    public static string crossPromoManifestUrl;

    /// <summary>
    /// Prefabs.Register runs first so the loaders and popups exist before any level asks for them;
    /// Battles.Register then adds its own prefabs and the three battle levels.
    /// </summary>
    public static void Register()
    {
        Prefabs.Register();
        Host.RegisterLevel("splash", Splash);
        Host.RegisterLevel("loader", LoaderLevel);
        // The Android entry level builds only its entry object, without a camera.
        Host.RegisterLevel("android", () => Scene.Object("AndroidEntry").AddComponent<LoaderScreenAndroid>());
        Host.RegisterLevel(MainMenuScreen.sceneName, MainMenu);
        Host.RegisterLevel("levels", LevelList);
        Battles.Register();
    }

    static void Splash()
    {
        var camera = Scene.Object("Camera");
        Scene.Camera(camera, true);
        // The splash component sits on the camera object itself, and its background is the
        // camera's child at z 200.
        var splash = camera.AddComponent<LoaderDalvetraScreen>();
        splash.background = Scene.Object("SplashBackground", camera.transform, 0, 0, 200).AddComponent<PPBackgroundArea>();
    }

    static void LoaderLevel()
    {
        Scene.Camera(Scene.Object("Camera"), true);
        // The url is copied when the level is built, so it has to be set on Levels before the
        // loader level loads; a later change does not reach an existing screen.
        Scene.Object("LoaderScreen").AddComponent<LoaderScreen>().crossPromoManifestUrl = crossPromoManifestUrl;
    }

    static void MainMenu()
    {
        Scene.Camera(Scene.Object("Camera"), true);
        var menu = Scene.Object("MainMenu").AddComponent<MainMenuScreen>();
        var root = menu.transform;
        menu.background = Scene.Object("MenuBackground", root, 0, 0, 200).AddComponent<PPBackgroundArea>();
        // The background component is added switched off.
        menu.background.enabled = false;

        var start = Scene.Panel("StartBig", root, 50, 1, false);
        // The start panel is built inactive, with its four buttons 60 units apart, from Start at y
        // 60 down to Exit at -120.
        start.gameObject.SetActive(false);
        menu.startBig = start.gameObject.AddComponent<MainMenuPanel>();
        menu.startBig.opacityController = start;
        menu.startBig.logo = Scene.Sprite("Logo", start.transform, 0, 220, "logo");
        menu.startBig.startButton = Scene.Button<PPSpriteButton>("Start", start.transform, 0, 60, "MainMenu.Start");
        menu.startBig.creditsButton = Scene.Button<PPSpriteButton>("Credits", start.transform, 0, 0, "MainMenu.Credits");
        menu.startBig.purchaseButton = Scene.Button<PPSpriteButton>("Purchase", start.transform, 0, -60, "MainMenu.Purchase");
        menu.startBig.exitButton = Scene.Button<PPSpriteButton>("Exit", start.transform, 0, -120, "MainMenu.Exit");

        // Slots and difficulties start inactive; the language flags do not.
        menu.slots = Slots(root);
        menu.difficulties = Difficulties(root);
        menu.languages = Languages(root);

        menu.settingsButton = Scene.Button<PPSpriteButton>("Settings", root, 440, -330, "MainMenu.Settings");
        // The language button gets no text key, unlike the settings button.
        menu.languageButton = Scene.Button<PPSpriteButton>("Language", root, 440, -270);
        var social = Scene.Panel("SocialNetworks", root, 0, 1, false);
        menu.socialNetworksOpacity = social;
        menu.socialButton = Scene.Button<PPSpriteButton>("Social", social.transform, -440, -270);

        var promo = Scene.Object("CrossPromoGroup", root, -440, -330);
        menu.crossPromoTransform = promo.transform;
        menu.crossPromoButton = Scene.Button<PPSpriteButton>("CrossPromo", promo.transform, 0, 0, "MainMenu.CrossPromo");
        // Of the two news markers only the normal one pulses at first; the mail one is built with
        // its pulse disabled.
        menu.crossPromoNewsNormal = Pulse("PromoNews", promo.transform, true);
        menu.crossPromoNewsMail = Pulse("PromoMail", promo.transform, false);

        // The version text starts as ?, with a BundleVersion component holding that text.
        var version = Scene.Text("Version", root, 440, 370, "?");
        version.gameObject.AddComponent<BundleVersion>().textMesh = version;

        menu.volumePopup = VolumePopup(root);
        // Both popups are prototypes under the menu root.
        menu.crossPromoPopup = CrossPromoPopup(root);
    }

    static MainMenuSlots Slots(Transform root)
    {
        var panel = Scene.Panel("Slots", root, 20, 0, true);
        panel.gameObject.SetActive(false);
        var slots = panel.gameObject.AddComponent<MainMenuSlots>();
        slots.opacityController = panel;
        // The back button sits under the three slots, at y -240.
        slots.backButton = Scene.Button<PPSpriteButton>("SlotsBack", panel.transform, 0, -240, "MainMenu.Back");
        slots.slots = new MainMenuSlot[3];
        for (int i = 0; i < 3; i++)
        {
            // Slots stand 110 apart: 150, 40 and -70 for indexes 0, 1 and 2.
            var slot = slots.slots[i] = Scene.Object("SlotView" + i, panel.transform, 0, 150 - 110 * i).AddComponent<MainMenuSlot>();
            slot.index = i;
            slot.button = Scene.Button<PPSpriteButton>("Slot" + i, slot.transform, 0, 0);
            slot.button.componentReference = slot;
            slot.deleteButton = Scene.Button<PPSpriteButton>("Slot" + i + "Delete", slot.transform, 200, 0, "MainMenu.Delete");
            slot.deleteButton.componentReference = slot;
            // Every slot's delete button starts disabled, and both of its buttons point back at
            // the slot through componentReference.
            slot.deleteButton.IsEnabled = false;
            slot.newGame = Scene.Text("Slot" + i + "New", slot.transform, 0, 0, "MainMenu.NewGame", true);
            slot.continueGame = Scene.Panel("Slot" + i + "Continue", slot.transform, 0, 0, false);
            slot.level = Scene.Text("Slot" + i + "Level", slot.continueGame.transform, -40, 0, string.Empty);
            slot.gold = Scene.Text("Slot" + i + "Gold", slot.continueGame.transform, 40, 0, string.Empty);
        }
        return slots;
    }

    static MainMenuDifficulties Difficulties(Transform root)
    {
        var panel = Scene.Panel("Difficulties", root, 20, 0, true);
        panel.gameObject.SetActive(false);
        var difficulties = panel.gameObject.AddComponent<MainMenuDifficulties>();
        difficulties.opacityController = panel;
        var names = new[] { "Easy", "Normal", "Hard", "DifficultiesBack" };
        difficulties.buttons = new PPSpriteButton[names.Length];
        for (int i = 0; i < names.Length; i++)
        {
            // Buttons go down 100 at a time from y 120, with keys from MainMenu.Easy to
            // MainMenu.DifficultiesBack; Easy, Normal and Hard get indexes 0, 1 and 2 and the back
            // button gets -1.
            var button = difficulties.buttons[i] = Scene.Button<PPSpriteButton>(names[i], panel.transform, 0, 120 - 100 * i, "MainMenu." + names[i]);
            button.buttonIndex = i < 3 ? i : -1;
        }
        // Hard is the button at index 2; its text is the first PPTextMesh among its children,
        // inactive ones included, and the skull icon goes 100 units to its left.
        difficulties.hardButton = difficulties.buttons[2];
        difficulties.hardText = difficulties.hardButton.GetComponentsInChildren<PPTextMesh>(true)[0];
        difficulties.hardIcon = Scene.Sprite("HardIcon", difficulties.hardButton.transform, -100, 0, "skull");
        return difficulties;
    }

    /// <summary>
    /// The language flags, shown in a corner of the menu.
    /// </summary>
    static MainMenuLanguages Languages(Transform root)
    {
        var panel = Scene.Panel("Languages", root, 30, 1, false);
        var languages = panel.gameObject.AddComponent<MainMenuLanguages>();
        languages.opacityController = panel;
        languages.buttons = new PPSpriteButton[2];
        // English sits at x 270 and Russian at 440, with the close button further left at 100, all
        // on the row y 330.
        languages.buttons[0] = Scene.Button<PPSpriteButton>("English", panel.transform, 270, 330);
        // Each flag carries its language code as its tag: en for English, ru for Russian.
        languages.buttons[0].buttonTag = "en";
        languages.buttons[1] = Scene.Button<PPSpriteButton>("Russian", panel.transform, 440, 330);
        languages.buttons[1].buttonTag = "ru";
        languages.close = Scene.Button<PPSpriteButton>("LanguagesClose", panel.transform, 100, 330);
        languages.select = Scene.Sprite("LanguageSelect", panel.transform, 0, 0, "select");
        // The selection marker is created but invisible at opacity 0.
        languages.select.opacity = 0;
        return languages;
    }

    static OpacityPulse Pulse(string name, Transform parent, bool enabled)
    {
        // Each pulse sits at 60, 20 from the group and drives an opacity controller on its own
        // object.
        var pulse = Scene.Object(name, parent, 60, 20).AddComponent<OpacityPulse>();
        pulse.target = pulse.gameObject.AddComponent<PPOpacityController>();
        pulse.enabled = enabled;
        return pulse;
    }

    /// <summary>
    /// The settings popup's prototype, kept inactive until the menu copies it.
    /// </summary>
    static SettingsVolumePopup VolumePopup(Transform root)
    {
        var popup = Scene.Prototype(Prefabs.Popup<SettingsVolumePopup>("VolumePopup"), root);
        // Music and sound buttons sit at x -100, each with its percentage label at x 100 on the
        // same row, 40 above and below the centre.
        Scene.Set(popup, "_musicButton", Scene.Button<PPSpriteButton>("Music", popup.transform, -100, 40, "MainMenu.Music"));
        Scene.Set(popup, "_soundButton", Scene.Button<PPSpriteButton>("Sound", popup.transform, -100, -40, "MainMenu.Sound"));
        Scene.Set(popup, "_closeButton", Scene.Button<PPSpriteButton>("VolumeClose", popup.transform, 0, -160, "Common.Ok"));
        Scene.Set(popup, "_musicLabel", Scene.Text("MusicVolume", popup.transform, 100, 40, string.Empty).textMesh);
        Scene.Set(popup, "_soundLabel", Scene.Text("SoundVolume", popup.transform, 100, -40, string.Empty).textMesh);
        return popup;
    }

    static CrossPromoPopup CrossPromoPopup(Transform root)
    {
        var popup = Scene.Prototype(Prefabs.Popup<CrossPromoPopup>("CrossPromoPopup"), root);
        var banner = Scene.Button<PPButton>("Banner", popup.transform, 0, 0);
        // The banner is a 600 by 120 button with a mesh renderer, kept inactive as the prototype
        // for banners.
        banner.size = new Vector2(600, 120);
        banner.gameObject.AddComponent<MeshRenderer>();
        banner.gameObject.SetActive(false);
        Scene.Set(popup, "_bannerPrototype", banner);
        var containers = new Transform[2];
        for (int i = 0; i < containers.Length; i++)
            containers[i] = Scene.Object("BannerPlace" + i, popup.transform, 0, 120 - 160 * i).transform;
        Scene.Set(popup, "_bannerContainers", containers);
        Scene.Set(popup, "_closeButton", Scene.Button<PPSpriteButton>("PromoClose", popup.transform, 0, -260, "Common.Ok"));
        return popup;
    }

    /// <summary>
    /// The test screen listing levels: a negative index loads the level its tag names, others start
    /// that battle. Its background scrolls; a toggle hides and shows the list.
    /// </summary>
    static void LevelList()
    {
        Scene.Camera(Scene.Object("Camera"), true);
        // The list screen is a MainMenuSoundScreen whose background is a PPBackground scrolled by
        // BackgroundUVScroll at 0.05 along x only.
        var screen = Scene.Object("LevelList").AddComponent<MainMenuSoundScreen>();
        screen.background = Scene.Object("LevelsBackground", screen.transform, 0, 0, 200).AddComponent<PPBackground>();
        var scroll = screen.background.gameObject.AddComponent<BackgroundUVScroll>();
        scroll.background = screen.background;
        scroll.speed = new Vector2(0.05f, 0);
        screen.levels = Scene.Object("LevelButtons", screen.transform).transform;
        // Buttons stand 80 apart from y 200, and each tag is the level name. Battle levels keep
        // their position as their index, so mainmenu and splash get -1, battle 2, battle_demo 3
        // and battle_final 4.
        var levels = new[] { "mainmenu", "splash", "battle", "battle_demo", "battle_final" };
        for (int i = 0; i < levels.Length; i++)
        {
            var button = Scene.Button<PPSpriteButton>(levels[i], screen.levels, 0, 200 - 80 * i);
            button.buttonTag = levels[i];
            button.buttonIndex = levels[i].StartsWith("battle") ? i : -1;
        }
        var toggle = Scene.Button<PPButton>("Toggle", screen.transform, 440, 330).gameObject.AddComponent<Disabler>();
        toggle.disables = new[] { screen.levels.gameObject };
    }
}
