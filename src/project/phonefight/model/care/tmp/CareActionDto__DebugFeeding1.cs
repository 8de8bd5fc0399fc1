/*
 * Sets up the feeding care action loremipsum4, named Pomme. Its price is -2 on state.WeakCurrency,
 * while its launch gain adds 50 to the same field and its end gain adds 1 to state.StrongCurrency.
 */
using System;
using System.Collections.Generic;
using com.nordevo.fw.unity.file;
using com.nordevo.project.phonefight.model.gainandloss;
using com.nordevo.project.phonefight.model.purchase;

namespace com.nordevo.project.phonefight.model.care.tmp
{
public class CareActionDto__DebugFeeding1 : CareActionDto
{
	public CareActionDto__DebugFeeding1()
	{
		id = "loremipsum4";
		name = "Pomme";
		spriteAssetId = new SpriteAssetID("actioncare_test_6");
		isListable = true;
		needType = CareNeed.Type.FEEDING;
		
		// parametres de lancement
		unavailabilityDuration = new TimeSpan(0,1,0);
		// The 30-second apply duration is half of the one-minute unavailability.
		applyDuration = new TimeSpan(0,0,30);
		
		// parametres du prix
		price = new GainLoss("state.WeakCurrency", GainLossOperation.ADDITION, false, -2);
		
		// parametres du lancement
		gainsLaunch = new List<GainLoss>(){
			new GainLoss("state.WeakCurrency", GainLossOperation.ADDITION, true, 50)};
		
		// parametres de l'arret
		gainsEnd = new List<GainLoss>(){
			new GainLoss("state.StrongCurrency", GainLossOperation.ADDITION, true, 1)};
	}
}
}
