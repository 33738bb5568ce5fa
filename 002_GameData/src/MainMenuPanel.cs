/*
 * Holds one start panel's opacity, logo, and its start, credits, exit and purchase buttons.
 */
using UnityEngine;

public class MainMenuPanel : MonoBehaviour {
    public PPOpacityController opacityController;
    public PPSprite logo;
    public PPButtonBase startButton;
    public PPButtonBase creditsButton;
    public PPButtonBase exitButton;
    public PPButtonBase purchaseButton;
}
