/*
 * Shows one gain or loss as its medium icon with its label to the right, and asks the scene to
 * animate it when the gain targets a property.
 */
using com.nordevo.fw.unity.collections.pools;
using com.nordevo.fw.unity.view.display;
using com.nordevo.project.phonefight.model.gainandloss;
using com.nordevo.project.phonefight.utils;
using com.nordevo.project.phonefight.notif;

namespace com.nordevo.project.phonefight.view.ui.afterfight {

	public class GainLossDisplayer:Container {
		public Shape				icon;
		public TextField			txt;

		public GainLossDisplayer( GainLoss gain ) {
			icon = Pools.Shape.Create( gain.SpriteAssetIdMedium.SpriteID );
			icon.X = 0f;
			AddChild( icon );
			txt = Pools.TextField.Create("font_tekton_38");
			txt.ForcedZValue = -700;
			txt.Text = gain.Label;
			txt.X = MobiDisplay.Get(60f);
			txt.Y += txt.Height/2f;
			AddChild( txt );
			if (gain.TargetPropId != null) {
				// The animation starts 100 units right of the icon's scaled on-screen X, at a
				// fixed height of 420 units.
				MainScene.Scene.DispatchNotif(new GainLossAnimNotif(gain, icon.GetRealScaledX(MainScene.Scene)+MobiDisplay.Get(100f),MobiDisplay.Get(420f)));
			}
		}
	}

}
