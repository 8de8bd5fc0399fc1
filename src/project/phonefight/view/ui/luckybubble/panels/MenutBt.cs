/*
 * Builds one menu button: a MobiBt centred across the scene width with a pooled text label centred
 * on it. The MenuBtId tag lets a panel read back which button it is showing.
 */
using com.nordevo.fw.unity.notif;
using com.nordevo.fw.unity.view.display;
using com.nordevo.project.phonefight.view.components;

namespace com.nordevo.project.phonefight.view.ui.luckybubble.panels
{
	public class MenutBt : fw.unity.view.display.Container
	{
		public MobiBt bt;
		public MenuBtId ID;


		public MenutBt(string label, string assetID, MenuBtId id)
		{
			bt = new MobiBt(assetID, true);
			// Centres the button horizontally on the scene. For example, a scene width of 640 and
			// a button width of 400 give X = (640 - 400) * 0.5 = 120.
			bt.X = (int)((MainScene.WIDTH - bt.Width) * .5f);
			AddChild(bt);
			
			
			fw.unity.view.display.TextField tf = fw.unity.collections.pools.Pools.TextField.Create("font_tekton_38");
			tf.Text = label;
			fw.unity.utils.UDisplay.align(tf, bt, fw.unity.view.display.DisplayAlign.Center);
			AddChild(tf);
			
			ID = id;
			
		}
		
	}
}
