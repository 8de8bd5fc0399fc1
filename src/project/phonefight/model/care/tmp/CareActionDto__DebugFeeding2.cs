/*
 * Sets up the feeding care action loremipsum5, named Salade de bugs. Its price is -1 on
 * state.WeakCurrency, while its launch gain adds 70 to that field and its end gain adds 2 to
 * state.StrongCurrency.
 */
using System;
using System.Collections.Generic;
using com.nordevo.fw.unity.file;
using com.nordevo.project.phonefight.model.gainandloss;
using com.nordevo.project.phonefight.model.purchase;

namespace com.nordevo.project.phonefight.model.care.tmp
{
public class CareActionDto__DebugFeeding2 : CareActionDto
{
	public CareActionDto__DebugFeeding2()
	{
		id = "loremipsum5";
		name = "Salade de bugs";
		spriteAssetId = new SpriteAssetID("actioncare_test_1");
		isListable = true;
		needType = CareNeed.Type.FEEDING;
		
		// parametres de lancement
		unavailabilityDuration = new TimeSpan(0,0,30);
		// Both spans are 30 seconds, so this entry is both shorter and cheaper than loremipsum4
		// yet gains more.
		applyDuration = new TimeSpan(0,0,30);
		
		// parametres du prix
		price = new GainLoss("state.WeakCurrency", GainLossOperation.ADDITION, false, -1);
		
		// parametres du lancement
		gainsLaunch = new List<GainLoss>(){
			new GainLoss("state.WeakCurrency", GainLossOperation.ADDITION, true, 70)};
		
		// parametres de l'arret
		gainsEnd = new List<GainLoss>(){
			new GainLoss("state.StrongCurrency", GainLossOperation.ADDITION, true, 2)};
	}
}
}
