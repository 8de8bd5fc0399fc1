/*
 * Defines a skill with rarity 10 and a frequency of 0.1 minutes whose gain targets skin ownership
 * through GainLossUtilities.
 */
using com.nordevo.project.phonefight.model.gainandloss;

namespace com.nordevo.project.phonefight.model.skills.tmp
{
	public class SkillDto__DebugWin1Skin1Minutes10Luck : SkillDto
	{
		public SkillDto__DebugWin1Skin1Minutes10Luck() : base()
		{
			id = "Win1Skin1Minutes10Luck";
			rarityScore = 10;
			frequencyMinutes = 0.1f;
			gain = new GainLoss(GainLossUtilities.TargetPropIds.Skin.IsOwned(null), GainLossOperation.ADDITION, false, true);
			gainValue = 10;
		}
	}
}
