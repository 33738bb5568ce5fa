/*
 * Holds the difficulty popup's opacity, its buttons, and the hard option's button, text and icon.
 */
using UnityEngine;

public class MainMenuDifficulties : MonoBehaviour {
    public PPOpacityController opacityController;
    public PPSpriteButton[] buttons;
    public PPSpriteButton hardButton;
    public PPTextMesh hardText;
    public PPSprite hardIcon;
}
