/*
 * Bundles one slot's Player, Progress, Variables and WorldMap into one stored record under the
 * Save id. On first access, Current registers a new instance with SaveManager as slotted data and
 * reads the combined file. When that file is missing, it reads the per-module files, removes them
 * and queues a combined save. ToElementary nests each module under its own key, and FromElementary
 * hands each sub-object back to its module. Store only queues a write, and SaveManager performs it
 * later.
 */
using RalteNex;
using System;

namespace GameData
{
    /// <summary>
    /// Not so good solution for singleplayer, consists of several module data
    /// </summary>
    public class Save : IPersistentData
    {
        public const string Id = "Save";

        /// <summary>
        /// Current fills this on first access and returns the same instance afterwards.
        /// </summary>
        private static Save _current;
        private Player _player = new Player();
        private Progress _progress = new Progress();
        private Variables _variables = new Variables();
        private WorldMap _worldMap = new WorldMap();

        public Save()
        {
        }

        public static Save Current
        {
            get
            {
                return _current ?? (_current = Load());
            }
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

        public Player Player
        {
            get
            {
                return _player;
            }
        }

        public Progress Progress
        {
            get
            {
                return _progress;
            }
        }

        public Variables Variables
        {
            get
            {
                return _variables;
            }
        }

        public WorldMap WorldMap
        {
            get
            {
                return _worldMap;
            }
        }

        /// <summary>
        /// Reads one slot's player without touching Current. It tries the combined Save file first,
        /// then a standalone Player file, and returns null when neither exists. Example: slot 2
        /// looks for 2-Save, then 2-Player.
        /// </summary>
        public static Player PeekPlayerAtSlot(int slot)
        {
            var data = SaveManager.current.Load(SaveManager.MakeSlotName(Id, slot));
            if (data == null)
            {
                data = SaveManager.current.Load(SaveManager.MakeSlotName("Player", slot));
                if (data != null)
                {
                    var result = new Player();
                    result.FromElementary(data);
                    return result;
                }
                return null;
            }
            // A temporary Save is filled only to pull out its player; its other modules are
            // discarded.
            var save = new Save();
            save.FromElementary(data);
            return save.Player;
        }

        /// <summary>
        /// A module whose ToElementary returns null, such as a Variables that was never touched or
        /// loaded, is left out of the dictionary.
        /// </summary>
        public ElementaryType ToElementary()
        {
            ElementaryDictionary data = null;
            AddElementary(ref data, "player", _player.ToElementary());
            AddElementary(ref data, "progress", _progress.ToElementary());
            AddElementary(ref data, "variables", _variables.ToElementary());
            AddElementary(ref data, "worldMap", _worldMap.ToElementary());
            return data;
        }

        public void FromElementary(ElementaryType data)
        {
            _player.FromElementary(data.Object("player"));
            _progress.FromElementary(data.Object("progress"));
            _variables.FromElementary(data.Object("variables"));
            _worldMap.FromElementary(data.Object("worldMap"));
        }

        public void Store()
        {
            SaveManager.current.Save(this);
        }

        /// <summary>
        /// The dictionary is created on the first non-null value, so the result stays null only if
        /// every module returned null.
        /// </summary>
        private void AddElementary(ref ElementaryDictionary d, string key, ElementaryType value)
        {
            if (value == null)
            {
                return;
            }

            if (d == null)
            {
                d = new ElementaryDictionary(4);
            }
            d[key] = value;
        }

        /// <summary>
        /// Migrates the layout in which each module had its own slot file. If no player file
        /// exists, nothing else is read. Otherwise each module loads from its file, and each file
        /// is then deleted by saving null under its slot name.
        /// </summary>
        private void LoadLegacy()
        {
            if (!SaveManager.current.Load(_player))
            {
                return;
            }
            SaveManager.current.Load(_progress);
            SaveManager.current.Load(_variables);
            SaveManager.current.Load(_worldMap);
            SaveManager.current.Save(SaveManager.MakeSlotName(_player.DataId, SaveManager.current.currentSlot), null);
            SaveManager.current.Save(SaveManager.MakeSlotName(_progress.DataId, SaveManager.current.currentSlot), null);
            SaveManager.current.Save(SaveManager.MakeSlotName(_variables.DataId, SaveManager.current.currentSlot), null);
            SaveManager.current.Save(SaveManager.MakeSlotName(_worldMap.DataId, SaveManager.current.currentSlot), null);
        }

        /// <summary>
        /// AddSlot comes first so that pause, quit and ReloadSlotData include this save. When no
        /// combined file exists, LoadLegacy tries the per-module files, and the combined save is
        /// queued either way, so the next LateUpdate writes it.
        /// </summary>
        private static Save Load()
        {
            var save = new Save();
            SaveManager.current.AddSlot(save);
            if (!SaveManager.current.Load(save))
            {
                save.LoadLegacy();
                SaveManager.current.Save(save);
            }
            return save;
        }
    }
}
