/*
 * Screen of level buttons. Once loading finishes, each PPSpriteButton under levels is wired to
 * OnLevelTap and the loader hides. A negative button Index loads the scene named by Tag; otherwise
 * Tag starts a battle.
 */
using UnityEngine;
using System.Collections;

public class MainMenuSoundScreen : MonoBehaviour {
    public PPBackground background;
    public Transform levels;

    IEnumerator Start() {
        var loader = Loader.FinishLoading();
        while (PPTextureManager.current.isLoading || PPSoundManager.current.isLoading) {
            yield return null;
        }
        var levels = this.levels.GetComponentsInChildren<PPSpriteButton>();
        foreach (var l in levels) {
            l.Tap = OnLevelTap;
        }
        yield return loader.Hide();
    }

    void OnLevelTap(PPButtonBase button) {
        if (button.Index < 0) {
            Application.LoadLevel(button.Tag);
        }
        else {
            BattleScene.StartBattle(button.Tag);
        }
    }
}
