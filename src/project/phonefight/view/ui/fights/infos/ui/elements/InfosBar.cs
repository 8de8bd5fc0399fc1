/*
 * Holds the shared base for fight info bars, plus a pooled item icon holder and the tween command
 * that ends it. ItemHolder starts invisible. Show steps it 50 units back, re-adds it to the parent
 * it remembers, and slides it forward while fading in. It then holds for one second, slides on
 * while fading out, and destroys itself through ClearCommand. Reverse mirrors the background and
 * flips the slide direction.
 */
using com.nordevo.project.phonefight.enums;
using com.nordevo.fw.unity.view.display;

namespace com.nordevo.project.phonefight.view.ui.fights.infos.ui.elements
{
	public class InfosBar : Container
	{
		protected Orientation orientation;

		public InfosBar ()
		{
		}

		/// <summary>
		/// Virtual so subclasses can re-lay out on change. Here it only stores the value.
		/// </summary>
		public virtual Orientation Orientation { 
			get {
				return orientation;
			}
			set {
				orientation = value;
			}
		}
	}

	public class ItemHolder : Container
	{
		private Shape bg;
		private Shape item;
		private string spriteID;
		private bool reversed;

		public ItemHolder ()
		{
			this.bg = fw.unity.collections.pools.Pools.Shape.Create("fight_itemholder");
			AddChild(this.bg);

			item = fw.unity.collections.pools.Pools.Shape.Create();
			AddChild(item);

			Alpha = 0;
		}

		public void Reverse()
		{
			this.bg.ScaleX = -1;
			this.bg.AssetId = "fight_itemholder";
			// With ScaleX -1 the shape draws leftward from its X, so shifting by its width keeps
			// it in the same box.
			this.bg.X = this.bg.Width;
			reversed = true;
		}

		public void Show ()
		{
			// Direction multiplier applied to every horizontal offset in Show.
			float isReversed = reversed ? -1 : 1;

			X += utils.MobiDisplay.Get(-50) * isReversed;
			parent.AddChild (this);

			// Targets are computed from X after the step back. Unreversed from 200: it starts at
			// 150, goes to 200 while fading in, waits 1 s, then eases to 250 while fading out, and
			// the final step carries ClearCommand.
			fw.unity.tween.Tween.Create (this).To(0.25f, fw.unity.tween.TweenParams.Create().PositionX(X + utils.MobiDisplay.Get(50) * isReversed).Alpha(1)).Delay(1).
				To(0.25f, fw.unity.tween.TweenParams.Create().PositionX(X + utils.MobiDisplay.Get(100) * isReversed).Alpha(0).
				Easing(new fw.unity.tween.EasingFunction(fw.unity.tween.easing.Quadratic.EaseIn))
				).Apply(fw.unity.tween.TweenParams.Create().PositionX(X + utils.MobiDisplay.Get(50) * isReversed).OnComplete(new ClearCommand(this)));
		}
		
		public string SpriteID {
			get {
				return spriteID;
			}
			set {
				spriteID = value;

				item.AssetId = spriteID;
				item.ScaleX = item.ScaleY = 0.33333333333333333f;
				// Centres the icon on the background and nudges it 10 units toward the facing
				// side. The nudge reads reversed, so Reverse must run before this is set.
				item.X = (int)((this.bg.Width - item.Width)*0.5f) + (reversed?-10:10);
				item.Y = (int)((this.bg.Height - item.Height)*0.5f);
			}
		}


		/// <summary>
		/// Show adds itself to parent, which this setter fills only from non-null values.
		/// </summary>
		public override Container Parent {
			get {
				return base.Parent;
			}
			internal set {
				if (value != null) {
					parent = value;
				}
				base.Parent = value;
			}
		}
	}

	public class ClearCommand : fw.unity.tween.TweenCommand
	{
		private ItemHolder itemHolder;

		public ClearCommand(ItemHolder itemHolder) : base()
		{
			this.itemHolder = itemHolder;
		}

		public override void Execute ()
		{
			// Runs when the holder's last tween completes and destroys the holder.
			itemHolder.Destroy();
		}

		public override void Dispose ()
		{
			// Drops the reference so the command no longer holds the holder.
			itemHolder = null;
		}
	}
}
