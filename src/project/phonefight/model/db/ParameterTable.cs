/*
 * Serializable string-to-string map of named parameters, read with getParameter and written with
 * setParameter. Serialization stores keys and values as two arrays paired by index, and the
 * deserializing constructor rebuilds the dictionary from them.
 */
using System;
using System.Runtime.Serialization;
using System.Collections.Generic;

namespace com.nordevo.project.phonefight.model.db
{

    [Serializable]
    class ParameterTable : ISerializable
    {

        private Dictionary<string, string> parameters;

        public ParameterTable()
        {
            parameters = new Dictionary<string, string>();
        }

        /// <summary>
        /// A repeated key in the stored array would make Add throw; values may be null.
        /// </summary>
        public ParameterTable(SerializationInfo info, StreamingContext context)
        {
            string[] keys = (string[])info.GetValue("parametersKeys", typeof(string[]));
            string[] values = (string[])info.GetValue("parametersValues", typeof(string[]));

            parameters = new Dictionary<string, string>();

            for (int i = 0; i < keys.Length; i++)
            {
                parameters.Add(keys[i], values[i]);
            }

        }

        /// <summary>
        /// Returns null for an absent key, so a stored null value and a missing key look the same
        /// to callers.
        /// </summary>
        public string getParameter(string cle)
        {
            string val;
            if (parameters.TryGetValue(cle, out val))
            {
                return val;
            }

            return null;
        }

        /// <summary>
        /// Overwrites an existing value or adds a new pair; a null key makes the dictionary throw
        /// ArgumentNullException.
        /// </summary>
        public void setParameter(string cle, string valeur)
        {
            if (parameters.ContainsKey(cle))
            {
                parameters[cle] = valeur;
            }
            else
            {
                parameters.Add(cle, valeur);
            }
        }

        /// <summary>
        /// The arrays follow the dictionary's enumeration order; only the pairing by index matters
        /// when the dictionary is rebuilt.
        /// </summary>
        public void GetObjectData(SerializationInfo info, StreamingContext ctxt)
        {
            string[] keys = new string[parameters.Count];
            string[] values = new string[parameters.Count];
            int i = 0;
            foreach (string key in parameters.Keys)
            {
                keys[i] = key;
                values[i] = parameters[key];
                i++;
            }
            info.AddValue("parametersKeys", keys);
            info.AddValue("parametersValues", values);

        }
    }
}
