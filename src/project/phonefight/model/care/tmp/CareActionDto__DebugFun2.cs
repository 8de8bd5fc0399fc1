/*
 * Sets up the fun care action loremipsum9, named Chatouilles. It is listable, costs -9 on
 * state.WeakCurrency, and sets no gains and no unlocking level.
 */
using System;
using com.nordevo.fw.unity.file;
using com.nordevo.project.phonefight.model.gainandloss;
using com.nordevo.project.phonefight.model.purchase;

namespace com.nordevo.project.phonefight.model.care.tmp
{
public class CareActionDto__DebugFun2 : CareActionDto
{
	public CareActionDto__DebugFun2()
	{
		id = "loremipsum9";
		name = "Chatouilles";
		spriteAssetId = new SpriteAssetID("actioncare_test_6");
		isListable = true;
		needType = CareNeed.Type.FUN;
		
		// parametres de lancement
		unavailabilityDuration = new TimeSpan(0,0,15);
		// The 30-second apply duration is twice the 15-second unavailability set just above.
		applyDuration = new TimeSpan(0,0,30);
		
		// parametres du prix
		price = new GainLoss("state.WeakCurrency", GainLossOperation.ADDITION, false, -9);
	}
}
}
