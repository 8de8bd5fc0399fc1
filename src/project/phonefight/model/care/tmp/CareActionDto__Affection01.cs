/*
 * Sets up the affection care action A01. The constructor only assigns inherited fields, so every
 * value here is literal data. It has launch gains and end gains but no price.
 */
using System;
using System.Collections.Generic;
using com.nordevo.fw.unity.file;
using com.nordevo.project.phonefight.model.gainandloss;
using com.nordevo.project.phonefight.model.purchase;

namespace com.nordevo.project.phonefight.model.care.tmp
{
public class CareActionDto__Affection01 : CareActionDto
{
	public CareActionDto__Affection01()
	{
		id = "A01";
		name = "A01";
		spriteAssetId = new SpriteAssetID("actioncare_test_1");
		isListable = true;
		needType = CareNeed.Type.AFFECTION;
		// TimeSpan takes hours, minutes and seconds, so both the unavailability and the apply
		// duration here are 30 seconds.
		unavailabilityDuration = new TimeSpan(0,0,30);
		applyDuration = new TimeSpan(0,0,30);
		
		// parametres du debloquage
		unlockingLevel =4;
		
		// parametres du lancement
		gainsLaunch = new List<GainLoss>(){
			new GainLoss("state.WeakCurrency", GainLossOperation.ADDITION, true, 100),
			new GainLoss("state.ActionNRJ", GainLossOperation.ADDITION, true, 1)};
		
		// parametres de l'arret
		gainsEnd = new List<GainLoss>(){
			new GainLoss("state.StrongCurrency", GainLossOperation.ADDITION, true, 2)};
	}
}
}
