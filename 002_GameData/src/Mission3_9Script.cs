/*
 * Ends the game. It reports sigurd_dead, plus champion when minDifficulty is above 0 and legend
 * when it is exactly 2. It then saves HasCompletedGame in PlayerPrefs and returns to comics_end.
 */
using UnityEngine;

public class Mission3_9Script : Script {

    public void CompleteGame() {
        AchievementManager.ReportAchievement("sigurd_dead");
        if (GameData.Save.Current.Progress.minDifficulty > 0) {
            AchievementManager.ReportAchievement("champion");
        }
        if (GameData.Save.Current.Progress.minDifficulty == 2) {
            AchievementManager.ReportAchievement("legend");
        }
        PlayerPrefs.SetInt("HasCompletedGame", 1);
        PlayerPrefs.Save();

        BattleScene.current.script.sceneToReturn = "comics_end";
    }
}
