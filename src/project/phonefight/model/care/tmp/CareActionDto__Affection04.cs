/*
 * Sets up the affection care action A04. It unlocks at level 5, costs -5 on state.WeakCurrency,
 * and has equal unavailability and apply durations.
 */
using System;
using com.nordevo.fw.unity.file;
using com.nordevo.project.phonefight.model.gainandloss;
using com.nordevo.project.phonefight.model.purchase;

namespace com.nordevo.project.phonefight.model.care.tmp
{
public class CareActionDto__Affection04 : CareActionDto
{
	public CareActionDto__Affection04()
	{
		id = "A04";
		name = "A04";
		spriteAssetId = new SpriteAssetID("actioncare_test_1");
		isListable = true;
		needType = CareNeed.Type.AFFECTION;
		// TimeSpan(0,2,0) is zero hours, two minutes and zero seconds, which is 120 seconds.
		unavailabilityDuration = new TimeSpan(0,2,0);
		applyDuration = new TimeSpan(0,2,0);
		
		// parametres du debloquage
		unlockingLevel =5;
		
		// parametres d'achat
		price = new GainLoss("state.WeakCurrency", GainLossOperation.ADDITION, false, -5);
	}
}
}
