/*
 * Tests for achievements use the engine's local social platform as the place reports are sent.
 * AchievementManager.Initialize signs the local user in and sends the finished achievements the
 * platform lacks. ReportAchievement records progress in Achievements.Current, which is saved to
 * Achievements.dat. AchievmentHelper updates the save's progress counters and reports their
 * progress toward each target.
 */
using System.IO;
using System.Linq;
using Braveland;
using GameData;
using UnityEngine;
using UnityEngine.SocialPlatforms;
using Xunit;

/// <summary>
/// Achievements: progress from 0 to 1 is kept in a file of its own, and a finished achievement is
/// sent to the engine's local platform once the user is signed in.
/// </summary>
public class AchievementTests : EngineTest
{
    /// <summary>
    /// Reads the platform's achievements right after the call, as the local platform answers at
    /// once, and returns the one with this id or null.
    /// </summary>
    static IAchievement Sent(string id)
    {
        IAchievement[] loaded = null;
        Social.LoadAchievements(a => loaded = a);
        return loaded.FirstOrDefault(a => a.id == id);
    }

    [Fact]
    public void ReportsAreKeptAndFinishedOnesSent()
    {
        AchievementManager.Initialize();

        AchievementManager.ReportAchievement("chest_3", 0.5f);
        // A lower report does not lower the kept progress, so 0.4 after 0.5 leaves 0.5; a report
        // without a value completes the achievement.
        AchievementManager.ReportAchievement("chest_3", 0.4f);
        AchievementManager.ReportAchievement("chest");
        Host.Frame();

        Assert.True(File.Exists(Path.Combine(dataFolder, "Achievements.dat")));
        Assert.Equal(0.5f, Achievements.Current.data.Single(a => a.id == "chest_3").progress);
        // Partial progress stays local; only a finished achievement is sent, at 100 percent.
        Assert.Null(Sent("chest_3"));
        Assert.True(Sent("chest").completed);
        Assert.Equal(100.0, Sent("chest").percentCompleted);
    }

    [Fact]
    public void SigningInSendsTheFinishedOnesThePlatformLacks()
    {
        Achievements.Current.AddAchievement("legend", 1f);
        Achievements.Current.AddAchievement("skill_2", 0.5f);
        Achievements.Current.Save();
        Host.Frame();
        // Restart drops what is held in memory, so Initialize has to read the saved file and send
        // legend, the only finished entry.
        Restart();

        AchievementManager.Initialize();

        Assert.True(Social.localUser.authenticated);
        Assert.True(Sent("legend").completed);
        Assert.Null(Sent("skill_2"));
    }

    [Fact]
    public void CountersStopAtTheirTargets()
    {
        // Four chest pickups stop at the target of 3; 95 + 10 = 105 passes the inspiration target,
        // so the last 10 is not added.
        for (var i = 0; i < 4; i++)
            AchievmentHelper.PickChest();
        AchievmentHelper.UnitsInspired(95);
        AchievmentHelper.UnitsInspired(10);
        AchievmentHelper.UnitsInspired(10);
        AchievmentHelper.FireArrowDamage(400);
        // The negative amount is ignored, and 400 damage gives 0.4, which puts the fire_arrow
        // target at 1000.
        AchievmentHelper.FireArrowDamage(-5);
        Save.Current.Variables.Data[Flags.ScoutSpecial] = true;
        // CheckVariables reads the saved flags; with ScoutSpecial set, skill_1 is finished and
        // skill_2 and skill_3 stand at one of two and one of four.
        AchievmentHelper.CheckVariables();

        var progress = Save.Current.Progress;
        Assert.Equal(3, progress.chestsPicked);
        Assert.Equal(105, progress.unitsInspired);
        Assert.Equal(400, progress.fireArrowDamageDealt);
        var data = Achievements.Current.data.ToDictionary(a => a.id, a => a.progress);
        Assert.Equal(1f, data["chest_3"]);
        Assert.Equal(1f, data["inspiration"]);
        Assert.Equal(0.4f, data["fire_arrow"]);
        Assert.Equal(1f, data["skill_1"]);
        Assert.Equal(0.5f, data["skill_2"]);
        Assert.Equal(0.25f, data["skill_3"]);
    }

    [Fact]
    public void SpellsAndTheLastMissionReportTheirAchievements()
    {
        AchievementManager.Initialize();
        Mission3_9Script script = null;
        GameObject spell = null;
        Host.Build(() =>
        {
            var scene = new GameObject("Battle").AddComponent<BattleScene>();
            scene.script = script = scene.gameObject.AddComponent<Mission3_9Script>();
            spell = new GameObject("Speed");
            spell.AddComponent<AchievementSpeedSpell>();
        });
        // Difficulty 2 is expected to make the finished game send champion and legend along with
        // sigurd_dead.
        Save.Current.Progress.InitializeDifficulty(2);

        // Eleven consumes count only to ten, the speed target, and reaching it sends speed.
        for (var i = 0; i < 11; i++)
            spell.SendMessage("OnSpellConsume");
        // CompleteGame also sets HasCompletedGame and sends the script back to comics_end.
        script.CompleteGame();

        Assert.Equal(10, Save.Current.Progress.speedUsed);
        Assert.True(Sent("speed").completed);
        Assert.True(Sent("sigurd_dead").completed);
        Assert.True(Sent("champion").completed);
        Assert.True(Sent("legend").completed);
        Assert.Equal(1, PlayerPrefs.GetInt("HasCompletedGame"));
        Assert.Equal("comics_end", script.sceneToReturn);
    }
}
