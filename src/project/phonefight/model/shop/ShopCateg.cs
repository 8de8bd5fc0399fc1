/*
 * Holds one shop category's id, ranking and two scores, and converts it to and from a Hashtable
 * and JSON text. The JSON forms go through the Hashtable forms, using the parser held by the main
 * scene. The server methods use the same format as the plain ones. UpdateWithCateg copies ranking
 * and scores from another category.
 */
using System.Collections;

using UnityEngine;

using com.nordevo.fw.unity.utils;
using com.nordevo.fw.unity.utils.parsing;
using com.nordevo.project.phonefight.model.common.identify;
using com.nordevo.project.phonefight.model.common.rank;

namespace com.nordevo.project.phonefight.model.shop
{
    public class ShopCateg : IJsonable, IIdentifiable, IRankable
    {
        // -------- members
        protected string id;

        protected int ranking = 0;
        protected int gainScore = 0;
        protected int packScore = 0;

        // -------- constructor

        public ShopCateg ()
        {
        }

        public ShopCateg (Hashtable ht) : this()
        {
            FromHashtable (ht);
        }

        /// <summary>
        /// The id is left as it is, so this object keeps its identity while taking the other
        /// category's ranking and scores.
        /// </summary>
        public void UpdateWithCateg (ShopCateg update)
        {
            this.gainScore = update.gainScore;
            this.packScore = update.packScore;
            this.ranking = update.ranking;
        }


        // -------- public accessors

		public string Id { get { return id; } set { id = value; } }

        public override string ToString ()
        {
            return "ShopCateg : " + ToJson ();
        }

        public int Ranking { get { return ranking; } set { ranking = value; } }
        public int GainScore{ get { return gainScore; } }
        public int PackScore { get { return packScore; } }

        /// <summary>
        /// The parser is read from the scene on each access, so the JSON methods need
        /// MainScene.Scene set up first.
        /// </summary>
        private IStringToObject jsonParser { get { return MainScene.Scene.JsonParser; } }


        // -------- public operations

        public string ToJson ()
        {
            return jsonParser.EncodeHashtable (ToHashtable ());
        }

        public bool FromJson (string json)
        {
            Hashtable ht = jsonParser.DecodeToHashtable (json);
            return FromHashtable (ht);
        }

        public Hashtable ToHashtable ()
        {
            // These keys match the ones FromHashtable reads, so a round trip restores all four
            // fields.
            Hashtable ht = new Hashtable ();
			ht.Add("id", id);
            ht.Add("ranking", ranking);
            ht.Add("gainScore", gainScore);
            ht.Add("packScore", packScore);
            return ht;
        }

        public bool FromHashtable (Hashtable ht)
        {
            if (ht == null)
            {
                // A null table leaves every field untouched.
                return false;
            }

            id = (string)ht["id"];
            // Each number must be stored as a boxed double for the cast to work. A missing ranking
            // becomes -1, while missing scores become 0. Convert.ToInt32 rounds half to even, so
            // 2.5 becomes 2 and 3.5 becomes 4.
            ranking = ht["ranking"] == null ? -1 : System.Convert.ToInt32((double)ht["ranking"]);
            gainScore = ht["gainScore"] == null ? 0 : System.Convert.ToInt32((double)ht["gainScore"]);
            packScore = ht["packScore"] == null ? 0 : System.Convert.ToInt32((double)ht["packScore"]);
            return true;
        }

        public bool FromServerJson (string json)
        {
            return FromJson (json);
        }

        public bool FromServerHashtable (Hashtable ht)
        {
            return FromHashtable (ht);
        }

        public string ToServerJson ()
        {
            return ToJson ();
        }

        public Hashtable ToServerHashtable ()
        {
            return ToHashtable ();
        }
    }
}
