/*
 * Defines four string keys named after special abilities, plus an array holding all four in
 * archer, scout, footman, knight order.
 */
namespace GameData
{
    public static class Flags
    {
        public const string ArcherSpecial = "ArcherSpecialEnabled";
        public const string ScoutSpecial = "ScoutSpecialEnabled";
        public const string FootmanSpecial = "FootmanSpecialEnabled";
        public const string KnightSpecial = "KnightSpecialEnabled";

        public static readonly string[] Abilities = { ArcherSpecial, ScoutSpecial, FootmanSpecial, KnightSpecial };
    }
}
