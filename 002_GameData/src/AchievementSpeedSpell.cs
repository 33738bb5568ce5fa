/*
 * Counts spell uses up to 10 in the save, storing on each increase, and reports the "speed"
 * achievement as uses over 10.
 */
using UnityEngine;

public class AchievementSpeedSpell : MonoBehaviour {
	private const int Usages = 10;

	public void OnSpellConsume() {
		if (GameData.Save.Current.Progress.speedUsed < Usages) {
			GameData.Save.Current.Progress.speedUsed += 1;
			GameData.Save.Current.Store();
		}
		AchievementManager.ReportAchievement("speed", GameData.Save.Current.Progress.speedUsed >= Usages ? 1f : GameData.Save.Current.Progress.speedUsed / (float)Usages);
	}
}
