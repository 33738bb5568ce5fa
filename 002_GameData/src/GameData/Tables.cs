/*
 * Holds fixed game balance tables as static arrays read by index: levels by level number,
 * difficulty settings by the 0..2 difficulty that Progress stores, battle danger tiers, and
 * attributes with per-level bonuses. AttributeInfo builds its localization keys from its Id.
 */
using RalteNex;
using UnityEngine;

namespace GameData
{
    public static class Tables
    {
        /// <summary>
        /// Matches the three Difficulties entries and the 0..2 clamp in Progress.
        /// </summary>
        public const int DifficultiesCount = 3;
        /// <summary>
        /// Levels has twelve entries, indexes 0 through 11, so MaxLevel is the last valid index.
        /// </summary>
        public const int MaxLevel = 11;
        /// <summary>
        /// Each Bonuses array has eight entries, indexes 0 through 7.
        /// </summary>
        public const int MaxAttributeLevel = 7;

        public const int BaseSpirit = 10;

        public struct AttributeInfo
        {
            public string Id;
            public string Icon;
            public int[] Bonuses;

            public string GetLocalizedTitle()
            {
                // Example: the Id Attack gives the key Attributes.Attack.Title.
                return Localization.GetMessage("Attributes." + Id + ".Title");
            }

            public string GetLocalizedDescription()
            {
                return Localization.GetMessage("Attributes." + Id + ".Description");
            }
        }

        public struct LevelInfo
        {
            public int XP;
            public int Leadership;
            public int MonsterPower;
        }

        public struct DifficultyInfo
        {
            public float armyFactor;
            public int armyExtraMinLeadership;
            public int armyExtraMaxLeadership;
            public float armyExtraMinFactor;
            public float armyExtraMaxFactor;
            public float goldIncomeFactor;
            public float compensationFactor;
        }

        public struct BattleDangerInfo
        {
            public string icon;
            public float factor;
        }

        /// <summary>
        /// XP, Leadership and MonsterPower each rise with the index; MonsterPower is 0 at both
        /// index 0 and index 1.
        /// </summary>
        public static readonly LevelInfo[] Levels =
        {
            new LevelInfo { XP = 0, Leadership = 0, MonsterPower = 0 },
            new LevelInfo { XP = 400, Leadership = 200, MonsterPower = 0 },
            new LevelInfo { XP = 1000, Leadership = 220, MonsterPower = 100 },
            new LevelInfo { XP = 2700, Leadership = 260, MonsterPower = 200 },
            new LevelInfo { XP = 4800, Leadership = 320, MonsterPower = 260 },
            new LevelInfo { XP = 8000, Leadership = 400, MonsterPower = 350 },
            new LevelInfo { XP = 12500, Leadership = 500, MonsterPower = 480 },
            new LevelInfo { XP = 20000, Leadership = 620, MonsterPower = 600 },
            new LevelInfo { XP = 32000, Leadership = 760, MonsterPower = 780 },
            new LevelInfo { XP = 60000, Leadership = 920, MonsterPower = 1000 },
            new LevelInfo { XP = 100000, Leadership = 1100, MonsterPower = 1150 },
            new LevelInfo { XP = 200000, Leadership = 1300, MonsterPower = 1280 }};

        /// <summary>
        /// Omitted fields default to zero, so only the entry at index 2 sets any armyExtra fields.
        /// Gold income falls from 0.53 to 0.42 to 0.33 as difficulty rises.
        /// </summary>
        public static readonly DifficultyInfo[] Difficulties =
        {
            new DifficultyInfo {
                armyFactor = 0.8f,
                goldIncomeFactor = 0.53f,
                compensationFactor = 0.15f
            },
            new DifficultyInfo {
                armyFactor = 1.0f,
                goldIncomeFactor = 0.42f,
                compensationFactor = 0.10f
            },
            new DifficultyInfo {
                armyFactor = 1.15f,
                armyExtraMinLeadership = 200,
                armyExtraMinFactor = 0.2f,
                armyExtraMaxLeadership = 500,
                goldIncomeFactor = 0.33f,
                compensationFactor = 0.05f
            }
        };

        /// <summary>
        /// The fifth entry sets no factor, so its factor is 0.
        /// </summary>
        public static readonly BattleDangerInfo[] BattleDanger =
        {
            new BattleDangerInfo { icon = "icon_battle_1", factor = 0.6f },
            new BattleDangerInfo { icon = "icon_battle_2", factor = 0.8f },
            new BattleDangerInfo { icon = "icon_battle_3", factor = 1.1f },
            new BattleDangerInfo { icon = "icon_battle_4", factor = 1.4f },
            new BattleDangerInfo { icon = "icon_battle_5" }
        };

        /// <summary>
        /// Leadership bonuses start at 20 and rise by 10 per level after that; the other four
        /// attributes add 1 at each level above 0.
        /// </summary>
        public static readonly AttributeInfo[] Attributes =
        {
            new AttributeInfo { Id = "Leadership", Icon = "icon_leadership", Bonuses = new[] { 0, 20, 30, 40, 50, 60, 70, 80 } },
            new AttributeInfo { Id = "Attack", Icon = "icon_attack", Bonuses = new[] { 0, 1, 1, 1, 1, 1, 1, 1 } },
            new AttributeInfo { Id = "Endurance", Icon = "icon_endurance", Bonuses = new[] { 0, 1, 1, 1, 1, 1, 1, 1 } },
            new AttributeInfo { Id = "Spirit", Icon = "icon_spirit", Bonuses = new[] { 0, 1, 1, 1, 1, 1, 1, 1 } },
            new AttributeInfo { Id = "Knowledge", Icon = "icon_knowledge", Bonuses = new[] { 0, 1, 1, 1, 1, 1, 1, 1 } }};
    }
}
