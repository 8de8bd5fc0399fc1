/*
 * Sets up the fun care action loremipsum3 with 30-minute unavailability and apply durations and a
 * price of -5 on state.WeakCurrency. It is the only entry here that also sets a skill id.
 */
using System;
using com.nordevo.fw.unity.file;
using com.nordevo.project.phonefight.model.gainandloss;
using com.nordevo.project.phonefight.model.purchase;

namespace com.nordevo.project.phonefight.model.care.tmp
{
public class CareActionDto__DebugTreasureHunt : CareActionDto
{
	public CareActionDto__DebugTreasureHunt()
	{
		id = "loremipsum3";
		name = "Une petite chasse au tresor ?";
		spriteAssetId = new SpriteAssetID("actioncare_test_4");
		isListable = true;
		needType = CareNeed.Type.FUN;
		
		
		// parametres de lancement
		unavailabilityDuration = new TimeSpan(0,30,0);
		applyDuration = new TimeSpan(0,30,0);
		
		// parametres du prix
		price = new GainLoss("state.WeakCurrency", GainLossOperation.ADDITION, false, -5);
		
		// The skill id is stored as plain text and is not checked in this constructor.
		skillId = "Win10Coins10Minutes";
	}
}
}
