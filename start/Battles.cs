// The start: the battle levels, built from the game's components as the engine's scenes hold
// them: a field of tiles with an obstacle and a chest with its opening, the user's and the enemy's
// players with creature builders under them (a placeholder sprite each), the rage button, the
// chat, popup and spell prototypes, and a mission script. Blank placeholder art.
using System;
using UnityEngine;

public static class Battles
{
    /// <summary>
    /// Prefabs go first because battle scenes load ChatMessage, RagePopupSpell and the others
    /// through Resources by name. Each level is registered as a builder, so every load makes a new
    /// scene. Only "battle" gets enemies and a tutorial, with the ChatTest script.
    /// </summary>
    public static void Register()
    {
        RegisterPrefabs();
        Host.RegisterLevel("battle", () => Battle<ChatTest>(true, true));
        Host.RegisterLevel("battle_demo", () => Battle<Mission5DemoScript>(false, false));
        Host.RegisterLevel("battle_final", () => Battle<Mission3_9Script>(false, false));
    }

    /// <summary>
    /// A battle with the given mission script; without enemies it is won as it starts.
    /// </summary>
    public static BattleScene Battle<TScript>(bool enemies, bool tutorial) where TScript : Script
    {
        // Each level begins with its own camera; all the battle's other objects hang under the
        // Battle root.
        Scene.Camera(Scene.Object("Camera"), true);
        var scene = Scene.Object("Battle").AddComponent<BattleScene>();
        var root = scene.transform;
        scene.script = Scene.Object("Mission", root).AddComponent<TScript>();
        if (tutorial)
            scene.tutorial = Scene.Object("Tutorial", root).AddComponent<BattleTutorial>();
        scene.field = Field(root);

        scene.userPlayer = Army("UserArmy", root, PlayerSide.User);
        // A starting rage of 30 out of 100 covers the Speed spell's cost of 10 but not the Shield
        // spell's 50.
        scene.userPlayer.rage = 30;
        scene.userPlayer.maxRage = 100;
        // The Knight on tile 1,1 stands at -160, -64 and gets 10 × 20 = 200 maximum hit points.
        Stack("Knight", scene.userPlayer, 1, 1, 20, false);
        Stack("Archer", scene.userPlayer, 1, 3, 15, false);
        scene.userPlayer.availableSpells = new[] {
            Spell("Speed", scene.userPlayer, 10).gameObject.AddComponent<AchievementSpeedSpell>().GetComponent<Spell>(),
            Spell("Shield", scene.userPlayer, 50)
        };

        // The enemy player exists in every battle; when enemies is false it has no builders under
        // it.
        scene.enemyPlayer = Army("EnemyArmy", root, PlayerSide.Enemy);
        if (enemies)
        {
            Stack("Robber", scene.enemyPlayer, 6, 1, 25, false);
            Stack("Ogre", scene.enemyPlayer, 6, 3, 20, true);
            // The Ghost is built like the others but left inactive, and EmptyBuilder is a builder
            // with no creature component on its object.
            Stack("Ghost", scene.enemyPlayer, 7, 2, 10, false).gameObject.SetActive(false);
            Scene.Object("EmptyBuilder", scene.enemyPlayer.transform).AddComponent<SingleStackBuilder>();
        }

        scene.rageButton = RageButton(root);
        scene.ragePopupPrototype = RagePopup(root);
        scene.infoPopupPrototype = InfoPopup(root);
        scene.chatPrototype = Chat(root);
        return scene;
    }

    static BattleField Field(Transform root)
    {
        var field = Scene.Object("Field", root, 0, 0, 60).AddComponent<BattleField>();
        // 8 columns by 5 rows gives 40 tiles, each named by its column and row, as Tile_3_2, and
        // storing the same pair as tileX and tileY.
        for (int x = 0; x < 8; x++)
        {
            for (int y = 0; y < 5; y++)
            {
                var tile = Scene.Object("Tile_" + x + "_" + y, field.transform, TileX(x), TileY(y)).AddComponent<FieldTile>();
                tile.tileX = x;
                tile.tileY = y;
            }
        }
        // Rock and chest take the positions of tiles 3,2 and 2,1 but with z -1, and carry the same
        // tile coordinates.
        var rock = Scene.Object("Rock", field.transform, TileX(3), TileY(2), -1).AddComponent<Obstacle>();
        rock.tileX = 3;
        rock.tileY = 2;
        var chest = Scene.Object("Chest", field.transform, TileX(2), TileY(1), -1).AddComponent<Chest>();
        chest.tileX = 2;
        chest.tileY = 1;
        chest.openAnimation = ChestOpening(field.transform);
        return field;
    }

    /// <summary>
    /// The chest's opening: a burst of particles, removed once they are gone.
    /// </summary>
    static AnimationBase ChestOpening(Transform root)
    {
        var opening = Scene.Object("ChestOpening", root, 0, 0, -2).AddComponent<AnimationBase>();
        // The animation lasts 1 second, twice the particle system's 0.5, and its object starts
        // inactive.
        opening.duration = 1f;
        opening.gameObject.AddComponent<ParticleSystem>().duration = 0.5f;
        opening.gameObject.AddComponent<DestroyParticles>();
        opening.gameObject.SetActive(false);
        return opening;
    }

    static float TileX(int x)
    {
        // 64 units per tile, centred on zero: column 0 is at -224 and column 7 at 224, and rows
        // run the same way from -128 for row 0 to 128 for row 4.
        return -224 + 64 * x;
    }

    static float TileY(int y)
    {
        return -128 + 64 * y;
    }

    static Player Army(string name, Transform root, PlayerSide side)
    {
        var player = Scene.Object(name, root).AddComponent<Player>();
        player.side = side;
        player.onRightSide = side == PlayerSide.Enemy;
        return player;
    }

    /// <summary>
    /// A single-unit builder with its creature, standing on tile x, y.
    /// </summary>
    static SingleStackBuilder Stack(string name, Player player, int x, int y, int leadership, bool boss)
    {
        var go = Scene.Object(name, player.transform, TileX(x), TileY(y), 0);
        var builder = go.AddComponent<SingleStackBuilder>();
        var creature = go.AddComponent<Creature>();
        // Hit points are ten per point of leadership, so the Robber's 25 gives 250.
        creature.attributes.maxHitPoints = 10 * leadership;
        var metadata = go.AddComponent<CreatureMetadata>();
        metadata.className = name;
        metadata.leadership = leadership;
        metadata.isBoss = boss;
        // The sprite is named after the creature, as KnightSprite, and asks for a sprite of the
        // creature's own name.
        Scene.Sprite(name + "Sprite", go.transform, 0, 0, name);
        return builder;
    }

    static Spell Spell(string name, Player player, int rageCost)
    {
        var spell = Scene.Object(name + "Spell", player.transform).AddComponent<Spell>();
        spell.className = name;
        spell.title = name;
        spell.description = name + " spell";
        spell.rageCost = rageCost;
        spell.iconSpriteBundle = spell.gameObject.AddComponent<PPSpriteBundle>();
        // Icon names are lowercased with a spell_ prefix, as spell_speed and spell_shield; the
        // bundle is a PPSpriteBundle added to the spell's own object.
        spell.iconSprite = "spell_" + name.ToLowerInvariant();
        return spell;
    }

    static RageButton RageButton(Transform root)
    {
        var button = Scene.Button<RageButton>("Rage", root, -440, -330);
        // The button and its sprite share one opacity controller.
        button.mainOpacityController = button.gameObject.AddComponent<PPOpacityController>();
        button.sprite.opacityController = button.mainOpacityController;
        button.counterText = Scene.Text("RageValue", button.transform, 0, 0, "0").textMesh;
        button.waiter = Scene.Panel("RageWaiter", button.transform, -1, 0, false);
        button.generateRageAnimation = Scene.Object("RageGain", root).AddComponent<AnimationBase>();
        button.generateRageAnimation.gameObject.AddComponent<RageCounterAnimation>().label = Scene.Text("RageGainText", button.generateRageAnimation.transform, 0, 0, string.Empty).textMesh;
        // The rage-gain animation lives under the battle root, not under the button, and starts
        // inactive; its counter label is a child of the animation.
        button.generateRageAnimation.gameObject.SetActive(false);
        return button;
    }

    static RagePopup RagePopup(Transform root)
    {
        var popup = Scene.Prototype(Prefabs.Popup<RagePopup>("RagePopup"), root);
        Scene.Set(popup, "_spellPrototype", Asset<RagePopupSpell>("RagePopupSpell"));
        // RagePopupSpell and LockedSpell come from the builders RegisterPrefabs registers, which
        // Register runs before any battle level exists.
        Scene.Set(popup, "_spellLockedPrototype", Asset<PPSprite>("LockedSpell"));
        var places = new Transform[3];
        for (int i = 0; i < places.Length; i++)
            places[i] = Scene.Object("SpellPlace" + i, popup.transform, -200 + 200 * i, 40).transform;
        Scene.Set(popup, "_spellContainers", places);
        Scene.Set(popup, "_closeButton", Scene.Button<PPSpriteButton>("RageClose", popup.transform, 0, -220, "Common.Ok"));
        Scene.Set(popup, "_rageValue", Scene.Text("RageText", popup.transform, 0, 200, string.Empty).textMesh);
        return popup;
    }

    static InfoPopup InfoPopup(Transform root)
    {
        var popup = Scene.Prototype(Prefabs.Popup<InfoPopup>("InfoPopup"), root);
        // The strings given to Scene.Set are the popup's private serialized field names, as
        // InfoPopup's own declarations of _title, _description, _icon and _closeButton show.
        Scene.Set(popup, "_title", Scene.Text("InfoTitle", popup.transform, 0, 120, string.Empty).textMesh);
        Scene.Set(popup, "_description", Scene.Text("InfoText", popup.transform, 0, 0, string.Empty).textMesh);
        // No sprite is named yet; InfoPopup.OnConfigure later switches the bundle and plays the
        // sprite it was given.
        Scene.Set(popup, "_icon", Scene.Sprite("InfoIcon", popup.transform, -200, 120, null));
        Scene.Set(popup, "_closeButton", Scene.Button<PPSpriteButton>("InfoClose", popup.transform, 0, -200, "Common.Ok"));
        return popup;
    }

    /// <summary>
    /// The chat's prototype: a scroll with two rolls and the two kinds of message.
    /// </summary>
    static Chat Chat(Transform root)
    {
        // The chat sits at 0, -250 with z 5 under the battle root before being made a prototype.
        var chat = Scene.Prototype(Scene.Object("Chat", root, 0, -250, 5).AddComponent<Chat>(), root);
        chat.opacityController = chat.gameObject.AddComponent<PPOpacityController>();
        chat.gameObject.AddComponent<TouchLayerArea>();
        chat.rollStartOffset = 40;
        chat.extraCrop = 2;
        chat.background = Scene.Sprite<PPCroppedSprite>("ChatScroll", chat.transform, 0, 0, "chat_scroll");
        chat.leftRoll = Scene.Sprite("ChatLeftRoll", chat.transform, -300, 0, "chat_roll").transform;
        chat.rightRoll = Scene.Sprite("ChatRightRoll", chat.transform, 300, 0, "chat_roll").transform;
        chat.chatMessagePrototype = Asset<ChatMessage>("ChatMessage");
        chat.chatMessageEmptyPrototype = Asset<ChatMessageEmpty>("ChatMessageEmpty");
        return chat;
    }

    /// <summary>
    /// A prefab the scene refers to.
    /// </summary>
    static T Asset<T>(string name) where T : Component
    {
        // Looks the name up with Resources.Load and takes component T from the loaded GameObject.
        return ((GameObject)Resources.Load(name)).GetComponent<T>();
    }

    /// <summary>
    /// The prefabs battle scenes refer to: chat messages and the rage popup's spell slots.
    /// </summary>
    public static void RegisterPrefabs()
    {
        Host.RegisterPrefab("ChatMessage", () => {
            var message = Message<ChatMessage>("ChatMessage");
            // Only the full message gets a portrait, 220 units left of its centre; the empty one
            // has only the label and the fast-forward marker.
            message.portrait = Scene.Sprite("Portrait", message.transform, -220, 0, null);
            return message.gameObject;
        });
        Host.RegisterPrefab("ChatMessageEmpty", () => Message<ChatMessageEmpty>("ChatMessageEmpty").gameObject);
        Host.RegisterPrefab("RagePopupSpell", () => {
            var slot = Scene.Object("SpellSlot").AddComponent<RagePopupSpell>();
            slot.opacityController = slot.gameObject.AddComponent<PPOpacityController>();
            slot.title = Scene.Text("SpellTitle", slot.transform, 0, 40, string.Empty).textMesh;
            slot.cost = Scene.Text("SpellCost", slot.transform, 0, -40, string.Empty).textMesh;
            slot.icon = Scene.Sprite("SpellIcon", slot.transform, 0, 0, null);
            slot.button = Scene.Button<PPSpriteButton>("SpellButton", slot.transform, 0, 0);
            slot.button.componentReference = slot;
            slot.helpButton = Scene.Button<PPSpriteButton>("SpellHelp", slot.transform, 0, -90);
            slot.helpButton.componentReference = slot;
            return slot.gameObject;
        });
        // The locked marker has no parent, so it is a root object of its own.
        Host.RegisterPrefab("LockedSpell", () => Scene.Sprite("LockedSpell", null, 0, 0, "spell_locked").gameObject);
    }

    static T Message<T>(string name) where T : ChatMessageBase
    {
        var message = Scene.Object(name).AddComponent<T>();
        message.opacityController = message.gameObject.AddComponent<PPOpacityController>();
        // Messages start at opacity 0, fully transparent.
        message.opacityController.opacity = 0;
        message.label = Scene.Text("ChatText", message.transform, 40, 0, string.Empty).textMesh;
        message.fastForward = Scene.Sprite("ChatNext", message.transform, 260, -40, "chat_next").gameObject;
        return message;
    }
}
