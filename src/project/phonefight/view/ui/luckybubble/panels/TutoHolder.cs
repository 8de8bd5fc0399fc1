/*
 * Builds the static tutorial block: a grey-green strip the width of the scene, the bubble edge
 * graphic under it, and the tutorial picture overlapping both.
 */
using com.nordevo.project.phonefight.utils;
using com.nordevo.fw.unity.view.display;
using com.nordevo.fw.unity.collections.pools;
using com.nordevo.project.phonefight.enums;
using com.nordevo.fw.unity.view.display.materials;

namespace com.nordevo.project.phonefight.view.ui.luckybubble.panels
{
	public class TutoHolder : fw.unity.view.display.Container
	{
		private Shape bg;
		private Shape top;
		private Shape content;
		
		public TutoHolder()
		{
			bg = Pools.Shape.Create(ColorMaterialManager.GetInstance().GetMaterial(ColorEnum.GREY_GREEN), MainScene.WIDTH, utils.MobiDisplay.Get(217));
			AddChild(bg);
			
			top = Pools.Shape.Create("luckybubble_bulles_top_paswhite_interne");
			// Places the bubble edge right under the 217-unit strip.
			top.Y = bg.Height;
			AddChild(top);
			
			content = Pools.Shape.Create("luckybubble_tutorial");
			content.X = utils.MobiDisplay.Get(35);
			// Puts the picture's bottom edge 10 units below the top of the bubble edge. For a
			// picture 200 high, Y = 217 - 200 + 10 = 27.
			content.Y = top.Y - content.Height + utils.MobiDisplay.Get(10);
			AddChild(content);
		}
		
		public void Show(float delay){
			
		}
		
	}
}
