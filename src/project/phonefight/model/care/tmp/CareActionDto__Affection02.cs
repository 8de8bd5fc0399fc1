/*
 * Sets up the affection care action A02, named Caresse. It differs from A01 in four ways: it is
 * not listable, it carries the Caress in-game type, it unlocks at level 1, and it has launch gains
 * but no end gains.
 */
using System;
using System.Collections.Generic;
using com.nordevo.fw.unity.file;
using com.nordevo.project.phonefight.model.gainandloss;
using com.nordevo.project.phonefight.model.purchase;

namespace com.nordevo.project.phonefight.model.care.tmp
{
public class CareActionDto__Affection02 : CareActionDto
{
	public CareActionDto__Affection02()
	{
		id = "A02";
		name = "Caresse";
		spriteAssetId = new SpriteAssetID("actioncare_test_1");
		isListable = false;
		inGameType = CareActionDto.InGameCareActionType.Caress;
		
		needType = CareNeed.Type.AFFECTION;
		unavailabilityDuration = new TimeSpan(0,0,30);
		// Both spans are 30 seconds: zero hours, zero minutes, 30 seconds.
		applyDuration = new TimeSpan(0,0,30);
		
		// parametres du debloquage
		unlockingLevel =1;
		
		// parametres du lancement
		gainsLaunch = new List<GainLoss>(){
			new GainLoss("state.WeakCurrency", GainLossOperation.ADDITION, true, 100),
			new GainLoss("state.ActionNRJ", GainLossOperation.ADDITION, true, 1)};
	}
}
}
