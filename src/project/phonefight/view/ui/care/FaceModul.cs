/*
 * Builds the face panel of the care screen from a grey touch area, a photo frame, an animated Face
 * and, in care mode only, a goodnight button. Touching the panel dispatches a SetStateNotif to the
 * skin menu, and activating the button dispatches one to the awakening state with a go-to-sleep
 * action. Both are gated on the tutorial phase being complete when the panel is built. update sets
 * the idle breathing loop from CareBonus, then compares CareBonusMultiplier with the value kept
 * from the previous call to play a smile or sad animation.
 */
namespace com.nordevo.project.phonefight.view.ui.care
{
	using NotifHandler = com.nordevo.fw.unity.notif.NotifHandler;
	using Notif = com.nordevo.fw.unity.notif.Notif;
	using SetStateNotif = com.nordevo.project.phonefight.notif.SetStateNotif;
	using AwakeningUIParam = com.nordevo.project.phonefight.view.ui.awakening.AwakeningUIParam;
	using Face = com.nordevo.project.phonefight.view.ui.mobis.faces.Face;
	using MobiBt = com.nordevo.project.phonefight.view.components.MobiBt;
	using BtNotif = com.nordevo.project.phonefight.view.components.notifs.BtNotif;
	using Shape = com.nordevo.fw.unity.view.display.Shape;
	using Container = com.nordevo.fw.unity.view.display.Container;
	using TouchNotif = com.nordevo.fw.unity.notif.TouchNotif;
	using UDisplay = com.nordevo.fw.unity.utils.UDisplay;
	using Pools = com.nordevo.fw.unity.collections.pools.Pools;
	using ColorMaterialManager = com.nordevo.fw.unity.view.display.materials.ColorMaterialManager;
	using ColorEnum = com.nordevo.project.phonefight.enums.ColorEnum;
	using MobiDisplay = com.nordevo.project.phonefight.utils.MobiDisplay;
	using DisplayAlign = com.nordevo.fw.unity.view.display.DisplayAlign;

	public class FaceModul : Container
	{
		public Shape bg;
		public Shape faceBG;
		public MobiBt btSleep;
		public Face face;

		private CareUIParam uiParam;
		/// <summary>
		/// Holds the multiplier seen by the last update. It starts at 0, so the constructor's first
		/// update plays smile1 whenever the multiplier is already above 0.
		/// </summary>
		private int oldBonusCare;

		public FaceModul(CareUIParam param)
		{
			uiParam = param;

			// CHAMP
			this.bg = Pools.Shape.Create(ColorMaterialManager.GetInstance().GetMaterial(ColorEnum.GREY), MobiDisplay.Get(152), MobiDisplay.Get(290));
			this.bg.Interactive = true;
			// The touch listener is only added if the tutorial is complete at construction.
			// Finishing the tutorial later does not enable touch on this instance.
			if (MainScene.Scene.MissionsManager.IsTutoPhaseComplete)
				this.bg.AddNotifListener(TouchNotif.UP, onPhotoUp);

			// FACE BG
			faceBG = Pools.Shape.Create("shared_smartface_photo_bg");
			faceBG.X = MobiDisplay.Get(5f);
			// Pins the frame to the bottom of bg: Y equals bg height, minus frame height, minus
			// MobiDisplay.Get(5f).
			faceBG.Y = this.bg.Height - faceBG.Height - MobiDisplay.Get(5f);

			// BT SLEEP
			btSleep = new MobiBt("care_bt_goodnight");
			btSleep.AddNotifListener(BtNotif.ACTIVATE, onSleepActivate);
			if (!MainScene.Scene.MissionsManager.IsTutoPhaseComplete)
			{
				btSleep.Deactivate();
				btSleep.Alpha = 0.3f;
			}
			// Centres btSleep horizontally on faceBG, then sets Y on the value alignH returns.
			UDisplay.alignH(btSleep, faceBG, DisplayAlign.Center).Y = MobiDisplay.Get(5f);

			AddChild(this.bg);
			AddChild(faceBG);
			// In care mode the face uses the skin of the global mobi state and the sleep button is
			// shown. Any other mode uses the skin from param's state, and btSleep is created but
			// never added.
			if (param.ViewMode == "care_mode_care")
			{
				face = new Face(MainScene.Scene.MobiManager.MobiState.Skin, MobiDisplay.Get(130), MobiDisplay.Get(195));
				AddChild(btSleep);
			}
			else
			{
				face = new Face(param.MobiState.Skin, MobiDisplay.Get(130), MobiDisplay.Get(195));
			}
			face.X = faceBG.X + MobiDisplay.Get(6);
			face.Y = faceBG.Y + MobiDisplay.Get(6);
			face.ForcedZValue = -750;
			AddChild(face);
			update();
		}

		private void onPhotoUp(Notif n)
		{
			DispatchNotif(new SetStateNotif("NTF_CMD_SET_STATE", "skinmenu", null));
		}
		private void onSleepActivate(Notif n)
		{
			AwakeningUIParam param = new AwakeningUIParam();
			param.AwakengingAction = "awakening_go_to_sleep";
			DispatchNotif(new SetStateNotif("NTF_CMD_SET_STATE", "awakening", param));
		}

		override public void Destroy()
		{
			// btSleep is destroyed explicitly here, which also covers the modes where it was never
			// added as a child.
			btSleep.Destroy();
			base.Destroy();
		}

		public void update()
		{
			// Any nonzero CareBonus gives the plain breathing loop; zero gives the sad one.
			if (uiParam.MobiState.CareBonus != 0)
			{
				face.SetBasicBehavior("breathing", true);
			}
			else
			{
				face.SetBasicBehavior("breathing_sad", true);
			}

			// ANIMATION SMIRK
			if (uiParam.MobiState.CareBonusMultiplier > oldBonusCare)
			{
				face.PlayBehavior("smile1");
			}

			// ANIMATION TRISTESSE
			if (uiParam.MobiState.CareBonusMultiplier < oldBonusCare)
			{
				face.PlayBehavior("sad");
			}
			// This is stored last so the next call compares against the value just shown.
			oldBonusCare = uiParam.MobiState.CareBonusMultiplier;
		}
	}
}
