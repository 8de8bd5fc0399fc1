/*
 * Holds one draw outcome and its possibly substituted gain; Won is true only for Gain, and
 * CollectGain collects only when a gain is attached.
 */
namespace com.nordevo.project.phonefight.model.lottery.dto {
	public class LotteryGameResult {

		public LotteryGainType ResultType;
		public com.nordevo.project.phonefight.model.gainandloss.CollectableGain Gain;

		public LotteryGameResult ()	{
		}

		public bool CollectGain() {
			if (Gain == null) return false;
			Gain.Collect();
			return true;
		}

		public bool Won {
			get {
				return ResultType == LotteryGainType.Gain;
			}
		}
	}
}
