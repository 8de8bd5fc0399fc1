/*
 * A skill definition parsed from long-key Hashtables: id, rarity threshold, frequency in minutes,
 * a gain, and an optional value overriding the gain's amount. SkillRunning uses the frequency to
 * count the periods owed and the rarity score as the luck threshold for each award.
 */
using System.Collections;

using com.nordevo.fw.unity.file;
using com.nordevo.fw.unity.utils;
using com.nordevo.fw.unity.utils.parsing;
using com.nordevo.project.phonefight.model.care;
using com.nordevo.project.phonefight.model.common.categories;
using com.nordevo.project.phonefight.model.common.identify;
using com.nordevo.project.phonefight.model.common.rank;
using com.nordevo.project.phonefight.model.common.rarity;
using com.nordevo.project.phonefight.model.gainandloss;


namespace com.nordevo.project.phonefight.model.skills {
	public class SkillDto : IJsonable, IRare {

		// JSON Hashtable decoded as Hashtable
		protected string id;
		protected int rarityScore;
		protected float frequencyMinutes; // convert in int
		protected GainLoss gain;
		protected object gainValue;

		public SkillDto() {
		}

		public SkillDto(Hashtable json) {
			this.FromHashtable(json);
		}



		public string ID {
			get {
				return this.id;
			}
		}

		public float FrequencyInMinutes {
			get {
				return this.frequencyMinutes;
			}
		}

		public GainLoss Gain {
			get {
				return this.gain;
			}
		}

		public object GainValue {
			get {
				return this.gainValue;
			}
		}


		/// <summary>
		/// Copies everything except id. The gain object is shared with newSkill, not copied.
		/// </summary>
		public void UpdateWithSkill(SkillDto newSkill) {
			this.rarityScore = newSkill.rarityScore;
			this.frequencyMinutes = newSkill.frequencyMinutes;
			this.gain = newSkill.gain;
			this.gainValue = newSkill.gainValue;
		}



		public int RarityScore {
			get {
				return rarityScore;
			}
			set {
				rarityScore = value;
			}
		}

		private IStringToObject jsonParser {
			get {
				return MainScene.Scene.JsonParser;
			}
		}
		public string ToJson() {
			return jsonParser.EncodeHashtable (ToHashtable ());
		}

		public bool FromJson(string json) {
			return FromHashtable(jsonParser.DecodeToHashtable(json));
		}

		/// <summary>
		/// gain and gainValue are left out when null, which FromHashtable treats as absent.
		/// </summary>
		public Hashtable ToHashtable() {
			Hashtable ht = new Hashtable();
			ht.Add("id", this.id);
			ht.Add("rarityScore", this.rarityScore);
			ht.Add("frequencyMinutes", this.frequencyMinutes);
			if (this.gain != null) {
				ht.Add("gain", this.gain.ToHashtable());
			}
			if (this.gainValue != null) {
				ht.Add("gainValue", this.gainValue);
			}
			return ht;
		}

		public bool FromHashtable(Hashtable ht) {
			if (ht == null) {
				return false;
			}

			this.id = (string) ht["id"];
			// Missing keys become 0 through Convert.ToInt32(null). The frequency is rounded to the
			// nearest even whole number, so 2.5 becomes 2.
			this.rarityScore = System.Convert.ToInt32(ht["rarityScore"]);
			this.frequencyMinutes = System.Convert.ToInt32(ht["frequencyMinutes"]);
			if (ht["gain"] != null) {
				this.gain = new GainLoss();
				this.gain.FromHashtable((Hashtable) ht["gain"]);
			}

			// Only doubles and bools are kept, with doubles made int, so 5.0 gives 5. Any other
			// type leaves the earlier gainValue.
			if (ht["gainValue"] != null) {
				//* Test runtime type
				object value = ht["gainValue"];
				var gainValueType = value.GetType();
				if (gainValueType == typeof(double)) {
					this.gainValue = System.Convert.ToInt32((double) value);
				}
				else if (gainValueType == typeof(bool)) {
					this.gainValue = (bool) value;
				}
			}
			return true;
		}

		public string ToServerJson() {
			return ToJson();
		}

		private void debug(string m) {
			DebugUtils.Channel("dev").Log("SkillDto : " + m);
		}
	}
}
