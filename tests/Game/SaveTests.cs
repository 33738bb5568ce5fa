/*
 * Tests of the save system, built on EngineTest. Each test fills or writes slot data through
 * Save.Current and SaveManager.current, then either advances the host a frame or restarts it, and
 * checks the files in dataFolder and the data read back. Writing is deferred, so file checks made
 * before Host.Frame expect no file and checks made after it expect one. Restart reloads everything
 * from disk, which is how a round trip is proven.
 */
using System;
using System.IO;
using System.Text;
using GameData;
using RalteNex;
using UnityEngine;
using Xunit;

/// <summary>
/// Saves: a slot's data goes into one DES-encrypted JSON file per data id and slot, written at the
/// end of the frame, and comes back after a restart.
/// </summary>
public class SaveTests : EngineTest
{
    /// <summary>
    /// Path of a slot's combined save file: slot 0 gives "0-Save.dat" inside dataFolder. Tests use
    /// it to see whether a write has happened yet.
    /// </summary>
    string SaveFile(int slot)
    {
        return Path.Combine(dataFolder, slot + "-Save.dat");
    }

    [Fact]
    public void AStoredSlotComesBackAfterARestart()
    {
        var save = Save.Current;
        // InitializeDifficulty(2), then difficulty 1 and UpdateMinDifficulty, lowers the kept
        // minimum to 1, which the reload checks below.
        save.Progress.InitializeDifficulty(2);
        save.Progress.difficulty = 1;
        save.Progress.UpdateMinDifficulty();
        save.Progress.completedTutorials.Add("RagePopupEnd");
        save.Variables.Data[Flags.ArcherSpecial] = true;
        save.WorldMap.NotifyEvent("castle", "won", 5);
        // Storing twice in one frame still leaves no file until the frame ends.
        save.Store();
        save.Store();
        Assert.False(File.Exists(SaveFile(0)));

        Host.Frame();
        // The file is encrypted, so the plain text "castle" from the world map must not appear in
        // its bytes.
        Assert.DoesNotContain("castle", Encoding.UTF8.GetString(File.ReadAllBytes(SaveFile(0))));
        // Restart drops the in-memory data, so every value asserted after it was read from the
        // file.
        Restart();

        var loaded = Save.Current;
        Assert.Equal(1, loaded.Progress.difficulty);
        Assert.Equal(1, loaded.Progress.minDifficulty);
        Assert.Contains("RagePopupEnd", loaded.Progress.completedTutorials);
        Assert.True(loaded.Variables.Data.Bool(Flags.ArcherSpecial));
        // The 5 passed to NotifyEvent is stored under nodes, castle, events, won, as the first
        // entry of its notifications list.
        Assert.Equal(5, loaded.WorldMap.data.Dictionary("nodes").Dictionary("castle").Dictionary("events").Dictionary("won").List("notifications").Int(0));
        Assert.NotEqual(DateTime.MinValue, loaded.Player.DateSaved);
    }

    [Fact]
    public void OlderPerModuleFilesMoveIntoOneSave()
    {
        var progress = new Progress();
        progress.InitializeDifficulty(2);
        // Older saves keep one file per module, named from the module id and the slot. These two
        // calls create such files for slot 0.
        SaveManager.current.Save(SaveManager.MakeSlotName(GameData.Player.Id, 0), new ElementaryDictionary { { "gold", 70 } });
        SaveManager.current.Save(SaveManager.MakeSlotName(Progress.Id, 0), progress.ToElementary());

        // Reading Save.Current merges the old files into the slot: difficulty 2 and gold 70 come
        // from them, and both old files are gone at once.
        Assert.Equal(2, Save.Current.Progress.difficulty);
        Assert.Equal(70, Save.Current.Player.Gold);
        Assert.False(File.Exists(Path.Combine(dataFolder, "0-Player.dat")));
        Assert.False(File.Exists(Path.Combine(dataFolder, "0-Progress.dat")));
        // The merged save itself is written only at the end of the frame.
        Host.Frame();
        Assert.True(File.Exists(SaveFile(0)));
    }

    [Fact]
    public void SlotsAreReadApartFromTheCurrentOne()
    {
        SaveManager.current.Save(SaveManager.MakeSlotName(Save.Id, 1), new ElementaryDictionary { { "player", new ElementaryDictionary { { "gold", 30 }, { "level", 4 } } } });

        Assert.Equal(0, Save.Current.Player.Gold);
        // PeekPlayerAtSlot reads slot 1's player without loading it into Save.Current, so gold
        // stays 0. It returns null for slot 2, which has no file.
        Assert.Equal(4, Save.PeekPlayerAtSlot(1).Level);
        Assert.Null(Save.PeekPlayerAtSlot(2));
        Assert.Equal(0, Save.Current.Player.Gold);

        // Only after currentSlot changes and the slot data is reloaded does Save.Current show slot
        // 1's gold of 30.
        SaveManager.current.currentSlot = 1;
        SaveManager.current.ReloadSlotData();
        Assert.Equal(30, Save.Current.Player.Gold);
        // Saving null for a slot removes its file.
        SaveManager.current.Save(SaveManager.MakeSlotName(Save.Id, 1), null);
        Assert.False(File.Exists(SaveFile(1)));
    }

    [Fact]
    public void RegisteredDataIsWrittenOnPauseAndQuit()
    {
        Save.Current.Progress.chestsPicked = 2;
        // Pause(false) writes nothing, while Pause(true) writes the registered data at once,
        // without waiting for a frame.
        Host.Pause(false);
        Assert.False(File.Exists(SaveFile(0)));

        Host.Pause(true);
        Assert.True(File.Exists(SaveFile(0)));
        // The file is deleted so that the value seen after Restart can only come from the write
        // made on quit.
        File.Delete(SaveFile(0));
        Application.Quit();
        Restart();
        Assert.Equal(2, Save.Current.Progress.chestsPicked);
    }

    [Fact]
    public void DifficultyIsClampedAndTheLowestPlayedIsKept()
    {
        var progress = new Progress();
        Assert.Equal(0, progress.minDifficulty);
        // After difficulty is set to 5, the minimum reads 2, the top of the allowed range.
        progress.difficulty = 5;
        Assert.Equal(2, progress.minDifficulty);

        // InitializeDifficulty(-3) clamps to 0 and sets the minimum with it. Raising difficulty to
        // 2 leaves the minimum at 0, and UpdateMinDifficulty reports no change.
        progress.InitializeDifficulty(-3);
        Assert.Equal(0, progress.difficulty);
        progress.difficulty = 2;
        Assert.False(progress.UpdateMinDifficulty());
        Assert.Equal(0, progress.minDifficulty);

        // Loading difficulty 9 with no minDifficulty key clamps to 2, and the minimum is taken
        // from that. The minimum is not written back out by ToElementary.
        progress.FromElementary(new ElementaryDictionary { { "difficulty", 9 } });
        Assert.Equal(2, progress.minDifficulty);
        Assert.False(progress.ToElementary().Dictionary().ContainsKey("minDifficulty"));
        Assert.True(progress.UpdateMinDifficulty());
    }
}
