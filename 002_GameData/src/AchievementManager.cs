/*
 * Records achievement progress in the local store and forwards completed achievements to Unity's
 * Social platform. Initialize runs once and authenticates when a platform is active; the callback
 * runs OnInitialized, which after sign-in loads the platform's achievements once and re-sends
 * those the local store holds as complete but the platform lacks.
 */
using System;
using UnityEngine;
using UnityEngine.SocialPlatforms;

public static class AchievementManager {
	private static bool initialized;
	/// <summary>
	/// Lets the platform sync run at most once, even if authentication repeats.
	/// </summary>
	private static bool initializedCalled;

	/// <summary>
	/// When null, local ids are used as platform ids.
	/// </summary>
	public static Func<string, string> ResolveId;
	public static Action<bool> Authenticated;

	public static void Initialize() {
		if (initialized) {
			return;
		}
		initialized = true;
		if (Social.Active == null) {
			OnInitialized();
		} else {
			Authenticate(true);
		}
	}

	public static void Authenticate(bool silent) {
		Social.localUser.Authenticate(OnAuthenticate);
	}

	public static void ReportAchievement(string id, float progress) {
		// A false result from the local store stops the call before anything is saved or reported.
		if (!GameData.Achievements.Current.AddAchievement(id, progress)) {
			return;
		}
		GameData.Achievements.Current.Save();
		if (Social.localUser.authenticated) {
			// report achievement here
			double realProgress;
			// Progress is clamped to 0..100 percent, e.g. 0.35 becomes 35.0; only exactly 100 is
			// sent, so partial progress stays local.
			if (progress >= 1f) {
				realProgress = 100.0;
			} else if (progress <= 0f) {
				realProgress = 0.0;
			} else {
				realProgress = progress * 100.0;
			}
			
			if (realProgress == 100.0) {
				Social.ReportProgress(DoResolveId(id), realProgress, success => {});
			}
		}
	}

	public static void ReportAchievement(string id) {
		ReportAchievement(id, 1f);
	}

	private static string DoResolveId(string id) {
		return ResolveId != null ? ResolveId(id) : id;
	}

	private static void OnAuthenticate(bool success) {
		OnInitialized();
		if (Authenticated != null) {
			Authenticated(success);
		}
	}

	private static void OnInitialized() {
		if (initializedCalled) {
			return;
		}
		initializedCalled = true;
		if (Social.localUser.authenticated) {
			Social.LoadAchievements(achievements => {
				ReportMissingAchievements(achievements);
			});
		}
	}

	private static void ReportMissingAchievements(IAchievement[] achievements) {
		if (achievements == null || !Social.localUser.authenticated) {
			return;
		}

		var data = GameData.Achievements.Current.data;
		foreach (var achievementData in data) {
			var achievementId = achievementData.id;
			var realId = DoResolveId(achievementId);
			bool foundAchievement = false;
			float realPercent;
			for (int i = achievements.Length - 1; i >= 0; --i) {
				if (achievements[i].completed || achievements[i].percentCompleted >= 100.0) {
					realPercent = 100;
				} else if (achievements[i].percentCompleted <= 0.0) {
					realPercent = 0;
				} else {
					realPercent = (float)achievements[i].percentCompleted;
				}
				if (achievements[i].id == realId) {
					// A platform entry at or above local progress times 100 counts as current;
					// e.g. local 1.0 against platform 40 does not, nor does having no matching id
					// at all, so 100 is reported below.
					if (Mathf.Approximately(realPercent, achievementData.progress * 100f) || realPercent > achievementData.progress * 100f) {
						foundAchievement = true;
					}
					break;
				}
			}
			if (!foundAchievement) {
				double realProgress;
				if (achievementData.progress >= 1f) {
					realProgress = 100.0;
				} else if (achievementData.progress <= 0f) {
					realProgress = 0.0;
				} else {
					realProgress = achievementData.progress * 100.0;
				}
				
				if (realProgress == 100.0) {
					Social.ReportProgress(realId, realProgress, success => {});
				}
			}
		}
	}
}
