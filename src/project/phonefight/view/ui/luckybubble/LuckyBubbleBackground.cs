/*
 * Builds a full-width band of the given height, filled white or grey-green, with a matching top
 * image placed at Y equal to that height. Both shapes come from the shape pool and are exposed
 * read-only so callers can position or animate them.
 */
using com.nordevo.fw.unity.collections.pools;
using com.nordevo.fw.unity.view.display;
using com.nordevo.fw.unity.view.display.materials;
using com.nordevo.project.phonefight.enums;
using UnityEngine;

namespace com.nordevo.project.phonefight.view.ui.luckybubble
{
	public class LuckyBubbleBackground : Container
	{
		
		private Shape bg;
		private Shape top;

        public LuckyBubbleBackground(bool isWhite, int height)
		{
            if (isWhite)
            {
                bg = Pools.Shape.Create(ColorMaterialManager.GetInstance().GetMaterial(Color.white), MainScene.WIDTH, height);
                AddChild(bg);

                top = Pools.Shape.Create("luckybubble_bulles_top_white");
                // Y equals the band's height, so the top image begins at the filled rectangle's
                // far edge instead of overlapping it.
                top.Y = height;
                AddChild(top);
            }
            else
            {
                bg = Pools.Shape.Create(ColorMaterialManager.GetInstance().GetMaterial(ColorEnum.GREY_GREEN), MainScene.WIDTH, height);
                AddChild(bg);

                top = Pools.Shape.Create("luckybubble_bulles_top_paswhite");
                top.Y = height;
                AddChild(top);
            }
		}

        public Shape Bg
		{
			get
			{
				return this.bg;
			}
		}
		
		public Shape Top
		{
			get
			{
				return this.top;
			}
		}
	}
}
