/*
 * Data describing a bubble: its type, its gain and its move duration.
 */
using com.nordevo.project.phonefight.model.gainandloss;

namespace com.nordevo.project.phonefight.view.ui.fights.interactions
{
    public class FightBubbleData : FightInteractionData
    {
        protected GainLoss gain;

        public FightBubble.FightBubbleTypes BubbleType;

        /// <summary>
        /// Defaults to 5.
        /// </summary>
        public float MoveDuration = 5f;

        public FightBubbleData()
        {
        }

        public GainLoss Gain
        {
            get
            {
                return gain;
            }
            set
            {
                // Assigning a gain also marks the bubble as a gain/loss bubble.
                gain = value;
                BubbleType = FightBubble.FightBubbleTypes.Gainloss;
            }
        }
    }
}
