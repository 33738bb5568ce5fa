/*
 * Language chooser. On Start, every button is wired to OnTap; the button whose Tag matches the
 * current locale code is disabled, and the selection sprite is placed one unit further in z behind
 * it. Picking another language sets the locale and reloads the current scene, and close hides the
 * panel.
 */
using UnityEngine;

public class MainMenuLanguages : MonoBehaviour {
    public PPOpacityController opacityController;
    public PPSpriteButton[] buttons;
    public PPSpriteButton close;
    public PPSprite select;

    void Start() {
        close.Tap = OnCloseTap;
        foreach (var b in buttons) {
            b.Tap = OnTap;
            if (b.Tag == RalteNex.Localization.GetLocaleCode(RalteNex.Localization.currentLocale)) {
                b.IsEnabled = false;
                var pos = b.transform.position;
                pos.z += 1;
                select.transform.position = pos;
                select.opacity = 1;
            }
        }
    }

    void OnCloseTap(PPButtonBase button) {
        opacityController.opacity = 0;
    }

    void OnTap(PPButtonBase button) {
        var code = RalteNex.Localization.GetLocaleCode(RalteNex.Localization.currentLocale);
        if (code != button.Tag) {
            RalteNex.Localization.currentLocale = RalteNex.Localization.ResolveCode(button.Tag);
            Loader.LoadLevel(Application.loadedLevelName);
        }
    }
}
