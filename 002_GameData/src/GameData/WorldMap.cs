/*
 * Stores one slot's world map state as an open ElementaryDictionary that the data getter creates
 * lazily and that is saved unchanged. NotifyEvent appends a payload to the notifications list at
 * the path nodes, node, events, nodeEvent.
 */
using RalteNex;
using UnityEngine;

namespace GameData
{
    public class WorldMap : IPersistentData
    {
        public const string Id = "WorldMap";

        private ElementaryDictionary _data;

        public WorldMap()
        {
        }

        public ElementaryDictionary data
        {
            get
            {
                return _data ?? (_data = new ElementaryDictionary());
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

        public void NotifyEvent(string node, string nodeEvent, ElementaryType data)
        {
            if (string.IsNullOrEmpty(node))
            {
                Debug.Log("Finish battle: node is empty");
            }
            if (string.IsNullOrEmpty(nodeEvent))
            {
                Debug.Log("Finish battle: node event is empty");
            }
            // Empty node or event names are logged, and the append still runs with them.
            this.data.DictionaryW("nodes").DictionaryW(node).DictionaryW("events").DictionaryW(nodeEvent).ListW("notifications").Add(data);
        }

        public ElementaryType ToElementary()
        {
            return _data;
        }

        public void FromElementary(ElementaryType data)
        {
            // When Dictionary() yields null, an empty dictionary replaces the old state, so
            // ToElementary after such a load returns an empty dictionary rather than null.
            _data = data.Dictionary() ?? new ElementaryDictionary();
        }
    }
}
