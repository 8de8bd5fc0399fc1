/*
 * Sets up the affection care action A05 with the SendGift in-game type. It unlocks at level 5 and
 * is priced on state.ActionNRJ rather than on a currency field.
 */
using System;
using com.nordevo.fw.unity.file;
using com.nordevo.project.phonefight.model.gainandloss;
using com.nordevo.project.phonefight.model.purchase;

namespace com.nordevo.project.phonefight.model.care.tmp
{
public class CareActionDto__Affection05 : CareActionDto
{
	public CareActionDto__Affection05()
	{
		id = "A05";
		name = "A05 Send Gift";
		spriteAssetId = new SpriteAssetID("actioncare_test_1");
		isListable = true;
		inGameType = CareActionDto.InGameCareActionType.SendGift;
		
		needType = CareNeed.Type.AFFECTION;
		// TimeSpan(0,5,0) is five minutes, for both the unavailability and the apply duration.
		unavailabilityDuration = new TimeSpan(0,5,0);
		applyDuration = new TimeSpan(0,5,0);
		
		unlockingLevel = 5;
		
		// parametres du prix
		price = new GainLoss("state.ActionNRJ", GainLossOperation.ADDITION, false, -1);
	}
}
}
