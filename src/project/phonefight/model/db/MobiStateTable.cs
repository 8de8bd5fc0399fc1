/*
 * Serializable index that maps a date to a sequential integer, from which file paths of the form
 * "/MobiState_<n>.mob" are built. addMobiState hands out numbers from maxIndex, which grows by one
 * per call. The date order of the SortedList selects either the latest entry or the latest one not
 * after a given date. Serialization flattens the list into parallel key and value arrays plus
 * maxIndex.
 */
using System;
using System.Runtime.Serialization;
using System.Collections.Generic;
using System.Linq;


namespace com.nordevo.project.phonefight.model.db
{

    [Serializable]
    class MobiStateTable : ISerializable
    {
        private SortedList<DateTime, int> saves;
        private int maxIndex;

        public MobiStateTable()
        {
            saves = new SortedList<DateTime, int>();
            maxIndex = 0;
        }

        /// <summary>
        /// Rebuilds the list from the arrays written by GetObjectData; it relies on both arrays
        /// having the same length, and a repeated date would make Add throw.
        /// </summary>
        public MobiStateTable(SerializationInfo info, StreamingContext context)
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
        /// Numbers follow call order, not date order: the first call gets 0, the second 1. Adding a
        /// date that is already present throws ArgumentException.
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

        public string getLastMobiStatePath()
        {
            // Throws on an empty table. This one builds the name from the index of the latest
            // date.
            return "/MobiState_" + saves.Values[saves.Count - 1] + ".mob";
        }

        /// <summary>
        /// Takes the last pair in date order whose date is on or before date; if every date is
        /// later, or the table is empty, Last throws InvalidOperationException.
        /// </summary>
        public string getLastMobiStatePathBefore(DateTime date)
        {
            return "/MobiState_" + saves.Last(a => a.Key <= date).Value + ".mob";
        }
    }
}
