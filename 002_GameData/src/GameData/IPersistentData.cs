using RalteNex;

namespace GameData
{
    /// <summary>
    /// Data SaveManager keeps in a file of its own, named by DataId and, when HasSlot, the current
    /// slot.
    /// </summary>
    public interface IPersistentData
    {
        string DataId { get; }

        bool HasSlot { get; }

        ElementaryType ToElementary();

        /// <summary>
        /// Receives null when nothing was stored.
        /// </summary>
        void FromElementary(ElementaryType data);
    }
}
