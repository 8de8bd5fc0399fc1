/*
 * Sets up the feeding care action with id loremipsum1, named Charge du device, using the
 * BatteryLevel in-game type. It is unavailable for two minutes, applies for five minutes and costs
 * -5 on state.WeakCurrency.
 */
using System;
using com.nordevo.fw.unity.file;
using com.nordevo.project.phonefight.model.gainandloss;
using com.nordevo.project.phonefight.model.purchase;

namespace com.nordevo.project.phonefight.model.care.tmp
{
public class CareActionDto__DebugBattery : CareActionDto
{
	public CareActionDto__DebugBattery()
	{
		id = "loremipsum1";
		name = "Charge du device";
		spriteAssetId = new SpriteAssetID("actioncare_test_4");
		isListable = true;
		needType = CareNeed.Type.FEEDING;
		
		// parametres de lancement
		unavailabilityDuration = new TimeSpan(0,2,0);
		applyDuration = new TimeSpan(0,5,0);
		
		// parametres du prix
		price = new GainLoss("state.WeakCurrency", GainLossOperation.ADDITION, false, -5);
		
		// This is assigned after the price, but order does not matter because the constructor only
		// sets fields.
		inGameType = CareActionDto.InGameCareActionType.BatteryLevel;	
	}
}
}
