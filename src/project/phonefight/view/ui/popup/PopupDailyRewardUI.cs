/*
 * Hosts the daily-reward popup as a UI screen. Initialization marks the UI as initialized, then
 * creates a PopupDailyReward, opens it and adds it as a child. SetParams ignores whatever it is
 * given, so this screen takes no outside input.
 */
using com.nordevo.fw.unity.model;
using com.nordevo.fw.unity.notif;
using com.nordevo.fw.unity.utils;
using com.nordevo.fw.unity.view.display;
using com.nordevo.project.phonefight.model.user;
using com.nordevo.project.phonefight.notif;
using com.nordevo.project.phonefight.utils;
using com.nordevo.project.phonefight.view.components;
using com.nordevo.project.phonefight.view.ui;
using com.nordevo.project.phonefight.view.ui.awakening;

namespace com.nordevo.project.phonefight.view.ui.popup
{
	public class PopupDailyRewardUI : PopupUI
	{
		public PopupDailyRewardUI () : base()
		{
			Name = "PopupDailyRewardUI";
		}
		public override void SetParams (object param)
		{
			
		}
		public override void InitializeUI ()
		{
			isInit = true;

			popup = new PopupDailyReward();
			popup.Open();
			AddChild(popup);
		}
		
	} 
}
