/*
 * Keeps one save slot's campaign progress: tutorial settings and completed tutorial ids, creatures
 * met, loss and stat counters, and a difficulty paired with a recorded minimum difficulty.
 * ToElementary turns it into an ElementaryDictionary and FromElementary fills it back using the
 * same key names, so a new field has to be added to both methods. Difficulty values are clamped to
 * 0..2 on every path in. The two sets are created once in the constructor and are only cleared and
 * refilled on load, so references to them held elsewhere keep seeing current contents.
 */
using RalteNex;
using System.Collections.Generic;
using UnityEngine;

namespace GameData
{
    public class Progress : IPersistentData
    {
        public const string Id = "Progress";

        private int _difficulty;
        /// <summary>
        /// Null until InitializeDifficulty, UpdateMinDifficulty or a save carrying minDifficulty
        /// sets it; while it is null, minDifficulty reports the current difficulty.
        /// </summary>
        private int? _minDifficulty;

        public Progress()
        {
            encounteredCreatures = new HashSet<string>();
            completedTutorials = new HashSet<string>();
        }

        public bool disableTutorial { get; set; }

        public HashSet<string> completedTutorials { get; private set; }

        public HashSet<string> encounteredCreatures { get; private set; }

        public int consecutiveLosses { get; set; }
        public int difficultyFallbackSkipped { get; set; }

        // stats
        public int chestsPicked { get; set; }
        public int speedUsed { get; set; }
        public int armorUsed { get; set; }
        public int unitsInspired { get; set; }
        public int fireArrowDamageDealt { get; set; }

        /// <summary>
        /// Difficulty of the game, from 0 to 2.
        /// </summary>
        public int difficulty
        {
            get
            {
                return _difficulty;
            }
            set
            {
                // Out-of-range values are clamped rather than rejected: setting 5 stores 2 and
                // setting -1 stores 0. The setter leaves the recorded minimum alone, so
                // UpdateMinDifficulty has to be called for the minimum to follow a lower value.
                _difficulty = Mathf.Clamp(value, 0, 2);
            }
        }

        public int minDifficulty
        {
            get
            {
                return _minDifficulty ?? _difficulty;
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

        /// <summary>
        /// Starts a fresh difficulty record by giving both the current value and the minimum the
        /// clamped input; InitializeDifficulty(3) leaves both at 2 and discards any lower minimum
        /// recorded earlier.
        /// </summary>
        public void InitializeDifficulty(int difficulty)
        {
            // The parameter shadows the difficulty property, so this clamps the argument and not
            // the stored value.
            difficulty = Mathf.Clamp(difficulty, 0, 2);
            _difficulty = difficulty;
            _minDifficulty = difficulty;
        }

        /// <summary>
        /// Lowers the recorded minimum to the current difficulty when it is unset or higher, and
        /// returns true only when it changed. Example: with minimum 1 and difficulty 0, the minimum
        /// becomes 0 and the result is true; with difficulty 2 the minimum stays 1 and the result
        /// is false.
        /// </summary>
        public bool UpdateMinDifficulty()
        {
            if (!_minDifficulty.HasValue || _difficulty < _minDifficulty.Value)
            {
                _minDifficulty = _difficulty;
                return true;
            }
            return false;
        }

        /// <summary>
        /// Scalar fields are always written. minDifficulty is written only when set, and each id
        /// set only when it holds at least one non-blank id, so an empty list is never stored under
        /// either key.
        /// </summary>
        public ElementaryType ToElementary()
        {
            var data = new ElementaryDictionary
            {
                { "disableTutorial", disableTutorial },
                { "consecutiveLosses", consecutiveLosses },
                { "difficulty", _difficulty },
                { "difficultyFallbackSkipped", difficultyFallbackSkipped },
                { "chestsPicked", chestsPicked },
                { "speedUsed", speedUsed },
                { "armorUsed", armorUsed },
                { "unitsInspired", unitsInspired },
                { "fireArrowDamageDealt", fireArrowDamageDealt }
            };

            if (_minDifficulty != null)
            {
                data.Add("minDifficulty", _minDifficulty.Value);
            }

            if (encounteredCreatures.Count > 0)
            {
                // The set's count is only the starting capacity; blank or whitespace ids are
                // dropped, so the list can end up shorter than the set or empty.
                var array = new ElementaryList(encounteredCreatures.Count);
                foreach (var id in encounteredCreatures)
                {
                    if (!PPText.IsNullOrWhiteSpace(id))
                    {
                        array.Add(id);
                    }
                }
                if (array.Count > 0)
                {
                    data["encounteredCreatures"] = array;
                }
            }

            if (completedTutorials.Count > 0)
            {
                var tutorials = new ElementaryList(completedTutorials.Count);
                foreach (var id in completedTutorials)
                {
                    if (!PPText.IsNullOrWhiteSpace(id))
                    {
                        tutorials.Add(id);
                    }
                }
                if (tutorials.Count > 0)
                {
                    data["completedTutorials"] = tutorials;
                }
            }

            return data;
        }

        /// <summary>
        /// Reads each field back from the keys ToElementary writes. minDifficulty stays null when
        /// its key is missing, and both id sets are cleared first, so a load replaces their
        /// contents instead of merging into them.
        /// </summary>
        public void FromElementary(ElementaryType data)
        {
            disableTutorial = data.Bool("disableTutorial");
            consecutiveLosses = data.Int("consecutiveLosses");
            // Clamped again here, so any stored value outside 0..2 is pulled back into range.
            _difficulty = Mathf.Clamp(data.Int("difficulty"), 0, 2);
            _minDifficulty = null;
            if (!data.IsNull("minDifficulty"))
            {
                _minDifficulty = Mathf.Clamp(data.Int("minDifficulty"), 0, 2);
            }
            difficultyFallbackSkipped = data.Int("difficultyFallbackSkipped");
            chestsPicked = data.Int("chestsPicked");
            speedUsed = data.Int("speedUsed");
            armorUsed = data.Int("armorUsed");
            unitsInspired = data.Int("unitsInspired");
            fireArrowDamageDealt = data.Int("fireArrowDamageDealt");
            encounteredCreatures.Clear();
            var creaturesData = data.List("encounteredCreatures");
            if (creaturesData != null)
            {
                foreach (var id in creaturesData)
                {
                    var it = id.String();
                    if (!PPText.IsNullOrWhiteSpace(it))
                    {
                        encounteredCreatures.Add(it);
                    }
                }
            }
            completedTutorials.Clear();
            // The creaturesData variable is reused here to hold the completed tutorials list.
            creaturesData = data.List("completedTutorials");
            if (creaturesData != null)
            {
                foreach (var id in creaturesData)
                {
                    var it = id.String();
                    if (!PPText.IsNullOrWhiteSpace(it))
                    {
                        completedTutorials.Add(it);
                    }
                }
            }
        }
    }
}
