/*
 * Holds the save-slot popup's opacity, back button and slot rows.
 */
using UnityEngine;

public class MainMenuSlots : MonoBehaviour {
    public PPOpacityController opacityController;
    public PPSpriteButton backButton;
    public MainMenuSlot[] slots;
}
