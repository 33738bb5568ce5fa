/*
 * Holds one slot's free-form key-value data as an ElementaryDictionary that is saved unchanged.
 * The Data getter creates an empty dictionary on demand, but ToElementary returns null until Data
 * is read or a load runs, which lets Save leave the key out.
 */
using RalteNex;

namespace GameData
{
    public class Variables : IPersistentData
    {
        public const string Id = "Variables";

        private ElementaryDictionary _data;

        public Variables()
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

        public ElementaryDictionary Data
        {
            get
            {
                return _data ?? (_data = new ElementaryDictionary());
            }
        }

        public ElementaryType ToElementary()
        {
            return _data;
        }

        public void FromElementary(ElementaryType data)
        {
            _data = data.Dictionary() ?? new ElementaryDictionary();
        }
    }
}
