/*
 * Turns gameplay events into achievement reports: counters in the save's progress data are raised
 * and stored, then passed to AchievementManager as fractions of a target, while CheckVariables
 * counts learned abilities from save variables.
 */
namespace Braveland {
	using RalteNex;

	public static class AchievmentHelper {
		public const int ChestsToPick = 3;
		public const int SkillsToLearn = 2;
		public const string FireRainClassName = "FireRain";
		public const int UnitsToInspire = 100;
		public const int FireArrowDamageToDeal = 1000;

		public static void PickChest() {
			// common achievement
			if (GameData.Save.Current.Progress.chestsPicked < ChestsToPick) {
				GameData.Save.Current.Progress.chestsPicked += 1;
				GameData.Save.Current.Store();
			}
			AchievementManager.ReportAchievement("chest");

			// achievement 3 chests
			if (GameData.Save.Current.Progress.chestsPicked < ChestsToPick) {
				AchievementManager.ReportAchievement("chest_3", GameData.Save.Current.Progress.chestsPicked / (float)ChestsToPick);
			} else {
				AchievementManager.ReportAchievement("chest_3");
			}
		}

		public static void CheckVariables() {
			var learned = 0;
			var variables = GameData.Save.Current.Variables.Data;
			// An ability counts as learned when its flag name reads true among the save variables.
			for (var i = 0; i < GameData.Flags.Abilities.Length; i++) {
				if (variables.Bool(GameData.Flags.Abilities[i])) {
					learned++;
				}
			}

			// one skill
			if (learned > 0) {
				AchievementManager.ReportAchievement("skill_1");
			}

			// two skills
			if (learned >= SkillsToLearn) {
				AchievementManager.ReportAchievement("skill_2");
			} else {
				AchievementManager.ReportAchievement("skill_2", learned / (float)SkillsToLearn);
			}

			// all skills
			if (learned >= GameData.Flags.Abilities.Length) {
				AchievementManager.ReportAchievement("skill_3");
			} else {
				AchievementManager.ReportAchievement("skill_3", learned / (float)GameData.Flags.Abilities.Length);
			}
		}

		public static void UnitsInspired(int count) {
			if (count <= 0) {
				return;
			}
			if (GameData.Save.Current.Progress.unitsInspired < UnitsToInspire) {
				// The whole count is added while under the target, so the stored total may pass
				// 100; e.g. 95 + 10 gives 105, which is reported as 1.
				GameData.Save.Current.Progress.unitsInspired += count;
				GameData.Save.Current.Store();
			}
			AchievementManager.ReportAchievement("inspiration", GameData.Save.Current.Progress.unitsInspired < UnitsToInspire ? GameData.Save.Current.Progress.unitsInspired / (float)UnitsToInspire : 1f);
		}

		public static void FireArrowDamage(int value) {
			if (value <= 0) {
				return;
			}
			// Same pattern as UnitsInspired with a target of 1000 damage; e.g. 250 dealt reports
			// 0.25.
			if (GameData.Save.Current.Progress.fireArrowDamageDealt < FireArrowDamageToDeal) {
				GameData.Save.Current.Progress.fireArrowDamageDealt += value;
				GameData.Save.Current.Store();
			}
			AchievementManager.ReportAchievement("fire_arrow", GameData.Save.Current.Progress.fireArrowDamageDealt < FireArrowDamageToDeal ? GameData.Save.Current.Progress.fireArrowDamageDealt / (float)FireArrowDamageToDeal : 1f);
		}
	}
}
