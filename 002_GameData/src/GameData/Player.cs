using RalteNex;
using System;

namespace GameData
{
    /// <summary>
    /// The player of a slot: gold, level, and when the slot was last saved.
    /// </summary>
    public class Player : IPersistentData
    {
        public const string Id = "Player";

        public Player()
        {
        }

        public string DataId
        {
            get
            {
                return Id;
            }
        }

        public bool HasSlot
        {
            get
            {
                return true;
            }
        }

        /// <summary>
        /// MinValue until the player is first saved.
        /// </summary>
        public DateTime DateSaved { get; private set; }

        public int Gold { get; private set; }

        public int Level { get; private set; }

        /// <summary>
        /// Stamps the moment of saving.
        /// </summary>
        public ElementaryType ToElementary()
        {
            DateSaved = DateTime.Now;
            return new ElementaryDictionary
            {
                { "dateSaved", DateSaved },
                { "gold", Gold },
                { "level", Level }
            };
        }

        public void FromElementary(ElementaryType data)
        {
            DateSaved = data.DateTime("dateSaved");
            Gold = data.Int("gold");
            Level = data.Int("level");
        }
    }
}
