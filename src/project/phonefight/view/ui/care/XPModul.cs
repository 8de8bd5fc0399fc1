/*
 * Shows the mobi's level number and an XP bar whose width follows MobiState.LevelProgress, read
 * through the shared CareUIParam. Calling update again refreshes the bar, but the level text is
 * set only in the constructor.
 */
using com.nordevo.fw.unity.view.display;
using com.nordevo.fw.unity.collections.pools;
using com.nordevo.fw.unity.utils;
using com.nordevo.project.phonefight.utils;

namespace com.nordevo.project.phonefight.view.ui.care
{
	public class XPModul:Container
	{

		public Shape bg;
		public TextField txtLevel;
		public Shape colorBar;

		public CareUIParam uiParam;

		public XPModul (CareUIParam param)
		{
			uiParam=param;

			bg=Pools.Shape.Create("care_xp_bg");
			bg.ForcedZValue = -600;
			colorBar=Pools.Shape.Create("care_xp_bar");
			colorBar.ForcedZValue = -500;
			txtLevel=Pools.TextField.Create("font_tekton_25_white");
			txtLevel.Text=uiParam.MobiState.LevelIndex.ToString();
			txtLevel.ForcedZValue = -850;

			AddChild(colorBar);
			AddChild(bg);
			AddChild(txtLevel);

			colorBar.Y=bg.Height/2-colorBar.Height/2;
			colorBar.X=MobiDisplay.Get(70);

			// Places the level number near the right end of the background, 34 scaled units in
			// from its edge, and raises it 1 unit above vertical centre.
			txtLevel.X=(bg.Width-txtLevel.Width/2-MobiDisplay.Get(34));
			txtLevel.Y=(bg.Height/2-txtLevel.Height/2-MobiDisplay.Get(1));

			update();

		}

		public void update(){
			// Resets the scale before setting the width, so the new width is not combined with an
			// older scale.
			colorBar.Scale=1;
			// Progress is clamped to 0 to 1. For example, 1.4 becomes 1 and gives a width of
			// Get(530)*0.9, and 0.5 gives 0.45*Get(530).
			float sc = uiParam.MobiState.LevelProgress;
			if ( sc < 0 ) {
				sc = 0;
			}
			if ( sc > 1 ) {
				sc = 1;
			}
			colorBar.Width = sc*MobiDisplay.Get(530)*0.9f;
		}

	}

}
