/*
 * Lays out the needs panel. Its background is a transition shape with an expandable bar placed
 * beside it, and three NeedBt rows for feeding, affection and fun sit on top. Each row is
 * right-aligned MobiDisplay.Get(25) in from the background's right edge, at Y values of 190, 100
 * and 10 through MobiDisplay.Get. The fun row gets the smallest Y.
 */
namespace com.nordevo.project.phonefight.view.ui.care
{
	using ExpandableBar = com.nordevo.project.phonefight.view.shared.ExpandableBar;
	using Container = com.nordevo.fw.unity.view.display.Container;
	using Shape = com.nordevo.fw.unity.view.display.Shape;
	using Pools = com.nordevo.fw.unity.collections.pools.Pools;
	using MobiDisplay = com.nordevo.project.phonefight.utils.MobiDisplay;
	using UDisplay = com.nordevo.fw.unity.utils.UDisplay;
	using DisplayAlign = com.nordevo.fw.unity.view.display.DisplayAlign;
	using Type = com.nordevo.project.phonefight.model.care.CareNeed.Type;



	public class NeedsModul : Container
	{
		public Container bg;
		public ExpandableBar bgExp;
		public Shape bgTrans;
		public NeedBt healthContainer;
		public NeedBt affectionContainer;
		public NeedBt funContainer;

		public NeedsModul()
		{
			bg = Pools.Container.Create();
			AddChild(bg);

			bgTrans = Pools.Shape.Create("care_needs_needs_bg_transition");
			bg.AddChild(bgTrans);

			bgExp = new ExpandableBar(UnityEngine.Color.white, MobiDisplay.Get(370), "care_needs_needs_bg_ending", ExpandableBar.ExpandableBarEndingSide.Right);
			bg.AddChild(bgExp);
			// juxt places bgExp to the right of bgTrans, so bg's width spans both before the rows
			// are positioned from it.
			UDisplay.juxt(bgExp, bgTrans, DisplayAlign.Right);


			healthContainer = new NeedBt(Type.FEEDING, "care_bt_feeding");
			AddChild(healthContainer);
			healthContainer.Y = MobiDisplay.Get(190);
			// Right-aligns the row: X equals background width, minus row width, minus the margin.
			healthContainer.X = bg.Width - healthContainer.Width - MobiDisplay.Get(25);

			affectionContainer = new NeedBt(Type.AFFECTION, "care_bt_affection");
			AddChild(affectionContainer);
			affectionContainer.Y = MobiDisplay.Get(100);
			affectionContainer.X = bg.Width - affectionContainer.Width - MobiDisplay.Get(25);

			funContainer = new NeedBt(Type.FUN, "care_bt_fun");
			AddChild(funContainer);
			funContainer.Y = MobiDisplay.Get(10);
			funContainer.X = bg.Width - funContainer.Width - MobiDisplay.Get(25);
		}

		public void update()
		{
		}
	}
}
