/*
 * Defines a skill whose gain adds 10 to "state.WeakCurrency", with rarity 10 and a frequency of
 * 0.1 minutes.
 */
using com.nordevo.project.phonefight.model.gainandloss;

namespace com.nordevo.project.phonefight.model.skills.tmp
{
	public class SkillDto__DebugWin10Coins10Minutes : SkillDto
	{
		public SkillDto__DebugWin10Coins10Minutes() : base()
		{
			id = "Win10Coins10Minutes";
			rarityScore = 10;
			frequencyMinutes = 0.1f;
			gain = new GainLoss("state.WeakCurrency", GainLossOperation.ADDITION, true, 10);
			gainValue = 10;
		}
	}
}
