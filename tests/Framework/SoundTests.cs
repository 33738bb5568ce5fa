/*
 * Tests for PPSoundManager drive the engine host frame by frame. RequestSound looks an alias up in
 * the sounds.txt table and returns one sound object for every alias that names the same file.
 * loadedClips counts those files, and isLoading shows that a load is still pending for a later
 * frame. PlayMusic and StopMusic fade music sources by a time controller's clock, and the volume
 * properties persist across Restart. The helpers at the end find the one-shot source that a played
 * sound creates and the music source that is currently playing.
 */
using System.IO;
using UnityEngine;
using Xunit;

/// <summary>
/// Sound: PPSoundManager reads the alias table, shares a counted clip per file and loads one a
/// frame, plays sounds, fades music in and out, and keeps the player's volumes.
/// </summary>
public class SoundTests : EngineTest
{
    [Fact]
    public void SharesOneCountedClipPerFileAndLoadsOneAFrame()
    {
        var manager = PPSoundManager.current;
        var early = manager.RequestSound("ui/popup");
        // Asking twice for the same alias gives the same object, and its clip is only loaded once
        // a frame runs.
        Assert.Same(early, manager.RequestSound("ui/popup"));
        Assert.True(manager.isLoading);
        Host.Frame();
        Assert.False(manager.isLoading);

        // battle/popup names the same file as ui/popup and gets the already loaded object; with
        // click and step that makes three counted files.
        var shared = manager.RequestSound("battle/popup");
        var click = manager.RequestSound("ui/click");
        var step = manager.RequestSound("battle/step");
        // A name that is not a key in the table gives null.
        Assert.Null(manager.RequestSound("popup"));
        Assert.Equal(3, manager.loadedClips);
        // Click and step are both new, and only one loads per frame, so isLoading is still true
        // after this frame and clears after the next.
        Host.Frame();
        Assert.True(manager.isLoading);
        Host.Frame();
        Assert.False(manager.isLoading);

        manager.PlaySound(shared);
        Assert.Equal("Interface/popup", PlayedClip().name);
        // The popup object was requested three times, twice as early and once as shared, so these
        // two releases still leave it loaded; releasing click drops its file, which leaves two.
        manager.ReleaseSound(early);
        manager.ReleaseSound(early);
        manager.ReleaseSound(click);
        Assert.Equal(2, manager.loadedClips);
        // The third release frees the popup file, so the next request builds a new object that has
        // to load again.
        manager.ReleaseSound(shared);
        Assert.Equal(1, manager.loadedClips);
        Assert.NotSame(shared, manager.RequestSound("battle/popup"));
        Assert.True(manager.isLoading);
        manager.PlaySound(step);
        Assert.Equal("Battle/step", PlayedClip().name);
    }

    [Fact]
    public void TheTableSkipsCommentsAndBlankValuesAndPrefixesKeys()
    {
        // Text after // is dropped, @prefix prepends its value to the keys that follow until an
        // empty @prefix clears it, and lines with an empty value or an empty key give no playable
        // sound.
        const string table = "// x = y\r\n@prefix = fx/\r\nboom = Battle/step // loud\r\nquiet =\r\n= Battle/step\r\n@prefix=\r\nhush = Interface/click\r\n";
        var folder = Path.Combine(dataFolder, "Table");
        Directory.CreateDirectory(Path.Combine(folder, "Sounds"));
        File.WriteAllText(Path.Combine(folder, "Sounds", "sounds.txt"), table);
        // The same table goes into a resource folder placed first in the host's search list and
        // into streaming assets, so either source the manager reads holds it.
        Host.resourceFolders.Insert(0, folder);
        Directory.CreateDirectory(Path.Combine(Application.streamingAssetsPath, "Sounds"));
        File.WriteAllText(Path.Combine(Application.streamingAssetsPath, "Sounds", "sounds.txt"), table);

        var manager = PPSoundManager.current;
        Host.Frame();

        Assert.NotNull(manager.RequestSound("fx/boom"));
        Assert.Null(manager.RequestSound("fx/quiet"));
        Assert.Null(manager.RequestSound("x"));
        Assert.NotNull(manager.RequestSound("hush"));
        // ui/click comes from the shipped table, which this one replaces.
        Assert.Null(manager.RequestSound("ui/click"));
        // The editor list keeps fx/quiet even though it cannot be requested; the line without a
        // key and the commented-out x are absent.
        Assert.Equal(new[] { "fx/boom", "fx/quiet", "hush" }, PPSoundManager.GetAliasesForEditor());
    }

    [Fact]
    public void MusicFadesInByItsClockAndTheOldOneFadesOut()
    {
        var manager = PPSoundManager.current;
        Host.Frame();
        // Controller 1 runs at double speed, and the fade-in is expected to follow that clock
        // rather than engine time.
        TimeManager.current.GetController(1).timeScale = 2;

        manager.PlayMusic("Music/Title", true);
        var title = Playing(manager);
        Assert.Equal("Title", title.clip.name);
        Assert.True(title.loop);
        Host.Frames(15);
        Assert.Equal(0.5f, title.volume, 3);
        Host.Frames(16);
        Assert.Equal(1f, title.volume);
        // Once the fade is over, the source's volume follows musicVolume directly.
        manager.musicVolume = 0.5f;
        Assert.Equal(0.5f, title.volume);

        var step = (AudioClip)Resources.Load("Sounds/Battle/step");
        // A new clip starts on another source and rises toward the 0.5 music volume, while the old
        // source fades down from its current 0.5.
        manager.PlayMusic(step, false);
        var next = Playing(manager, title);
        Host.Frames(15);
        Assert.Equal(0.25f, next.volume, 3);
        Assert.Equal(0.5f - 16 * Host.frameTime * 0.5f, title.volume, 3);
        // Asking again for the clip that is already playing does not restart it: its fade goes on
        // to 0.5 while the old source stops and loses its clip.
        manager.PlayMusic(step, false);
        Host.Frames(15);
        Assert.False(title.isPlaying);
        Assert.Null(title.clip);
        Assert.Equal(0.5f, next.volume, 3);
    }

    [Fact]
    public void StopMusicEndsARunningFadeIn()
    {
        var manager = PPSoundManager.current;
        Host.Frame();
        manager.PlayMusic("Music/Title", true);
        var title = Playing(manager);
        Host.Frames(15);

        // Stopping in the middle of a fade-in replaces it with a fade-out, which takes 0.5 ×
        // frameTime off the volume each frame.
        manager.StopMusic();
        Host.Frame();
        var volume = title.volume;
        Host.Frames(4);
        Assert.Equal(volume - 4 * Host.frameTime * 0.5f, title.volume, 4);
        Host.Frames(20);
        Assert.False(title.isPlaying);
        // When the fade-out ends, the ValueAnimation component has been removed and nothing was
        // logged.
        Assert.Null(manager.GetComponent<ValueAnimation>());
        Assert.Empty(Host.log);
    }

    [Fact]
    public void VolumesOutliveARestart()
    {
        var manager = PPSoundManager.current;
        manager.musicVolume = 0.5f;
        manager.soundVolume = 0.25f;
        // Restart rebuilds the manager, so these volumes have to come back from the saved
        // settings.
        Restart();

        manager = PPSoundManager.current;
        Assert.Equal(0.5f, manager.musicVolume);
        Assert.Equal(0.25f, manager.soundVolume);
        var click = ScriptableObject.CreateInstance<PPAudioClipAlias>();
        click.Sound = (AudioClip)Resources.Load("Sounds/Interface/click");
        manager.PlaySound(click.Sound);
        // A plain clip plays at soundVolume.
        Assert.Equal(0.25f, Played().volume);
        click.Volume = 0.5f;
        manager.PlaySound(click);
        // An alias multiplies its own Volume by soundVolume, 0.5 × 0.25 = 0.125, and Play on the
        // alias gives the same result.
        Assert.Equal(0.125f, Played().volume);
        click.Play();
        Assert.Equal(0.125f, Played().volume);
    }

    [Fact]
    public void AnAliasPlaysItsClipWhileEnabledAndRequestsItsSound()
    {
        var alias = ScriptableObject.CreateInstance<PPAudioClipAlias>();
        alias.Sound = (AudioClip)Resources.Load("Sounds/Interface/click");
        alias.SoundAlias = "ui/click";
        // Play on an alias plays its Sound clip at once, without waiting for a frame or a request.
        alias.Play();
        Assert.Same(alias.Sound, PlayedClip());
        Host.Frame();

        // RequestSound on the alias goes through the manager by SoundAlias, so it returns the
        // manager's shared object.
        var sound = alias.RequestSound();
        Assert.NotNull(sound);
        Assert.Same(sound, PPSoundManager.current.RequestSound("ui/click"));
        // A disabled alias plays nothing, so no one-shot object appears.
        alias.IsEnabled = false;
        alias.Play();
        Assert.Null(Host.Find("One shot audio"));
    }

    /// <summary>
    /// Finds the one-shot object of the last sound played and renames it, so the next call finds a
    /// newer object rather than this one.
    /// </summary>
    static AudioSource Played()
    {
        var played = Host.Find("One shot audio");
        played.name = "Played";
        return played.GetComponent<AudioSource>();
    }

    static AudioClip PlayedClip()
    {
        return Played().clip;
    }

    /// <summary>
    /// Returns the first playing source under the manager that is not other, so a crossfade test
    /// can tell the new music source from the old one.
    /// </summary>
    static AudioSource Playing(PPSoundManager manager, AudioSource other = null)
    {
        foreach (var source in manager.GetComponentsInChildren<AudioSource>())
        {
            if (source.isPlaying && source != other)
                return source;
        }
        return null;
    }
}
