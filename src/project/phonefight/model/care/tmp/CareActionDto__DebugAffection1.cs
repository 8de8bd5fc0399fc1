/*
 * Sets up the debug affection action debugAffection1 with ten-second durations. Its price is a
 * DownloadAppPrice object instead of a GainLoss. It sets no unlockingLevel, so the inherited value
 * applies.
 */
using System;
using com.nordevo.fw.unity.file;
using com.nordevo.project.phonefight.model.purchase;

namespace com.nordevo.project.phonefight.model.care.tmp
{
public class CareActionDto__DebugAffection1 : CareActionDto
{
	public CareActionDto__DebugAffection1()
	{
		id = "debugAffection1";
		name = "Calin 1";
		spriteAssetId = new SpriteAssetID("actioncare_test_1");
		isListable = true;
		needType = CareNeed.Type.AFFECTION;
		
		unavailabilityDuration = new TimeSpan(0,0,10);
		applyDuration = new TimeSpan(0,0,10);
		
		price = new DownloadAppPrice();
	}
}
}
