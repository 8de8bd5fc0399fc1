/*
 * Sets up the fun care action loremipsum8, named Partie de billes. It is listable, costs -10 on
 * state.WeakCurrency, and has no gains or unlocking level of its own.
 */
using System;
using com.nordevo.fw.unity.file;
using com.nordevo.project.phonefight.model.gainandloss;
using com.nordevo.project.phonefight.model.purchase;

namespace com.nordevo.project.phonefight.model.care.tmp
{
public class CareActionDto__DebugFun1 : CareActionDto
{
	public CareActionDto__DebugFun1()
	{
		id = "loremipsum8";
		name = "Partie de billes";
		spriteAssetId = new SpriteAssetID("actioncare_test_4");
		isListable = true;
		needType = CareNeed.Type.FUN;
		
		// parametres de lancement
		unavailabilityDuration = new TimeSpan(0,1,0);
		// TimeSpan(0,1,0) is one minute, for both the unavailability and the apply duration.
		applyDuration = new TimeSpan(0,1,0);
		
		// parametres du prix
		price = new GainLoss("state.WeakCurrency", GainLossOperation.ADDITION, false, -10);
	}
}
}
