/*
 * Stores experience amounts keyed by a level and a group role ID, and tracks the lowest and
 * highest stored level. LookupValue clamps the level to that range and falls back to the Standard
 * role's entry. FindLevel uses LookupValue level by level to turn an experience total back into a
 * level.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using AlviVik.XAMLUtilities;

namespace AdventureTools.Core
{
    [DataContract]
    public class ExperienceTable
    {
        /// <summary>
        /// The range starts at opposite extremes so that the first StoreValue sets both bounds to
        /// its level.
        /// </summary>
        public ExperienceTable()
        {
            Values = new Dictionary<KeyValuePair<int, string>, int>();
            HighestLevel = int.MinValue;
            LowestLevel = int.MaxValue;
        }
        
        [Serialize]
        public int HighestLevel
        {
            get;
            set;
        }

        [Serialize]
        public int LowestLevel
        {
            get;
            set;
        }

        /// <summary>
        /// The dictionary is private but marked for serialization, so stored values persist with
        /// the table.
        /// </summary>
        [Serialize]
        Dictionary<KeyValuePair<int, string>, int> Values
        {
            get;
            set;
        }

        public int? LookupValue(int level, string groupRole)
        {
            // Clamps to the stored range; with no entries this gives int.MinValue.
            level = Math.Min(HighestLevel, Math.Max(LowestLevel, level));
            int foundValue;
            if (Values.TryGetValue(new KeyValuePair<int, string>(level, groupRole), out foundValue))
            {
                return foundValue;
            }
            else
            {
                // A role with no entry at this level uses the Standard role's amount, or null if
                // that is missing too.
                if (Values.TryGetValue(new KeyValuePair<int, string>(level, GroupRole.Standard), out foundValue))
                {
                    return foundValue;
                }
                else
                {
                    return null;
                }
            }
        }

        /// <summary>
        /// Returns the level just before the first one whose amount exceeds the experience: with 0,
        /// 500 and 1000 at levels 1 to 3, 700 experience stops at level 3 and returns 2. Amounts
        /// below the first threshold return LowestLevel, and null lookups are skipped. With an
        /// empty table the loop never runs and int.MinValue is returned.
        /// </summary>
        public int FindLevel(int experience, string groupRole)
        {
            for (int levelCheck = LowestLevel; levelCheck <= HighestLevel; levelCheck++)
            {
                int? currExp = LookupValue(levelCheck, groupRole);
                if (currExp > experience && currExp != null)
                {
                    return Math.Max(levelCheck - 1, LowestLevel);
                }
            }
            return HighestLevel;
        }

        /// <summary>
        /// The bounds are widened before Add, which throws on a repeated level and role pair.
        /// </summary>
        public void StoreValue(int level, string groupRole, int value)
        {
            if (level > HighestLevel)
            {
                HighestLevel = level;
            }
            if(level < LowestLevel)
            {
                LowestLevel = level;
            }
            Values.Add(new KeyValuePair<int, string>(level, groupRole), value);
        }
    }
}
