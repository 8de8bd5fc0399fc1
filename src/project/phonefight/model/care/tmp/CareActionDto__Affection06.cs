/*
 * Sets up the affection care action A06. It unlocks at level 5 and costs -10 on
 * state.WeakCurrency, the highest price among the A entries.
 */
using System;
using com.nordevo.fw.unity.file;
using com.nordevo.project.phonefight.model.gainandloss;
using com.nordevo.project.phonefight.model.purchase;

namespace com.nordevo.project.phonefight.model.care.tmp
{
public class CareActionDto__Affection06 : CareActionDto
{
	public CareActionDto__Affection06()
	{
		id = "A06";
		name = "A06";
		spriteAssetId = new SpriteAssetID("actioncare_test_1");
		isListable = true;
		needType = CareNeed.Type.AFFECTION;
		// TimeSpan(0,1,00) has the same value as (0,1,0), one minute, which is shorter than the
		// five-minute apply duration.
		unavailabilityDuration = new TimeSpan(0,1,00);
		applyDuration = new TimeSpan(0,5,0);
		
		unlockingLevel = 5;
		
		// parametres du prix
		price = new GainLoss("state.WeakCurrency", GainLossOperation.ADDITION, false, -10);
	}
}
}
