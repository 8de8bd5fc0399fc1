/*
 * Main top bar button whose icon colour reflects the current care ratio, blinking when the ratio
 * is very low. Update picks the asset, while Blink hooks or unhooks onBlink on the frame loop;
 * unhooking also restores full opacity.
 */
using System;
using com.nordevo.fw.unity.collections.pools;
using com.nordevo.fw.unity.notif;
using com.nordevo.fw.unity.utils;
using com.nordevo.fw.unity.view.display;
using com.nordevo.project.phonefight.utils;
using com.nordevo.project.phonefight.view.components;


namespace com.nordevo.project.phonefight.view.ui.topbar
{
	public class TopBarMainButton : Container
	{
		public MobiBt bt;
		public Shape icon;
		
		private float blinkSpeed = 0.03f;

		public TopBarMainButton(): base()
		{
			bt = new MobiBt("topbar_main_bt", true);
			AddChild(bt);

			icon = Pools.Shape.Create("topbar_icon_mobi_green");
			AddChild(icon);

			UDisplay.align(icon, bt).X -= MobiDisplay.Get(8);

			Update();
		}

		public void Update()
		{
			// While the Mission_P_S4_Care parallel mission is not achieved and the level index is
			// below 4, the icon stays green and the care ratio is not read.
			if (!MainScene.Scene.MobiManager.MobiState.HasAchievedParallelMission("Mission_P_S4_Care") && MainScene.Scene.MobiManager.MobiState.LevelIndex < 4) {
				icon.AssetId = "topbar_icon_mobi_green";
				return;
			}
			double v = MainScene.Scene.CareActionsManager.CurrentCareRatio;

			// Blinking is cleared first so only the lowest band blinks. The bands are: under 0.05
			// red and blinking, up to 0.2 red, up to 0.5 orange, under 1 green, and 1 or more max.
			Blink(false);
			if (v < 0.05)
			{
				icon.AssetId = "topbar_icon_mobi_red";
				Blink(true);
			}
			if (v > 0.05 && v < 0.2)
			{
				icon.AssetId = "topbar_icon_mobi_red";
			}
			if (v > 0.2 && v < 0.5) 
			{
				icon.AssetId = "topbar_icon_mobi_orange";
			}
			if (v > 0.5 && v < 1)
			{
				icon.AssetId = "topbar_icon_mobi_green";
			}
			if (v >= 1)
			{
				icon.AssetId = "topbar_icon_mobi_max";
			}
		}
		public void Blink(bool shouldBlink)
		{
			if (shouldBlink)
				MainScene.Scene.Framer.AddEnterFrameListener(onBlink);
			else {
				MainScene.Scene.Framer.RemoveEnterFrameListener(onBlink);
				icon.Alpha = 1;
			}
		}
		
		private void onBlink(Notif n)
		{
			// Alpha moves 0.03 per frame and reverses direction at 0 and 1, so one fade from full
			// to clear takes about 34 frames.
			icon.Alpha += blinkSpeed;
			
			if (icon.Alpha < 0)
			{
				icon.Alpha = 0;
				blinkSpeed *= -1;
			}
			if (icon.Alpha > 1)
			{
				icon.Alpha = 1;
				blinkSpeed *= -1;
			}
		}
		


		public void Lock(Boolean isLocked) {
			bt.Lock(isLocked);
		}
	}
}
