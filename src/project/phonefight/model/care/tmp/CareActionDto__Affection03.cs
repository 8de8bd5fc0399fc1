/*
 * Sets up the affection care action A03. It is unavailable for 30 seconds, applies for one minute,
 * unlocks at level 4, and costs -3 on state.WeakCurrency instead of granting gains.
 */
using System;
using com.nordevo.fw.unity.file;
using com.nordevo.project.phonefight.model.gainandloss;
using com.nordevo.project.phonefight.model.purchase;

namespace com.nordevo.project.phonefight.model.care.tmp
{
public class CareActionDto__Affection03 : CareActionDto
{
	public CareActionDto__Affection03()
	{
		id = "A03";
		name = "A03";
		spriteAssetId = new SpriteAssetID("actioncare_test_1");
		isListable = true;
		needType = CareNeed.Type.AFFECTION;
		unavailabilityDuration = new TimeSpan(0,0,30);
		// TimeSpan(0,1,0) is one minute, so the apply duration is twice the unavailability.
		applyDuration = new TimeSpan(0,1,0);
		
		// parametres du debloquage
		unlockingLevel =4;
		
		// parametres d'achat
		price = new GainLoss("state.WeakCurrency", GainLossOperation.ADDITION, false, -3);
	}
}
}
