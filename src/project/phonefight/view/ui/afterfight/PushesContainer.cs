/*
 * Shows up to four pushed items of the fight in a row, with the pushes label below them. It also
 * holds a lock cover that Lock adds over the panel or removes from it.
 */
using com.nordevo.fw.unity.collections.pools;
using com.nordevo.fw.unity.notif;
using com.nordevo.fw.unity.utils;
using com.nordevo.fw.unity.view.display;
using com.nordevo.project.phonefight.utils;
using com.nordevo.project.phonefight.notif;
using com.nordevo.project.phonefight.view.shared;
using com.nordevo.project.phonefight.view.components;

namespace com.nordevo.project.phonefight.view.ui.afterfight {
	public class PushesContainer:Container {
		
		public TextField				label;
		public MobiBt				shopBt;
		public SimpleLockCover			lockCover;

		public PushesContainer (AfterFightUIParam uiParam):base() {
			PushItemDisplayer		i;
			int cpt = 0;
			// Items are spaced by their own width plus 12 units, so the third (cpt 2) sits at 12 +
			// 2*(width+12). cpt is incremented before the check, so the loop stops after the
			// fourth item.
			if (uiParam.Fight.Pushes.Count>0) {
				foreach (string s in uiParam.Fight.Pushes) {
					i = new PushItemDisplayer(s);
					AddChild(i);
					i.Y = MobiDisplay.Get(12);
					i.X = MobiDisplay.Get(12) + (cpt*(i.Width+MobiDisplay.Get(12)));
					cpt++;
					i.IsCovered = false;
					i.IsSecret = false;
					i.IsRare = false;
					i.IsLocked = false;
					if (cpt >=4) {
						break;
					}
				}
			}

			label = Pools.TextField.Create("font_tekton_38");
			label.ForcedZValue = -700;
			if (uiParam.Fight.PushesLabel != null) {
				label.Text = uiParam.Fight.PushesLabel;
			}
			AddChild(label);
			label.X = MobiDisplay.Get(12);
			label.Y = MobiDisplay.Get(180);
			
			// The cover is built here but becomes a child only when Lock(true) is called.
			lockCover = new SimpleLockCover( MainScene.WIDTH, MobiDisplay.Get(210f));
			lockCover.ForcedZValue = -800;

		}
		
		public override void Destroy() {
			// lockCover is destroyed directly because it may not be in the child list when the
			// panel is destroyed.
			lockCover.Destroy();
			base.Destroy ();
		}
		
		public void Lock(bool isLocked) {
			if (isLocked) {
				AddChild(lockCover);
			} else {
				RemoveChild(lockCover);
			}
		}
		private void onShopUp(Notif n){
			DispatchNotif(new SetStateNotif("NTF_CMD_SET_STATE", "shop", null));
		}
	}

}
