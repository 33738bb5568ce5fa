/*
 * Drives the main menu scene. Start fits the background to the screen, wires the slot, difficulty
 * and settings buttons, shows the start panel and sets up cross-promotion. It hides the loader
 * only once textures and sounds have loaded. The start button opens the difficulty popup when no
 * slot holds a saved game, and the slot popup otherwise. From the slot popup, a filled slot
 * continues on worldmap, while an empty one leads to difficulty choice, which stores a new game
 * and loads comics_start. Popups are shown and hidden by setting their opacity and adding or
 * removing a fade.
 */
using System;
using UnityEngine;
using System.Collections;
using RalteNex;
using GameData;

public class MainMenuScreen : MonoBehaviour {
    public const string sceneName = "mainmenu";

    public PPBackgroundArea background;

    public MainMenuSlots slots;
    public MainMenuDifficulties difficulties;
    public MainMenuLanguages languages;
    public MainMenuPanel startBig;
    public MainMenuPanel startSmall;
    public MainMenuPanel startSmallTrial; // для демо-версии под андроид
    public PPButtonBase settingsButton;
    public PPButtonBase facebookButton;
    public PPButtonBase twitterButton;
    public PPOpacityController vkButtonOpacity;
    public PPButtonBase vkButton;
    public PPSprite languageIcon;
    public PPButtonBase languageButton;
    public TextMesh languageText;

    public PPButtonBase crossPromoButton;
    public Transform crossPromoTransform;
    public OpacityPulse crossPromoNewsNormal;
    public OpacityPulse crossPromoNewsMail;

    public SettingsVolumePopup volumePopup;
    public CrossPromoPopup crossPromoPopup;
	public PPButtonBase socialButton;
	public PPOpacityController socialNetworksOpacity;

    // Use this for initialization
    IEnumerator Start() 
	{
        PPSoundManager.current.PlayMusic("Music/Title", true);


		
        var cam = PPGraphicsCore.current.camera;
        // Fraction of the image's width shown: the screen aspect divided by 1364/768, capped at 1
        // and centred. E.g. aspect 4/3 gives 1024/1364 ≈ 0.75, so UVs run from 0.125 to 0.875;
        // wider screens show the full image.
        var width = Mathf.Min(cam.aspect * 768 / 1364, 1);
        background.uvArea = new Rect(0.5f * (1 - width), 0, width, 1);
        background.size = new Vector2(2 * cam.orthographicSize * cam.aspect, 2 * cam.orthographicSize);
        background.enabled = true;
        
        // need to run enabled for all popups to autoconfigure themselves
        difficulties.gameObject.SetActive(true);
        slots.gameObject.SetActive(true);
        
        // The loader is obtained here but Hide is yielded only at the end, after loading has
        // finished.
        var loader = Loader.FinishLoading();

        slots.backButton.Tap = OnSlotBackTap;
        foreach (var s in slots.slots) {
            s.button.Tap = OnSlotTap;
            s.deleteButton.Tap = OnSlotDeleteTap;
        }
        foreach (var b in difficulties.buttons) {
            b.Tap = OnDifficultyTap;
        }

        var isMobile = false;
        if (isMobile) {
	        if (Game.IsTrial) {
	            EnablePanel(startSmallTrial);
	        }
	        else {
            	EnablePanel(startSmall);
            }
        }
        else {
            EnablePanel(startBig);
        }

        Destroy(languageButton.gameObject);
        settingsButton.Tap = OnSettingsTap;

		// Hidden till better times
		socialNetworksOpacity.opacity = 0;
        Destroy(socialButton.gameObject);

        // связь с баннерной системой
        if (CrossPromoManager.current.isConfigured) {
            // When the camera is smaller than its original size, the promo button shrinks by the
            // same ratio, e.g. 288/384 gives 0.75; larger cameras keep scale 1.
            var ratio = cam.orthographicSize / PPGraphicsCore.current.originalCameraSize;
            if (ratio < 1) {
                crossPromoTransform.transform.localScale = new Vector3(ratio, ratio, 1);
            }
            crossPromoButton.Tap = OnCrossPromoTap;
            StartCoroutine(CheckPromo());
        }
        else {
            Destroy(crossPromoButton.gameObject);
        }

        yield return null;
        // Unused textures are unloaded one frame after setup; the loader then waits until nothing
        // is still loading.
        PPTextureManager.current.UnloadUnusedTextures();
        while (PPTextureManager.current.isLoading || PPSoundManager.current.isLoading) {
            yield return null;
        }
        yield return loader.Hide();
    }

    void OnApplicationPause(bool pauseStatus) {
    }
    
    /// <summary>
    /// Activates a start panel, wires its buttons and scales its logo. The scale is the camera's
    /// orthographic size over the original, or a fixed 0.75 for the trial panel; e.g. 432/384 gives
    /// 1.125. The scale multiplies the logo's current scale.
    /// </summary>
    void EnablePanel(MainMenuPanel panel) {
        panel.gameObject.SetActive(true);
        var camera = Camera.main;
        panel.startButton.Tap = OnStartTap;
        panel.creditsButton.Tap = OnCreditsTap;
        // A purchase button is optional per panel.
        if (panel.purchaseButton != null) {
            panel.purchaseButton.Tap = Game.OnPurchaseTap;
        }
        panel.exitButton.Tap = button => {
		    Application.Quit();
		};
        var ratio = 1.0f;
        if (panel != startSmallTrial) {
            var currentHeight = camera.orthographicSize;
            var baseHeight = PPGraphicsCore.current.originalCameraSize;
            if (!Mathf.Approximately(currentHeight, baseHeight)) {
                ratio = currentHeight / baseHeight;
            }
        }
        else {
            ratio = 0.75f;
        }
        panel.logo.transform.localScale *= ratio;
    }

    /// <summary>
    /// Waits for the promo manager to finish loading. It then either opens the promo popup at once
    /// or, if there are new banners, switches the button's pulse from normal to mail.
    /// </summary>
    IEnumerator CheckPromo() {
        var promo = CrossPromoManager.current;
        while (promo.isLoading) yield return null;
        if (promo.shouldShow) {
            var popup = (CrossPromoPopup)Instantiate(crossPromoPopup, new Vector3(0, 0, 10), Quaternion.identity);
            popup.gameObject.SetActive(true);
        }
        else if (promo.hasNewBanners == true) {
            crossPromoNewsNormal.enabled = false;
            crossPromoNewsMail.enabled = true;
        }
    }

    /// <summary>
    /// A slot counts as used only if it has a player whose DateSaved is not DateTime.MinValue. With
    /// no used slot, slot 0 is selected and reloaded and the difficulty popup opens; otherwise the
    /// slot popup opens.
    /// </summary>
    void OnStartTap(PPButtonBase button) {
        var playerFound = false;
        for (int i = 0; i < 3; ++i) {
            var p = Save.PeekPlayerAtSlot(i);
            if (p != null && p.DateSaved != DateTime.MinValue) {
                playerFound = true;
                break;
            }
        }
        if (!playerFound) {
            SaveManager.current.currentSlot = 0;
            SaveManager.current.ReloadSlotData();
            difficulties.opacityController.opacity = 1;
            Popup.AddFade(difficulties.transform);
        }
        else {
            slots.opacityController.opacity = 1;
            Popup.AddFade(slots.transform);
        }

	    var isMobile = false;
        if (isMobile) {
	        if (Game.IsTrial) {
	            startSmallTrial.opacityController.opacity = 0;
	        }
	        else {
            	startSmall.opacityController.opacity = 0;
            }
        }
        else {
            startBig.opacityController.opacity = 0;
        }
    }

    void OnCreditsTap(PPButtonBase button) {
        CreditsPopup.Create(10);
    }

    void OnSettingsTap(PPButtonBase button) {
        var vp = (SettingsVolumePopup)Instantiate(volumePopup, new Vector3(0, 0, 10), Quaternion.identity);
        vp.gameObject.SetActive(true);
    }

    void OnFacebookTap(PPButtonBase button) {
        AchievementManager.ReportAchievement("social");
        var opened = RalteNex.PlatformUtilities.OpenUrl("https://www.facebook.com/pages/tordevio/145132549014745");
        if (!opened) {
            opened = RalteNex.PlatformUtilities.OpenUrl("http://www.facebook.com/pages/tordevio/145132549014745");
        }
    }

    void OnTwitterTap(PPButtonBase button) {
        AchievementManager.ReportAchievement("social");
        var opened = RalteNex.PlatformUtilities.OpenUrl("https://twitter.com/TordeVio");
        if (!opened) {
            opened = RalteNex.PlatformUtilities.OpenUrl("http://twitter.com/TordeVio");
        }
    }

    void OnVKTap(PPButtonBase button) {
        AchievementManager.ReportAchievement("social");
        var url = "http://vk.com/tordevio";
        RalteNex.PlatformUtilities.OpenUrl(url);
    }

    void OnCrossPromoTap(PPButtonBase button) {
        StatisticsManager.current.LogCrossPromoTap();
        crossPromoNewsNormal.enabled = true;
        crossPromoNewsMail.enabled = false;
        var p = (CrossPromoPopup)Instantiate(crossPromoPopup, new Vector3(0, 0, 10), Quaternion.identity);
        p.gameObject.SetActive(true);
    }

    /// <summary>
    /// The button's ComponentReference must be its MainMenuSlot. The slot is selected and reloaded;
    /// a slot with no player swaps the slot popup for the difficulty popup, and any other slot
    /// loads worldmap.
    /// </summary>
    void OnSlotTap(PPButtonBase button) {
        var slot = (MainMenuSlot)button.ComponentReference;
        SaveManager.current.currentSlot = slot.index;
        SaveManager.current.ReloadSlotData();
        if (Save.PeekPlayerAtSlot(slot.index) == null) {
            difficulties.opacityController.opacity = 1;
            slots.opacityController.opacity = 0;
            Popup.AddFade(difficulties.transform);
            Popup.RemoveFade(slots.transform);
        }
        else {
            Loader.LoadLevel("worldmap");
        }
    }

    /// <summary>
    /// Shows the start panel again and hides the slot popup.
    /// </summary>
    void OnSlotBackTap(PPButtonBase button) {
        var isMobile = false;
        if (isMobile) {
	        if (Game.IsTrial) {
	            startSmallTrial.opacityController.opacity = 1;
	        }
	        else {
            	startSmall.opacityController.opacity = 1;
            }
        }
        else {
            startBig.opacityController.opacity = 1;
        }
        Popup.RemoveFade(slots.transform);
        slots.opacityController.opacity = 0;
    }

    void OnSlotDeleteTap(PPButtonBase button) {
        StartCoroutine(DeleteCoroutine(button));
    }

    /// <summary>
    /// Polls the prompt each frame until it is destroyed, and a "yes" event seen on any frame
    /// counts as confirmation. On yes, null is saved under the slot's save name, the data is
    /// reloaded and the slot row is reset.
    /// </summary>
    IEnumerator DeleteCoroutine(PPButtonBase button) {
        var popup = PromptPopup.Create(10, Localization.GetMessage("MainMenu.SlotDeletePrompt"));
        var yes = false;
        while (popup) {
            if (popup.currentEvent == "yes") {
                yes = true;
            }
            yield return null;
        }
        if (yes) {
            var slot = (MainMenuSlot)button.ComponentReference;
            SaveManager.current.Save(SaveManager.MakeSlotName("Save", slot.index), null);
            SaveManager.current.ReloadSlotData();
            slot.ClearSlot();
        }
    }

    /// <summary>
    /// Index -1 returns to the slot popup, and other indices are difficulty levels. If any slot
    /// already holds a saved game, the player is asked about the tutorial first; otherwise the new
    /// game is stored, logged and comics_start loads at once.
    /// </summary>
    void OnDifficultyTap(PPButtonBase button) {
        if (button.Index == -1) {
            slots.opacityController.opacity = 1;
            difficulties.opacityController.opacity = 0;
            Popup.AddFade(slots.transform);
            Popup.RemoveFade(difficulties.transform);
        }
        else {
            var hasSlots = false;
            for (var i = 0; i < 3; ++i) {
                var p = Save.PeekPlayerAtSlot(i);
                if (p != null && p.DateSaved != DateTime.MinValue) {
                    hasSlots = true;
                    break;
                }
            }
            if (hasSlots) {
                // promp to set the tutorial
                StartCoroutine(PromptTutorialCoroutine(button));
            }
            else {
                // directly start
                Save.Current.Progress.InitializeDifficulty(button.Index);
                Save.Current.Store();
                StatisticsManager.current.LogNewGame(button.Index);
                Loader.LoadLevel("comics_start");
            }
        }
    }

    /// <summary>
    /// Polls like DeleteCoroutine. The difficulty is stored once the prompt closes, and the
    /// tutorial is disabled unless "yes" was seen.
    /// </summary>
    IEnumerator PromptTutorialCoroutine(PPButtonBase button) {
        var popup = PromptPopup.Create(10, Localization.GetMessage("MainMenu.TutorialPrompt"));
        var yes = false;
        while (popup) {
            if (popup.currentEvent == "yes") {
                yes = true;
            }
            yield return null;
        }
        Save.Current.Progress.InitializeDifficulty(button.Index);
        Save.Current.Progress.disableTutorial = !yes;
        Save.Current.Store();
        StatisticsManager.current.LogNewGame(button.Index);
        Loader.LoadLevel("comics_start");
    }

    void OnLanguageTap(PPButtonBase button) {
        languages.opacityController.opacity = 1;
    }

    void OnDestroy() {
        PPTextureManager.current.IncrementBatch();
    }
}
