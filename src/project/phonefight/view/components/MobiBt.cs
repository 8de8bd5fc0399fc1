/*
 * Button asset that plays a click sound effect whenever it gets its own activate notification,
 * using the main scene's sound manager, and drops that listener when destroyed.
 */
using UnityEngine;

using com.nordevo.project.phonefight.model;
using com.nordevo.project.phonefight.view.components.notifs;

namespace com.nordevo.project.phonefight.view.components
{
	public class MobiBt: BtAsset
	{
		public string ActivateSoundId;
		
        public MobiBt(string assetId) : this(assetId, false)
        {
        }
		
        public MobiBt(string assetId, bool bubble): base(assetId)
        {
			Bubble = bubble;
			ActivateSoundId = "sound_fx_click";
			AddNotifListener(BtNotif.ACTIVATE, this.onMobiBtActivate);
        }
		
		protected void onMobiBtActivate(com.nordevo.fw.unity.notif.Notif n)
		{
			// Setting ActivateSoundId to null silences the button without removing the listener.
			if (ActivateSoundId != null) {
				MainScene.Scene.SoundManager.PlayFX(ActivateSoundId);
			}
		}
		
        public override void Destroy()
        {
			// Unsubscribe before base teardown so no activate notification reaches a destroyed
			// button.
			RemoveNotifListener(BtNotif.ACTIVATE, this.onMobiBtActivate);
            base.Destroy();
        }
	}
}
