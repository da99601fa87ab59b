/*
 * Maps a table name, then a pair of level and modifier, to a DamageValue. It keeps the lowest and
 * highest stored level so that lookups clamp into the filled range. StoreValue creates each named
 * table the first time that name is seen.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using System.Runtime.Serialization;
using AlviVik.XAMLUtilities;

namespace AdventureTools.Core
{
    [DataContract]
    public class DamageTable
    {
        public DamageTable()
        {
            Tables = new Dictionary<string, Dictionary<KeyValuePair<int, string>, DamageValue>>();
        }

        [Serialize]
        public Dictionary<string, Dictionary<KeyValuePair<int, string>, DamageValue>> Tables
        {
            get;
            set;
        }

        /// <summary>
        /// The extremes start at 500 for the minimum and 0 for the maximum, so the first stored
        /// level between 0 and 500 sets both bounds.
        /// </summary>
        int minLevel = 500;
        [Serialize]
        public int MinLevel
        {
            get
            {
                return minLevel;
            }
            set
            {
                minLevel = value;
            }
        }

        int maxLevel = 0;
        [Serialize]
        public int MaxLevel
        {
            get
            {
                return maxLevel;
            }
            set
            {
                maxLevel = value;
            }
        }

        public DamageValue LookupValue(int level, string modifier, string tablename)
        {
            // Clamps the level into the stored range: with levels 1 to 30, level 35 becomes 30 and
            // level -2 becomes 1. With nothing stored, Min(0, level) is raised to 500, so the
            // lookup misses.
            level = Math.Max(Math.Min(MaxLevel, level), MinLevel);
            DamageValue foundValue;
            Dictionary<KeyValuePair<int, string>, DamageValue> table = Tables.ContainsKey(tablename) ? Tables[tablename] : null;
            if (table != null && table.TryGetValue(new KeyValuePair<int, string>(level, modifier), out foundValue))
            {
                // The stored object itself gets its Level set to the clamped level and is
                // returned, so every caller shares and changes the same table entry.
                foundValue.Level = level;
                return foundValue;
            }
            else
            {
                return null;
            }
        }

        public void StoreValue(int level, string modifier, string tablename, string damagestring)
        {
            // Wraps the text in a new DamageValue with Level and Expression set, then stores it
            // through the overload below.
            StoreValue(level, modifier, tablename, new DamageValue(){Level = level, Expression = damagestring});
        }

        public void StoreValue(int level, string modifier, string tablename, DamageValue value)
        {
            Dictionary<KeyValuePair<int, string>, DamageValue> table = Tables.ContainsKey(tablename) ? Tables[tablename] : null;
            if (table == null)
            {
				table = new Dictionary<KeyValuePair<int, string>, DamageValue>();
                Tables.Add(tablename, table);
            }
            // Dictionary.Add throws on a repeated level and modifier in the same table, and in
            // that case the level bounds below are not widened.
            table.Add(new KeyValuePair<int, string>(level, modifier), value);
            MinLevel = Math.Min(MinLevel, level);
            MaxLevel = Math.Max(MaxLevel, level);
        }
    }
}
