/*
 * Sets up the debug affection action debugAffection6, named Calin 6, with the actioncare_test_6
 * sprite. It is listable and costs -1 on state.ActionNRJ with no gains.
 */
using System;
using com.nordevo.fw.unity.file;
using com.nordevo.project.phonefight.model.gainandloss;
using com.nordevo.project.phonefight.model.purchase;

namespace com.nordevo.project.phonefight.model.care.tmp
{
public class CareActionDto__DebugAffection6 : CareActionDto
{
	public CareActionDto__DebugAffection6()
	{
		id = "debugAffection6";
		name = "Calin 6";
		spriteAssetId = new SpriteAssetID("actioncare_test_6");
		isListable = true;
		needType = CareNeed.Type.AFFECTION;
		
		// parametres de lancement
		unavailabilityDuration = new TimeSpan(0,0,30);
		// TimeSpan(0,1,10) is 70 seconds of apply time against 30 seconds of unavailability.
		applyDuration = new TimeSpan(0,1,10);
		
		// parametres du prix
		price = new GainLoss("state.ActionNRJ", GainLossOperation.ADDITION, false, -1);
	}
}
}
