/*
 * Keeps one progress value per achievement id in a list, held by a single shared instance that the
 * save manager fills on first access and writes back on Save. AddAchievement adds an unseen id
 * with whatever progress it is given; for a known id it only raises the stored value. The
 * dictionary form maps each id to its progress, so ToElementary and FromElementary carry the same
 * pairs.
 */
using RalteNex;
using System.Collections.Generic;

namespace GameData
{
    /// <summary>
    /// Progress of each achievement, 0 to 1, kept in a file of its own apart from the slots.
    /// </summary>
    public class Achievements : IPersistentData
    {
        public const string Id = "Achievements";

        private static Achievements _current;
        private readonly List<Item> _data = new List<Item>();

        /// <summary>
        /// Loaded on first access.
        /// </summary>
        public static Achievements Current
        {
            get
            {
                // Created and loaded once, on the first read; every later read returns that same
                // object without loading again.
                if (_current == null)
                {
                    _current = new Achievements();
                    SaveManager.current.Load(_current);
                }
                return _current;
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
                return false;
            }
        }

        public IEnumerable<Item> data
        {
            get
            {
                return _data;
            }
        }

        /// <summary>
        /// Records the progress; a report that is no improvement is refused with false.
        /// </summary>
        public bool AddAchievement(string id, float progress)
        {
            var item = _data.Find(i => i.id == id);
            if (item == null)
            {
                _data.Add(new Item { id = id, progress = progress });
                return true;
            }
            // Equal progress is refused too. For one id, 0.5 followed by 0.3 or by 0.5 again
            // returns false and keeps 0.5, while 0.8 raises it and returns true.
            if (progress <= item.progress)
            {
                return false;
            }
            item.progress = progress;
            return true;
        }

        public void Save()
        {
            SaveManager.current.Save(this);
        }

        public ElementaryType ToElementary()
        {
            var result = new ElementaryDictionary(_data.Count);
            foreach (var item in _data)
            {
                result[item.id] = item.progress;
            }
            return result;
        }

        public void FromElementary(ElementaryType data)
        {
            // Clearing first means a state whose Dictionary() is null leaves no achievements at
            // all rather than the old ones.
            _data.Clear();
            var items = data.Dictionary();
            if (items == null)
            {
                return;
            }
            foreach (var pair in items)
            {
                _data.Add(new Item { id = pair.Key, progress = pair.Value.Float() });
            }
        }

        public class Item
        {
            public string id;
            public float progress;
        }
    }
}
