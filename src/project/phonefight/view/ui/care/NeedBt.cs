/*
 * Shows one care need as a button plus a countdown. Activating the button dispatches a
 * SetStateNotif that opens the action care list for needID. The remaining time is read from the
 * Affection, Feeding or Fun entry of the global mobi state, chosen by needID. It is read each time
 * the Chrono raises chrono_need_update and whenever update is called. Lock dims and disables the
 * whole row.
 */
namespace com.nordevo.project.phonefight.view.ui.care
{
	using NotifHandler = com.nordevo.fw.unity.notif.NotifHandler;
	using CareNeed = com.nordevo.project.phonefight.model.care.CareNeed;
	using ActionCareListUIParam = com.nordevo.project.phonefight.view.ui.actioncarelist.ActionCareListUIParam;
	using Chrono = com.nordevo.project.phonefight.view.shared.Chrono;
	using MobiBt = com.nordevo.project.phonefight.view.components.MobiBt;
	using BtNotif = com.nordevo.project.phonefight.view.components.notifs.BtNotif;
	using Container = com.nordevo.fw.unity.view.display.Container;
	using SetStateNotif = com.nordevo.project.phonefight.notif.SetStateNotif;
	using Notif = com.nordevo.fw.unity.notif.Notif;
	using MobiDisplay = com.nordevo.project.phonefight.utils.MobiDisplay;
	using Type = com.nordevo.project.phonefight.model.care.CareNeed.Type;

	public class NeedBt : Container
	{
		/// <summary>
		/// These are fixed layout sizes used to centre the timer vertically; the button's own size
		/// comes from its asset.
		/// </summary>
		public float btWidth = MobiDisplay.Get(340);
		public float btHeight = MobiDisplay.Get(84);

		public MobiBt btNeed;
		public Chrono timerNeed;
		public CareNeed.Type needID;
		/// <summary>
		/// Holds the last remaining time read. It stays zero for any need type other than the three
		/// handled below.
		/// </summary>
		public System.TimeSpan needTimeSpan = System.TimeSpan.Zero;

		public NeedBt(CareNeed.Type id, string assetID)
		{
			needID = id;

			btNeed = new MobiBt(assetID);
			btNeed.X = MobiDisplay.Get(20);
			btNeed.AddNotifListener(BtNotif.ACTIVATE, onNeedActivate);

			timerNeed = new Chrono(System.TimeSpan.Zero, "font_tekton_38");
			timerNeed.TimerTxt.ForcedZValue = -900;
			timerNeed.AddNotifListener("chrono_need_update", onNeedTimerUpdate);
			timerNeed.start();
			// This is called directly once so the timer shows the real remaining time right away,
			// instead of the zero it was created with.
			onNeedTimerUpdate(null);

			AddChild(btNeed);
			AddChild(timerNeed);
			timerNeed.Y = btHeight / 2 - timerNeed.Height / 2;
			timerNeed.X += MobiDisplay.Get(30);
		}

		public void Lock(bool isLocked = true)
		{
			if (isLocked)
			{
				btNeed.Deactivate();
				// Alpha is set on the whole row, so the button and the timer fade together.
				Alpha = 0.3f;
			}
			else
			{
				btNeed.Activate();
				Alpha = 1.0f;
			}
		}

		private void onNeedActivate(Notif n)
		{
			ActionCareListUIParam param = new ActionCareListUIParam();
			param.NeedType = needID;
			DispatchNotif(new SetStateNotif("NTF_CMD_SET_STATE", "actioncarelist", param));
		}

		public void onNeedTimerUpdate(Notif n)
		{
			switch (needID)
			{
				case CareNeed.Type.AFFECTION:
					needTimeSpan = MainScene.Scene.MobiManager.MobiState.Affection.GetRealRemainingTime();
					break;
				case CareNeed.Type.FEEDING:
					needTimeSpan = MainScene.Scene.MobiManager.MobiState.Feeding.GetRealRemainingTime();
					break;
				case CareNeed.Type.FUN:
					needTimeSpan = MainScene.Scene.MobiManager.MobiState.Fun.GetRealRemainingTime();
					break;
			}
			timerNeed.setTime(needTimeSpan);
		}

		public void update()
		{
			onNeedTimerUpdate(null);
		}
	}
}
