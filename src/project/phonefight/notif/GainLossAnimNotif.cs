/*
 * Notification asking for a gain or loss particle animation at PosX and PosY, built publicly only
 * with its fixed type and bubbling on.
 */
using com.nordevo.fw.unity.notif;
using com.nordevo.project.phonefight.model.gainandloss;

namespace com.nordevo.project.phonefight.notif
{
    public class GainLossAnimNotif : GainLossNotif
    {
        public const string ANIMATE_GAIN_LOSS_PARTICLES = "GainLossAnimNotif_ANIMATE_GAIN_LOSS_PARTICLES";
        public float PosX;
        public float PosY;

        public GainLossAnimNotif(GainLoss gl, float px, float py) : base(ANIMATE_GAIN_LOSS_PARTICLES, true, gl)
        {
            PosX = px;
            PosY = py;
        }

        private GainLossAnimNotif(string type, bool bubbles) : base(type, bubbles)
        {
        }

        /// <summary>
        /// Reads Gains through the property, so a list parsed from hash data is carried over even
        /// though HashData is not copied.
        /// </summary>
        public override Notif Clone()
        {
            return new GainLossAnimNotif(type, bubbles)
            {
                Gains = Gains,
                PosX = PosX,
                PosY = PosY
            };
        }
    }
}
