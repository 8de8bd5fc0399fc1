/*
 * Builds a banner from pooled shapes and text: a background, a connect-button background, a gifts
 * graphic and labels that show the first-connection reward read from GameSettings
 * "FbFirstConnecionGainSims". Several Y positions share the dY offset. The constructor order
 * matters: initGifts and initTfs read btConnect's position, so initBt must run before them. Lock
 * toggles input through the background and shows or hides a cover.
 */
namespace com.nordevo.project.phonefight.view.ui.searchfight
{
	using com.nordevo.fw.unity.collections.pools;
	using com.nordevo.fw.unity.model;
	using com.nordevo.fw.unity.utils;
	using com.nordevo.fw.unity.view.display;
	using com.nordevo.project.phonefight.utils;
	using com.nordevo.project.phonefight.view.display;
	using com.nordevo.project.phonefight.view.shared;

	public class FacebookEntry : Container
	{
		/// <summary>
		/// Shared vertical shift of 24 design units applied to the button, the title and the other
		/// elements.
		/// </summary>
		int dY = MobiDisplay.Get(24);

		private AssetsManager assetsManager {
			get 
			{
				return MainScene.Scene.AssetsManager;
			}
		}

		private Shape btConnect;
		public Shape bg;
		private CenteredContent gifts;
		private Shape hand;
		private TextField tfFbTitle;
		private TextField tfFbButton;
		private SimpleLockCover lockCover;

		public FacebookEntry()
		{
			// Created once with zero alpha; it becomes a child only while the banner is locked.
			lockCover = new SimpleLockCover(MainScene.WIDTH, MobiDisplay.Get(182f));
			lockCover.Alpha = 0;
			initBg();
			initBt();
			initGifts();
			
			initTfs();
		}

		private void initBg()
		{
			bg = Pools.Shape.Create("searchfight_bt_facebook_bg");

			AddChild(bg);
		}

		private void initBt()
		{
			btConnect = Pools.Shape.Create("searchfight_bt_facebook_btbg");
			UDisplay.alignH(btConnect, bg, DisplayAlign.Center);
			btConnect.Y = MobiDisplay.Get(22) + dY;

			AddChild(btConnect);
		}

		private void initGifts()
		{
			gifts = Pools.CenteredContent.Create("searchfight_bt_facebook_gifts");
			gifts.X = MobiDisplay.Get(550);

			// Vertically centred on the button, then moved 10 more units down.
			gifts.Y = btConnect.Y + btConnect.Height / 2 + MobiDisplay.Get(10);
			AddChild(gifts);
		}

		private void initHand()
		{
			hand = Pools.Shape.Create("searchfight_bt_facebook_hand");
			hand.X = MainScene.WIDTH - hand.Width;
			hand.Y = MobiDisplay.Get(6) + dY;

			AddChild(hand);
		}

		private void initSmallBubble()
		{
			Container smallBubble = Pools.Container.Create();
			smallBubble.X = MobiDisplay.Get(532);
			smallBubble.Y = MobiDisplay.Get(46) + dY;

			AddChild(smallBubble);

			Shape bg = Pools.Shape.Create("searchfight_bt_facebook_bgcount");
			smallBubble.AddChild(bg);

			TextField tf = Pools.TextField.Create("font_tekton_25");
			tf.Text = "+" + MainScene.Scene.DbManager.GameSettings.GetInt("FbFirstConnecionGainSims");

			UDisplay.align(tf, bg, DisplayAlign.Center).Y += MobiDisplay.Get(2);

			smallBubble.AddChild(tf);
		}

		private void initTfs()
		{
			tfFbTitle = Pools.TextField.Create("font_tekton_25_white");
			
			int number = MainScene.Scene.DbManager.GameSettings.GetInt("FbFirstConnecionGainSims");
			// Chooses the plural key only when the reward is above 1, so 2 gives
			// "GAIN_LOSS_VALUE_SIMS" while 1 or 0 gives "GAIN_LOSS_VALUE_SIM"; the number is
			// passed in as a substitution value.
			string text = MobiString.GetString("txt_shared_wording", (number > 1) ? "GAIN_LOSS_VALUE_SIMS" : "GAIN_LOSS_VALUE_SIM", new string[] {
											number.ToString()
										});
			tfFbTitle.Text = text;
			tfFbTitle.X = MobiDisplay.Get(10);
			tfFbTitle.Y = MobiDisplay.Get(150) + dY;
			AddChild(tfFbTitle);
			
			tfFbButton = Pools.TextField.Create("font_tekton_32_white");
			tfFbButton.Text = assetsManager.GetString("txt_shared_wording", "SEARCH_FIGHT_FB_BT_TEXT");
			// X is set from btConnect's position before the vertical centring, which changes only
			// Y.
			tfFbButton.X = btConnect.X + MobiDisplay.Get(90);
			
			UDisplay.alignV(tfFbButton, btConnect, DisplayAlign.Center);

			AddChild(tfFbButton);
		}

		public override void Destroy()
		{
			// Destroyed explicitly because it is not a child while the banner is unlocked.
			this.lockCover.Destroy();
			base.Destroy();
		}

		/// <summary>
		/// Redirected to the background, so Lock's changes to Interactive enable or disable touches
		/// on bg.
		/// </summary>
		public override bool Interactive
		{
			get { return this.bg.Interactive; }
			set { this.bg.Interactive = value; }
		}

		public void Lock(bool isLocked)
		{
			if(isLocked)
			{
				this.Interactive = false;
				AddChild(lockCover);
			}
			else
			{
				this.Interactive = true;
				RemoveChild(lockCover);
			}
		}
	}
}
