/*
 * Each test loads a battle level through Battle and drives it with taps on named objects and runs
 * of Host frames. It then checks the BattleScene, the objects Host can find, the current save's
 * progress and the Host log. Battle sets the difficulty in the current save before loading, and
 * most tests close the opening mission chat with CloseChat before they tap the map or the rage
 * button.
 */
using System.Collections;
using System.Linq;
using GameData;
using UnityEngine;
using Xunit;

/// <summary>
/// The battle level as the start builds it: armies, moves, rage spells, the chat and the mission
/// scripts, driven by taps.
/// </summary>
public class BattleTests : LevelTest
{
    BattleScene scene;

    void Battle(string level = "battle", int difficulty = 1)
    {
        // The difficulty is set before Load, so the enemy army built by the level follows it, as
        // the first test shows with difficulty 2.
        Save.Current.Progress.InitializeDifficulty(difficulty);
        Load(level, 25);
        // The scene is taken only after Load, so each call rebinds it to the level just loaded,
        // which the last test relies on when it loads two levels.
        scene = BattleScene.current;
    }

    /// <summary>
    /// Taps through the chat until it is gone.
    /// </summary>
    void CloseChat()
    {
        // The loop is capped at ten taps, so a chat that never closes fails at the assertion below
        // instead of looping forever.
        for (var i = 0; i < 10 && Host.Find("Chat(Clone)") != null; i++)
            Tap("ChatScroll", 40);
        Assert.Null(Host.Find("Chat(Clone)"));
    }

    [Fact]
    public void ArmiesStandOnTheirTilesAndTheEnemyFollowsTheDifficulty()
    {
        Battle(difficulty: 2);

        var enemy = scene.enemyPlayer.totalArmy;
        Assert.Equal(new[] { "Robber", "Ogre" }, enemy.Select(s => s.name));
        // At the start no stack has died, so the alive army is the whole army.
        Assert.Equal(enemy, scene.enemyPlayer.aliveArmy);
        Assert.Equal(1, enemy[0].count);
        Assert.Equal(400, enemy[1].creature.attributes.maxHitPoints);
        // At difficulty 2 the boss starts with 200 of its 400 maximum hit points.
        Assert.Equal(200, enemy[1].hitPoints);
        Assert.Equal(CreatureStackIndicationType.Boss, enemy[1].indicationType);
        Assert.Equal("Tile_6_3", enemy[1].tile.name);
        Assert.Equal(200, scene.userPlayer.totalArmy[0].hitPoints);
        Assert.Equal("Tile_1_3", scene.userPlayer.totalArmy[1].tile.name);
        Assert.Null(enemy[0].GetComponentsInChildren<SingleStackBuilder>().FirstOrDefault());
    }

    [Fact]
    public void ATappedTileIsWalkedToAndItsChestPicked()
    {
        Battle();
        CloseChat();
        var knight = scene.currentStack;
        // A map value of 1 at (2,1) lines up with the Move accent on Tile_2_1, and -1 at (3,2)
        // lines up with no accent on Tile_3_2.
        Assert.Equal(1, scene.map[2, 1].value);
        Assert.Equal(-1, scene.map[3, 2].value);
        Assert.Equal(FieldTileAccent.Move, Find<FieldTile>("Tile_2_1").accent);
        Assert.Equal(FieldTileAccent.None, Find<FieldTile>("Tile_3_2").accent);

        Tap("Tile_4_2", 2);
        // Two frames into the knight's walk the rage button is off. After 40 more frames the
        // knight stands at (32,0), the turn has passed to the Archer and the button is on again.
        Assert.False(scene.rageButton.IsEnabled);
        Host.Frames(40);
        Assert.Equal(new Vector2(32, 0), (Vector2)knight.transform.position);
        Assert.Contains("KnightSprite: sprite Knight at 544,384", View.Lines());
        Assert.Equal("Archer", scene.currentStack.name);
        Assert.True(scene.rageButton.IsEnabled);

        // Tile_2_1 holds a chest. The Archer walks there, the chest-opening object shows and is
        // gone 15 frames later, the count of picked chests becomes 1, and the tile holds no
        // placeables.
        Tap("Tile_2_1", 30);
        Assert.NotNull(Host.Find("ChestOpening(Clone)"));
        Host.Frames(15);
        Assert.Null(Host.Find("ChestOpening(Clone)"));
        Assert.Equal("Tile_2_1", scene.userPlayer.totalArmy[1].tile.name);
        Assert.Equal(1, Save.Current.Progress.chestsPicked);
        Assert.Null(Host.Find("Chest"));
        Assert.Empty(Find<FieldTile>("Tile_2_1").placeables);
    }

    [Fact]
    public void RageBuysAnAffordableSpellAfterTheTutorialHint()
    {
        Battle();
        CloseChat();
        Tap("Rage", 15);
        Assert.NotNull(Host.Find("LockedSpell(Clone)"));
        // The second spell place starts locked, so its button is off while the first spell, Speed,
        // can be bought.
        Assert.False(Find<PPSpriteButton>("SpellPlace1/SpellButton").IsEnabled);
        Tap("SpellPlace0/SpellHelp", 15);
        Assert.Equal("Speed", Find<TextMesh>("InfoTitle").text);
        Tap("InfoClose", 15);

        // Buying Speed in the first battle opens the rage tutorial popup, which ends in a chat.
        // Once that chat is closed, the popup is gone, rage is 20, Speed is counted once and the
        // tutorial is marked complete.
        Tap("SpellPlace0/SpellButton", 30);
        Assert.NotNull(Host.Find("RagePopup(Clone)"));
        CloseChat();
        Host.Frames(10);

        Assert.Null(Host.Find("RagePopup(Clone)"));
        Assert.Equal(20, scene.userPlayer.rage);
        Assert.Equal("20", scene.rageButton.counterText.text);
        Assert.Equal(1, Save.Current.Progress.speedUsed);
        Assert.Contains("RagePopupEnd", Save.Current.Progress.completedTutorials);
    }

    [Fact]
    public void TheTutorialStaysQuietWhenDisabled()
    {
        // The flag is set before the level loads, so the same purchase shows neither the popup nor
        // a chat and completes no tutorial.
        Save.Current.Progress.disableTutorial = true;
        Battle();
        CloseChat();

        Tap("Rage", 15);
        Tap("SpellPlace0/SpellButton", 15);

        Assert.Null(Host.Find("RagePopup(Clone)"));
        Assert.Null(Host.Find("Chat(Clone)"));
        Assert.Empty(Save.Current.Progress.completedTutorials);
    }

    class Speaker : MonoBehaviour
    {
        public bool done;

        public IEnumerator Speak(ChatBase chat)
        {
            // The done flag is set only after SpeakEmpty's instruction ends and before Close, so
            // it tells when the line has finished.
            yield return chat.SpeakEmpty("Wait a second.", 1);
            done = true;
            yield return chat.Close();
        }
    }

    [Fact]
    public void TheMissionChatTypesEachLineAndWaitsForATap()
    {
        Battle();
        var text = Find<TextMesh>("ChatText");
        Assert.Equal("face_robber", Find<PPSprite>("Portrait").sprite);
        // The robber speaks first with his portrait on the left (x below 0). Later taps bring up
        // the knight's portrait.
        Assert.True(Find<PPSprite>("Portrait").transform.localPosition.x < 0);
        Host.Frames(30);
        // After 30 frames only part of the line is typed, and a tap adds more text at once.
        // Another tap 30 frames later moves on to the knight's line.
        var typed = text.text.Length;
        Tap("ChatScroll", 5);
        Assert.True(text.text.Length > typed);
        Tap("ChatScroll", 30);
        Assert.Equal("face_hero_knight", Find<PPSprite>("Portrait").sprite);
        CloseChat();

        Speaker speaker = null;
        Host.Build(() => speaker = new GameObject("Speaker").AddComponent<Speaker>());
        speaker.StartCoroutine(speaker.Speak(scene.OpenChat()));
        // The line is still going after 60 frames and finished after 100.
        Host.Frames(60);
        Assert.False(speaker.done);
        Host.Frames(40);
        Assert.True(speaker.done);
    }

    [Fact]
    public void WonBattlesTellTheirScriptAndReturnThroughTheLoader()
    {
        // Winning the final battle at difficulty 2 sets HasCompletedGame, unlocks the legend
        // achievement and asks the loader for 'comics_end'. The error in the log shows the loader
        // was asked for that level.
        Battle("battle_final", 2);
        Host.Frames(20);

        Assert.Equal(1, PlayerPrefs.GetInt("HasCompletedGame"));
        Assert.Contains(Achievements.Current.data, a => a.id == "legend");
        Assert.Contains(Host.log, line => line.StartsWith("Error: Level 'comics_end'"));

        // The demo battle's script returns through the loader to 'demo_end' instead.
        Battle("battle_demo");
        Host.Frames(20);
        Assert.Contains(Host.log, line => line.StartsWith("Error: Level 'demo_end'"));
    }
}
