/*
 * Ownership contract: a settable IsOwned flag and a read-only AlternativeGain GainLoss.
 */
using com.nordevo.project.phonefight.model.gainandloss;

namespace com.nordevo.project.phonefight.model.common.ownable
{
	public interface IOwnable
	{
		bool IsOwned {
			get;
			set;
		}

		GainLoss AlternativeGain {
			get;
		}
	}
}
