/*
 * One save-slot row. On Start, a player whose DateSaved is not DateTime.MinValue enables delete,
 * swaps the new-game label for the continue view and shows gold and level. ClearSlot restores the
 * empty look after a deletion.
 */
using UnityEngine;
using System;
using GameData;

public class MainMenuSlot : MonoBehaviour {
    public int index;
    public PPSpriteButton button;
    public PPSpriteButton deleteButton;
    public PPTextMesh newGame;
    public PPOpacityController continueGame;
    public PPTextMesh level;
    public PPTextMesh gold;

    void Start() {
        var player = Save.PeekPlayerAtSlot(index);
        if (player != null && player.DateSaved != DateTime.MinValue) {
            deleteButton.IsEnabled = true;
            newGame.opacity = 0;
            continueGame.opacity = 1;
            gold.text = player.Gold.ToString();
            level.text = player.Level.ToString();
        }
    }

    public void ClearSlot() {
        newGame.opacity = 1;
        continueGame.opacity = 0;
        deleteButton.IsEnabled = false;
    }
}
