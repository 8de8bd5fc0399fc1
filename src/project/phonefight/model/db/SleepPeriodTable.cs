/*
 * Serializable index that maps dates to sequential integers used to name files
 * "/SleepPeriod_<n>.mob". It has the same layout and serialization entry names as MobiStateTable,
 * and its add method is likewise named addMobiState. The date order of the SortedList selects the
 * latest entry, or the latest one not after a given date.
 */
using System;
using System.Runtime.Serialization;
using System.Collections.Generic;
using System.Linq;

namespace com.nordevo.project.phonefight.model.db
{

    [Serializable]
    class SleepPeriodTable : ISerializable
    {
        private SortedList<DateTime, int> saves;
        private int maxIndex;

        public SleepPeriodTable()
        {
            saves = new SortedList<DateTime, int>();
            maxIndex = 0;
        }

        public SleepPeriodTable(SerializationInfo info, StreamingContext context)
        {
            DateTime[] keys = (DateTime[])info.GetValue("savesKeys", typeof(DateTime[]));
            int[] values = (int[])info.GetValue("savesValues", typeof(int[]));
            maxIndex = (int)info.GetValue("maxIndex", typeof(int));
            saves = new SortedList<DateTime, int>();

            for (int i = 0; i < keys.Length; i++)
            {
                saves.Add(keys[i], values[i]);
            }
        }

        public SortedList<DateTime, int> getSaves()
        {
            return saves;
        }

        /// <summary>
        /// Numbers follow call order from maxIndex: 0, then 1, and so on; a date that is already
        /// present throws ArgumentException.
        /// </summary>
        public void addMobiState(DateTime tmpDate)
        {
            saves.Add(tmpDate, maxIndex++);
        }


        public void GetObjectData(SerializationInfo info, StreamingContext ctxt)
        {
            DateTime[] keys = new DateTime[saves.Count];
            int[] values = new int[saves.Count];
            int i = 0;
            foreach (DateTime key in saves.Keys)
            {
                keys[i] = key;
                values[i] = saves[key];
                i++;
            }
            info.AddValue("savesKeys", keys);
            info.AddValue("savesValues", values);
            info.AddValue("maxIndex", maxIndex);

        }

        /// <summary>
        /// Returns the value stored for the latest date; on an empty table the index -1 throws
        /// ArgumentOutOfRangeException.
        /// </summary>
        public string getLastMobiStatePath()
        {
            return "/SleepPeriod_" + saves.Values[saves.Count - 1] + ".mob";
        }

        /// <summary>
        /// Last throws InvalidOperationException when no date is on or before date.
        /// </summary>
        public string getLastMobiStatePathBefore(DateTime date)
        {
            return "/SleepPeriod_" + saves.Last(a => a.Key <= date).Value + ".mob";
        }

    }
}
