/*
 * Builds an after-fight action button: a MobiBt sprite with a caption text placed over it, locked
 * or unlocked through the inner button.
 */
using com.nordevo.fw.unity.collections.pools;
using com.nordevo.fw.unity.view.display;
using com.nordevo.fw.unity.utils;
using com.nordevo.project.phonefight.view.components;
using com.nordevo.project.phonefight.utils;

namespace com.nordevo.project.phonefight.view.ui.afterfight {
	
	public class AfterFightActionBt:Container {
		public MobiBt				bt;
		public TextField			label;
		
		public AfterFightActionBt( string sprite, string txt ):base(){
			bt = new MobiBt(sprite, true);
			AddChild(bt);
			label = Pools.TextField.Create("font_tekton_25_white");
			label.ForcedZValue = -800;
			label.Text = txt;
			// The caption is first centred on the button, then moved 50 units up and 2 units
			// right, each offset passed through MobiDisplay.Get.
			UDisplay.align(label, bt, DisplayAlign.Center).Y -= MobiDisplay.Get(50);
			label.X += MobiDisplay.Get(2);
			AddChild(label);
		}
		public void Lock(bool isLocked) {
			bt.Lock(isLocked);
		}
		
	}
}
