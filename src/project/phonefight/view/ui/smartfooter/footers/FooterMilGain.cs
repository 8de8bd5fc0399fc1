/*
 * Gain bubble for a footer: an icon chosen from the gain's target property, a bubble shape and a
 * "+name" label, with the bubble and label laid out relative to the icon.
 */
using com.nordevo.fw.unity.view.display;
using com.nordevo.fw.unity.notif;
using com.nordevo.fw.unity.collections.pools;
using com.nordevo.fw.unity.utils;
using com.nordevo.fw.unity.tween;
using com.nordevo.fw.unity.tween.easing;

using com.nordevo.project.phonefight.model.gainandloss;
using com.nordevo.project.phonefight.utils;
using com.nordevo.project.phonefight.view.components;

namespace com.nordevo.project.phonefight.view.ui.smartfooter.footers
{
	public class FooterMilGain : Container
	{
		protected Shape icon;
		protected Shape bubble;
		protected MobiTextField txt;

		public FooterMilGain () : base()
		{
			icon = Pools.Shape.Create();
			bubble = Pools.Shape.Create("smartfooter_bubble");
			txt = new MobiTextField("font_tekton_25");
		}

		public void SetGain (GainLoss gain)
		{
			// A null gain leaves the container empty, since the children are only added further
			// down.
			if (gain == null) {
				return;
			}

			// A target property outside these four cases leaves the icon without an asset id.
			switch (gain.TargetPropId) {

			case "state.WeakCurrency":
				icon.AssetId = "smartfooter_gain_coin";
				break;

			case "state.StrongCurrency":
				icon.AssetId = "smartfooter_gain_sim";
				break;

			case "state.ActionNRJ":
				icon.AssetId = "smartfooter_gain_nrj";
				break;

			case "state.LotteryTickets":
				icon.AssetId = "smartfooter_gain_ticket";
				break;
			}

			txt.Text = "+" + gain.Name;

			AddChild (icon);
			AddChild (bubble);
			AddChild (txt);

			// The bubble sits to the right of the icon, overlapping it by a third of the icon's
			// width and dropped by a quarter of its height. For a 60-unit icon that means 20 units
			// left and 15 units down.
			UDisplay.juxt (bubble, icon, DisplayAlign.Right).X -= icon.Width / 3;
			bubble.Y += icon.Height / 4;

			UDisplay.align (txt, bubble, DisplayAlign.Center).Y += MobiDisplay.Get(6);
		}

		public override void Destroy ()
		{
			if (icon != null) {
				icon.Destroy ();
				icon = null;
			}

			if (bubble != null) {
				bubble.Destroy ();
				bubble = null;
			}

			if (txt != null) {
				txt.Destroy ();
				txt = null;
			}

			base.Destroy ();
		}
	}
}
