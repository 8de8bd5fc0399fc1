/*
 * Describes one bubble shown during a fight: its animation parameters and either a gain or a bomb.
 * The constructor turns the short target name into a full property ID. When the lookup returns the
 * same text unchanged, the bubble is a bomb with no gain. Otherwise it is an addition of gainValue
 * to that property.
 */
using System;
using System.Collections;
using com.nordevo.project.phonefight.model.gainandloss;

namespace com.nordevo.project.phonefight.model.fights.dto {
    public class FightBubbleModel {
        public Hashtable HtAnimParam;
        public FightBubbleType BubbleType;
        public GainLoss Gain;

        public FightBubbleModel(Hashtable htAnimParam, string gainTargetPropIdShortName, int gainValue) {
            HtAnimParam = htAnimParam;
            string gainTargetPropId = GainLossUtilities.GetGainTargetPropIdFromShortWord(gainTargetPropIdShortName);
            if ( gainTargetPropId == gainTargetPropIdShortName ) {
                Gain = null;
                BubbleType = FightBubbleType.Bomb;
            }
            else {
                BubbleType = FightBubbleType.Gainloss;
                Gain = new GainLoss(
                    gainTargetPropId,
                    GainLossOperation.ADDITION,
                    false,
                    gainValue
                );
            }
        }

        /// <summary>
        /// Returns 0.0 when the table is missing, the key is absent, or the value is not a boxed
        /// double. An int stored under the key also yields 0.0.
        /// </summary>
        public double GetAnimParamValueDouble(string key) {
            double ret = 0.0;
            if ( HtAnimParam == null ) return ret;
            if ( HtAnimParam[key] == null ) return ret;
            if ( !( HtAnimParam[key] is double ) ) return ret;
            return (double) HtAnimParam[key];
        }

        public int GetAnimParamValueInt(string key) {
            // Convert.ToInt32 rounds to the nearest integer and sends halves to even: 2.5 gives 2
            // and 3.5 gives 4.
            return Convert.ToInt32(GetAnimParamValueDouble(key));
        }

        public float GetAnimParamValueFloat(string key) {
            return (float) GetAnimParamValueDouble(key);
        }

        public float MoveDuration{
            get { return GetAnimParamValueFloat("moveDur"); }
        }
    }
}
