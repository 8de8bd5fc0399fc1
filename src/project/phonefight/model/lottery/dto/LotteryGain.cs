/*
 * Represents one weighted outcome of a lottery game: a chance percentage, an outcome type and, for
 * Gain outcomes only, the GainLoss awarded. LotteryGame merges equal outcomes through Equals and
 * MergeWith and draws among them by ChancePercentage, while ToHashtable and FromHashtable convert
 * to and from the JSON form.
 */
namespace com.nordevo.project.phonefight.model.lottery.dto {
    public class LotteryGain : com.nordevo.fw.unity.utils.IJsonable {

        private int chancePerc;
        private com.nordevo.project.phonefight.model.gainandloss.GainLoss gain;
        private LotteryGainType gainType;

        public LotteryGain(int chancePerc, LotteryGainType gainType, com.nordevo.project.phonefight.model.gainandloss.GainLoss gain) {
            init(chancePerc, gainType, gain);
        }

        public LotteryGain(System.Collections.Hashtable ht) {
            FromHashtable(ht);
        }

        /// <summary>
        /// Non-Gain types keep no gain, and a Gain type given a null gain becomes Lost, so a Gain
        /// outcome built here carries a gain.
        /// </summary>
        private void init(int chancePerc, LotteryGainType gainType, com.nordevo.project.phonefight.model.gainandloss.GainLoss gain) {
            this.chancePerc = chancePerc;
            this.gainType = gainType;
            if (this.gainType != LotteryGainType.Gain) return;
            this.gain = gain;
            if (this.gain == null) {
                this.gainType = LotteryGainType.Lost;
            }
        }

        /// <summary>
        /// Outcomes of the same non-Gain type are equal whatever their chances, while Gain outcomes
        /// compare their GainLoss; chance percentages are never compared.
        /// </summary>
        public override bool Equals(object obj) {
            if (!(obj is LotteryGain)) return false;

            LotteryGain lg = (LotteryGain)obj;
            if (lg.gainType != this.gainType) return false;
            if (this.gainType != LotteryGainType.Gain) return true;
            return gain.Equals(lg.gain);
        }

        public bool MergeWith(LotteryGain lg) {
            return this.MergeWith(lg, true);
        }

        /// <summary>
        /// Si la fonction retourne true, l'appelant n'aura plus a utiliser "lg":
        /// la fonction a change this.chancePerc = this.chancePerc + lg.ChancePercentage
        /// </summary>
        /// <returns></returns>
        public bool MergeWith(LotteryGain lg, bool checkEquals) {
            // With checkEquals false, the percentages are added even for unequal outcomes; lg
            // itself is not modified.
            if (checkEquals && !this.Equals(lg)) return false;
            chancePerc += lg.ChancePercentage;
            return true;
        }

        public com.nordevo.project.phonefight.model.gainandloss.GainLoss Gain {
            get {
                return gain;
            }
        }

        public int ChancePercentage {
            get {
                return chancePerc;
            }
        }

        public LotteryGainType GainType {
            get {
                return gainType;
            }
        }

        private com.nordevo.fw.unity.utils.parsing.IStringToObject jsonParser {
            get {
                return MainScene.Scene.JsonParser;
            }
        }

        public string ToJson() {
            return jsonParser.EncodeHashtable(this.ToHashtable());
        }

        public bool FromJson(string json) {
            return FromHashtable(jsonParser.DecodeToHashtable(json));
        }

        public System.Collections.Hashtable ToHashtable() {
            System.Collections.Hashtable ht = new System.Collections.Hashtable();
            ht.Add("chancePerc", chancePerc);
            ht.Add("type", gainType.ToString());
            if (gain != null)
                ht.Add("gain", gain.ToHashtable());
            return ht;
        }

        public bool FromHashtable(System.Collections.Hashtable ht) {
            if (ht == null) return false;

            // A missing chancePerc gives 0, because Convert.ToInt32 of null returns 0.
            int chancePerc = System.Convert.ToInt32(ht["chancePerc"]);
            com.nordevo.project.phonefight.model.gainandloss.GainLoss gain = null;
            if (ht["gain"] != null) {
                gain = new com.nordevo.project.phonefight.model.gainandloss.GainLoss(ht["gain"] as System.Collections.Hashtable);
            }
            string LotteryGainType_str = ht["type"] as string;
            // An unknown or missing type defaults to Gain, and init then turns it into Lost if no
            // gain was given; for example, a table holding only chancePerc 10 becomes Lost at 10
            // percent. Matching against enum names is case-sensitive.
            LotteryGainType LotteryGainType = LotteryGainType.Gain;
            foreach (LotteryGainType e in System.Enum.GetValues(typeof(LotteryGainType))) {
                if (LotteryGainType_str == e.ToString()) {
                    LotteryGainType = e;
                }
            }

            init(chancePerc, LotteryGainType, gain);

            return true;
        }
    }
}
