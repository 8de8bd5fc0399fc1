/*
 * Shows the mobi's unspent skill points as a button with an icon, a bubble and a count, wrapped in
 * SkillPointsModul. Outside visit mode the button listens for ON_SKILL_POINTS_CHANGED on the
 * global mobi state and refreshes itself. It is enabled only while points are above zero and the
 * tutorial is complete. Activating it dispatches a SetStateNotif for the skill points popup. In
 * visit mode it shows the count from param's state, dimmed and disabled, with no listener.
 */
using com.nordevo.fw.unity.notif;
using com.nordevo.fw.unity.view.display;
using com.nordevo.project.phonefight.model.user;
using com.nordevo.project.phonefight.notif;
using com.nordevo.project.phonefight.utils;
using com.nordevo.project.phonefight.view.components;
using com.nordevo.project.phonefight.view.components.notifs;
using com.nordevo.fw.unity.collections.pools;
using com.nordevo.fw.unity.utils;
using UnityEngine;
using com.nordevo.fw.unity.view.display.materials;
using Notif = com.nordevo.fw.unity.notif.Notif;

namespace com.nordevo.project.phonefight.view.ui.care
{
	public class SkillPointsModul : Container
	{
		private SkillPointsBt skillPoints;

		public SkillPointsModul(CareUIParam param)
		{
			skillPoints = new SkillPointsBt(param);

			AddChild(skillPoints);
		}
	}

	public class SkillPointsBt : Container
	{
		private MobiState mobiState
		{
			get { return MainScene.Scene.MobiManager.MobiState; }
		}

		public MobiBt bt;
		public TextField txt;
		public Shape bubble;
		public Shape icon;

		public SkillPointsBt(CareUIParam param)
		{
			bt = new MobiBt("care_skillpoints_bt");
			bt.AddNotifListener(BtNotif.ACTIVATE, onTouchUp);

			bubble = Pools.Shape.Create("care_skillpoints_bubble");
			icon = Pools.Shape.Create("shared_skillpoint_icon");

			txt = Pools.TextField.Create("font_tekton_38");
			txt.ForcedZValue = -900;
			// The initial text comes from param's state, and in visit mode it is the only value
			// ever shown. In other modes update replaces it with the count from the global state.
			txt.Text = param.MobiState.SkillPoints.ToString();

			AddChild(bt);
			AddChild(icon);
			AddChild(bubble);
			AddChild(txt);
			// The icon is aligned left in bt, the bubble is placed to the icon's right, and the
			// count is centred in the bubble. Each is then nudged by a small offset.
			UDisplay.align(icon, bt, DisplayAlign.Left).X += MobiDisplay.Get(6);
			UDisplay.juxt(bubble, icon, DisplayAlign.Right).X += MobiDisplay.Get(6);
			UDisplay.align(txt, bubble, DisplayAlign.Center).X += MobiDisplay.Get(4);
			txt.Y += MobiDisplay.Get(2);

			if (param.ViewMode != "care_mode_visit")
			{
				update();
				mobiState.AddNotifListener("ON_SKILL_POINTS_CHANGED", onSkillPointsChange);
			}
			else
			{
				Alpha = 0.5f;
				bt.Deactivate();
			}
		}

		private void onSkillPointsChange(Notif n)
		{
			update();
		}

		public void update()
		{
			txt.Text = mobiState.SkillPoints.ToString();
			// Both conditions must hold; zero points or an unfinished tutorial gives the dimmed,
			// disabled look.
			if (mobiState.SkillPoints > 0 && MainScene.Scene.MissionsManager.IsTutoPhaseComplete)
			{
				Alpha = 1.0f;
				bt.Activate();
			}
			else
			{
				Alpha = 0.5f;
				bt.Deactivate();
			}
		}

		public override void Destroy()
		{
			bt.RemoveNotifListener(BtNotif.ACTIVATE, onTouchUp);
			// Removing the listener from the mobi state stops it calling back into this destroyed
			// button. In visit mode the removal has nothing to match.
			mobiState.RemoveNotifListener("ON_SKILL_POINTS_CHANGED", onSkillPointsChange);

			base.Destroy();
		}

		private void onTouchUp(Notif n)
		{
			DispatchNotif(new SetStateNotif("NTF_CMD_SET_STATE", "popupskillpoints", null));
		}
	}
}
