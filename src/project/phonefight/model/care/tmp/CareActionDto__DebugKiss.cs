/*
 * Sets up the affection care action loremipsum2 with the SendKiss in-game type. It sets no price,
 * no gains and no unlocking level.
 */
using System;
using com.nordevo.fw.unity.file;
using com.nordevo.project.phonefight.model.gainandloss;
using com.nordevo.project.phonefight.model.purchase;

namespace com.nordevo.project.phonefight.model.care.tmp
{
public class CareActionDto__DebugKiss : CareActionDto
{
	public CareActionDto__DebugKiss()
	{
		id = "loremipsum2";
		name = "Bisou a un mobi";
		spriteAssetId = new SpriteAssetID("actioncare_test_3");
		isListable = true;
		needType = CareNeed.Type.AFFECTION;
		
		// parametres de lancement
		unavailabilityDuration = new TimeSpan(0,30,0);
		// TimeSpan(0,10,0) is ten minutes of apply time, after a 30-minute unavailability.
		applyDuration = new TimeSpan(0,10,0);
		inGameType = CareActionDto.InGameCareActionType.SendKiss;
	}
}
}
