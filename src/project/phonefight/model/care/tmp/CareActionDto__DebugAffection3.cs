/*
 * Sets up the debug affection action debugAffection3. It has the same 30-second unavailability,
 * 70-second apply duration and -1 state.ActionNRJ price as debugAffection4 through 9.
 */
using System;
using com.nordevo.fw.unity.file;
using com.nordevo.project.phonefight.model.gainandloss;
using com.nordevo.project.phonefight.model.purchase;

namespace com.nordevo.project.phonefight.model.care.tmp
{
public class CareActionDto__DebugAffection3 : CareActionDto
{
	public CareActionDto__DebugAffection3()
	{
		id = "debugAffection3";
		name = "WWWWWWWWWWWWWWWWWWWWWWWWW";
		spriteAssetId = new SpriteAssetID("actioncare_test_3");
		isListable = true;
		needType = CareNeed.Type.AFFECTION;
		
		// parametres de lancement
		unavailabilityDuration = new TimeSpan(0,0,30);
		// TimeSpan(0,1,10) is 70 seconds, so the apply time exceeds the unavailability by 40
		// seconds.
		applyDuration = new TimeSpan(0,1,10);
		
		// parametres du prix
		price = new GainLoss("state.ActionNRJ", GainLossOperation.ADDITION, false, -1);
	}
}
}
