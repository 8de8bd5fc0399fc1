/*
 * Serializable ledger that holds debits and credits as amounts keyed by their UTC time, each list
 * seeded with a 0 entry at construction. Adding beyond 500 entries compacts the list by folding
 * its oldest entries into a single summed entry. The serializer stores each list as parallel key
 * and value arrays. MoneyOperation carries no data and serializes nothing.
 */
using System;
using System.Runtime.Serialization;
using System.Collections.Generic;

namespace com.nordevo.project.phonefight.model.db
{
    [Serializable]
    class MoneyAccount : ISerializable
    {
        private SortedList<DateTime, int> debit;
        private SortedList<DateTime, int> credit;

        public MoneyAccount()
        {
            debit = new SortedList<DateTime, int>();
            addDebit(0);
            credit = new SortedList<DateTime, int>();
            addCredit(0);
        }

        /// <summary>
        /// Reads the four arrays that GetObjectData writes; the loops run over the value arrays, so
        /// each key array must be at least as long.
        /// </summary>
        public MoneyAccount(SerializationInfo info, StreamingContext context)
        {
            DateTime[] keysd = (DateTime[])info.GetValue("debitKeys", typeof(DateTime[]));
            DateTime[] keysc = (DateTime[])info.GetValue("creditKeys", typeof(DateTime[]));
            int[] valuesd = (int[])info.GetValue("debit", typeof(int[]));
            int[] valuesc = (int[])info.GetValue("credit", typeof(int[]));

            debit = new SortedList<DateTime, int>();
            credit = new SortedList<DateTime, int>();

            for (int i = 0; i < valuesd.Length; i++)
            {
                debit.Add(keysd[i], valuesd[i]);
            }
            for (int i = 0; i < valuesc.Length; i++)
            {
                credit.Add(keysc[i], valuesc[i]);
            }
        }

        public void addDebit(int amount)
        {
            // Uses DateTime.UtcNow as the key, moved forward one tick at a time while that key
            // is already taken.
            DateTime now = DateTime.UtcNow;
            while (debit.ContainsKey(now)) now = now.AddTicks(1);
            debit.Add(now, amount);
            //summarize debit if its bigger than 500 values
            if (debit.Count > 500)
            {
                // Walking the keys in date order, values are added to sum until a key newer than
                // one month ago is reached or the position passes 250. That entry is included, the
                // total is stored under the earliest key, and every remaining entry is copied
                // unchanged. Example with 501 entries all older than a month: positions 0 to 251,
                // which are 252 values, collapse into one, leaving 250 entries. If the very first
                // entry is recent, it alone forms the sum and nothing shrinks.
                int sum = 0;
                DateTime laLimite = DateTime.UtcNow.AddMonths(-1);

                SortedList<DateTime, int> tmp = new SortedList<DateTime, int>();
                bool hasPassed = false;
                //used to check if we have too many values
                int oc = 0;
                // last stays the oldest key, so the summed entry keeps the oldest date.
                DateTime last = debit.Keys[0];
                foreach (DateTime key in debit.Keys)
                {
                    if (!hasPassed)
                    {
                        //date is too old?
                        sum += debit[key];
                        if (laLimite < key)
                        {
                            hasPassed = true;
                        }
                        //too many values?
                        if (oc > 250)
                        {
                            hasPassed = true;
                        }
                        if (hasPassed)
                        {
                            //add the summary
                            tmp.Add(last, sum);
                        }
                    }
                    else
                    {
                        //add the classic values
                        tmp.Add(key, debit[key]);
                    }
                    oc++;
                }
                //set the new summarized array
                debit = tmp;
            }
        }

        /// <summary>
        /// Same compaction as addDebit, with the same thresholds, applied to the credit list.
        /// </summary>
        public void addCredit(int amount)
        {
            // Moves the key forward one tick while it is taken, so two credits in the same instant
            // both keep their entries.
            DateTime now = DateTime.UtcNow;
            while (credit.ContainsKey(now)) now = now.AddTicks(1);
            credit.Add(now, amount);
            //summarize credits if its bigger than 500 gets summarized
            if (credit.Count > 500)
            {
                int sum = 0;
                DateTime laLimite = DateTime.UtcNow.AddMonths(-1);

                SortedList<DateTime, int> tmp = new SortedList<DateTime, int>();
                bool hasPassed = false;
                int oc = 0;
                DateTime last = credit.Keys[0];
                foreach (DateTime key in credit.Keys)
                {
                    if (!hasPassed)
                    {
                        sum += credit[key];
                        //date is too old?
                        if (laLimite < key)
                        {
                            hasPassed = true;
                        }
                        //too many values
                        if (oc > 250)
                        {
                            hasPassed = true;
                        }
                        if (hasPassed)
                        {
                            tmp.Add(last, sum);
                        }
                    }
                    else
                    {
                        tmp.Add(key, credit[key]);
                    }
                    oc++;
                }

                credit = tmp;
            }
        }

        /// <summary>
        /// Key and value arrays are filled in the same date order, so index i in each array forms
        /// one pair; the entry names must match those the deserializing constructor reads.
        /// </summary>
        public void GetObjectData(SerializationInfo info, StreamingContext ctxt)
        {
            int[] valuesd = new int[debit.Count];
            int[] valuesc = new int[credit.Count];
            DateTime[] keysd = new DateTime[debit.Count];
            DateTime[] keysc = new DateTime[credit.Count];
            int i = 0;
            foreach (DateTime key in debit.Keys)
            {
                keysd[i] = key;
                valuesd[i] = debit[key];
                i++;
            }
            i = 0;
            foreach (DateTime key in credit.Keys)
            {
                keysc[i] = key;
                valuesc[i] = credit[key];
                i++;
            }
            info.AddValue("debitKeys", keysd);
            info.AddValue("creditKeys", keysc);
            info.AddValue("debit", valuesd);
            info.AddValue("credit", valuesc);

        }

    }

    /// <summary>
    /// Has no fields; both serialization members are empty, and its only constructor is the
    /// deserializing one, so instances come only from deserialization.
    /// </summary>
    [Serializable]
    class MoneyOperation : ISerializable
    {

        public MoneyOperation(SerializationInfo info, StreamingContext context)
        {
        }

        public void GetObjectData(SerializationInfo info, StreamingContext ctxt)
        {

        }
    }
}
