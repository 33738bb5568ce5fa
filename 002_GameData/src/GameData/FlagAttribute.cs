/*
 * A Unity property attribute that takes no arguments and carries no data of its own.
 */
using UnityEngine;

namespace GameData
{
    public class FlagAttribute : PropertyAttribute
    {
        public FlagAttribute()
        {
        }
    }
}
