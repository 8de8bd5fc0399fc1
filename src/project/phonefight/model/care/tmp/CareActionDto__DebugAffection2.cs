/*
 * Sets up the debug affection action debugAffection2, named Caresse, with the Caress in-game type.
 * It has launch and end gains identical to A01 and also stores a JSON string.
 */
using System;
using System.Collections.Generic;
using com.nordevo.fw.unity.file;
using com.nordevo.project.phonefight.model.gainandloss;
using com.nordevo.project.phonefight.model.purchase;

namespace com.nordevo.project.phonefight.model.care.tmp
{
public class CareActionDto__DebugAffection2 : CareActionDto
{
	public CareActionDto__DebugAffection2()
	{
		id = "debugAffection2";
		name = "Caresse";
		spriteAssetId = new SpriteAssetID("actioncare_test_2");
		isListable = true;
		needType = CareNeed.Type.AFFECTION;
		inGameType = CareActionDto.InGameCareActionType.Caress;
		
		unavailabilityDuration = new TimeSpan(0,0,30);
		// TimeSpan(0,1,10) is one minute and ten seconds, which is 70 seconds, against a 30-second
		// unavailability.
		applyDuration = new TimeSpan(0,1,10);
		
		// parametres du lancement
		gainsLaunch = new List<GainLoss>(){
			new GainLoss("state.WeakCurrency", GainLossOperation.ADDITION, true, 100),
			new GainLoss("state.ActionNRJ", GainLossOperation.ADDITION, true, 1)};
		
		// parametres de l'arret
		gainsEnd = new List<GainLoss>(){
			new GainLoss("state.StrongCurrency", GainLossOperation.ADDITION, true, 2)};
		
		// The escaped quotes make this a JSON object with a type key and a param object holding a
		// state key. It is only stored as text here and is not parsed.
		jsonString = "{\"type\":\"jsonActionSetState\", \"param\":{\"state\":\"main\"}}";
	}
}
}
