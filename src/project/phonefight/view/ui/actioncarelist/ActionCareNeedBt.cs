/*
 * A toggle button for one care need type, showing a grey background, the need's icon and its
 * localized name as the text of a Chrono. The constructor picks the icon sprite and the label from
 * the need type; for any type other than the three handled, neither is set. Pressing the button
 * dispatches change_action_care_list from this container. Activated swaps the pressable button for
 * the activated background, and Lock deactivates or reactivates the button.
 */
using com.nordevo.fw.unity.collections.pools;
using com.nordevo.fw.unity.notif;
using com.nordevo.fw.unity.utils;
using com.nordevo.fw.unity.view.display;
using com.nordevo.project.phonefight.model.care;
using com.nordevo.project.phonefight.utils;
using com.nordevo.project.phonefight.view.components;
using com.nordevo.project.phonefight.view.components.notifs;
using com.nordevo.project.phonefight.view.shared;
using System;
using UnityEngine;

namespace com.nordevo.project.phonefight.view.ui.actioncarelist {
	public class ActionCareNeedBt : Container {
		private TimeSpan needTimeSpan = TimeSpan.Zero;
		
		public CareNeed.Type need;
		private Shape bg;
		public MobiBt bt;
		public Shape activatedBg;
		public Shape icon;
		private Chrono needTimer;
		private bool activated;
		private Container bgContainer;

		
		public ActionCareNeedBt(CareNeed.Type type) {
			need = type;

			bgContainer = Pools.Container.Create();
			this.AddChild(bgContainer);

			bg = Pools.Shape.Create("actioncarelist_need_bt_bg_grey");
			bgContainer.AddChild(bg);

			bt = new MobiBt("actioncarelist_need_bt", true);
			bgContainer.AddChild(bt);
			
			activatedBg = Pools.Shape.Create("actioncarelist_need_bt_activated");
			bgContainer.AddChild(activatedBg);

			needTimer = new Chrono("font_tekton_38");
			needTimer.ForcedZValue = -900;

			icon = Pools.Shape.Create();
			switch (need) {
				case CareNeed.Type.AFFECTION:
					icon.SetSpriteIDAndAssetID ("actioncarelist_need_icon_affection_mini", "actioncarelist");
					needTimer.Text = MobiString.GetString ("txt_shared_wording", "WORD_AFFECTION");
					break;
				
				case CareNeed.Type.FEEDING:
					icon.SetSpriteIDAndAssetID ("actioncarelist_need_icon_feeding_mini", "actioncarelist");
					needTimer.Text = MobiString.GetString ("txt_shared_wording", "WORD_FEEDING");
					break;
				
				case CareNeed.Type.FUN:
					icon.SetSpriteIDAndAssetID ("actioncarelist_need_icon_fun_mini", "actioncarelist");
					needTimer.Text = MobiString.GetString ("txt_shared_wording", "WORD_FUN");
					break;
			}
			
			// Aligns the label to the bottom of the background and the icon to its top, then
			// offsets each by a few scaled units.
			UDisplay.align (needTimer, bgContainer, DisplayAlign.Bottom).Y += MobiDisplay.Get (12);
			UDisplay.align (icon, bgContainer, DisplayAlign.Top).Y -= MobiDisplay.Get(8);
			
			this.AddChild (icon);
			this.AddChild (needTimer);
			bt.AddNotifListener(BtNotif.ACTIVATE, onActivate);
			// Starts inactive, which detaches the activated background added above and shows the
			// pressable button.
			Activated = false;
		}
		
		private void onActivate(Notif n) {
			// Dispatched from this container, so listeners on it hear which need button was
			// pressed.
			DispatchNotif(new Notif("change_action_care_list", true));
		}
		
		public bool Activated {
			get { return activated; }
			set {
				activated = value;
				// Exactly one of the button and the activated background stays in bgContainer,
				// beside the grey background.
				if (activated) {
					bgContainer.RemoveChild (bt);
					bgContainer.AddChild (activatedBg);
				} else {
					bgContainer.RemoveChild (activatedBg);
					bgContainer.AddChild (bt);
				}
			}
		}
		
		public void Lock(bool isLocked) {
			if (isLocked) {
				bt.Deactivate();
			} else {
				// Unlocking also restores full opacity; locking leaves Alpha as it is.
				Alpha = 1;
				bt.Activate();
			}
		}

		public override void Destroy () {
			bg.Destroy();
			bt.Destroy();
			activatedBg.Destroy();
			base.Destroy ();
		}
		
	}
}
