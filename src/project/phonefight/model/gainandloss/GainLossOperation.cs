/*
 * Provides exactly two shared operation values, add and assign; the private constructor prevents
 * any others, so values can be compared by reference.
 */
using System;

namespace com.nordevo.project.phonefight.model.gainandloss
{
    public class GainLossOperation
    {
        public static readonly GainLossOperation ADDITION = new GainLossOperation("add");//刚加
        public static readonly GainLossOperation ASSIGNMENT = new GainLossOperation("assign");//赋值

        private string id;


        private GainLossOperation(String operation)
        {
            this.id = operation;
        }

        /// <summary>
        /// Matches case-insensitively, so "ASSIGN" yields ASSIGNMENT; null input or unknown text
        /// returns null, so callers must check the result.
        /// </summary>
        public static GainLossOperation GetOperation(String operation)
        {
            if (operation == null)
            {
                return null;
            }
            switch (operation.ToLower())
            {
                case "add":
                    return ADDITION;
                case "assign":
                    return ASSIGNMENT;
                default:
                    return null;
            }
        }

        public string ID
        {
            get { return id; }
        }


        public override string ToString()
        {
            // Gives the type name followed by the id, such as "... (add)".
            return base.ToString() + " (" + id + ")";
        }

    }
}
