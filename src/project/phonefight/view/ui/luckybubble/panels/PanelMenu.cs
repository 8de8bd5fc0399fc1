/*
 * Runs the lucky bubble menu panel: a background, a lottery ticket counter with its icon, and one
 * of three buttons (play, buy more, collect) shown at a time. The constructor reads the user's
 * MobiState and subscribes to its ticket change notification, builds the buttons and shows play
 * first. Destroy must remove that listener and destroy all three buttons. ShowBt fades in the
 * chosen button and fades out and removes the previous one. Every button shares the vertical
 * position refY, taken from the play button. IsCollectable fades the collect button and turns it
 * on or off, apart from ShowBt.
 */
using System;

namespace com.nordevo.project.phonefight.view.ui.luckybubble.panels 
{ 
	public class PanelMenu : LuckyBubbleRub
	{
		//--------------------------------------
		// PRIVATE & PROTECTED INSTANCE VARIABLES
		//--------------------------------------
		
		// user session
		private phonefight.model.user.MobiState mobiState;
		
		private LuckyBubbleBackground bg;
		// bt
		private fw.unity.view.display.Container cntBts;
		private MenutBt btPlay;
		private MenutBt btBuyMore;
		private MenutBt btCollect;
		/// <summary>
		/// Stays null until the first ShowBt call. ShowBt compares it with the new button to decide
		/// whether a fade-out is needed.
		/// </summary>
		private MenutBt currentBt;
		/// <summary>
		/// While false, ShowBt still makes collect the current button but does not fade it in.
		/// </summary>
		private bool isCollectable = true;
		// money
		private fw.unity.view.display.TextField tfMoney;
		private fw.unity.view.display.CenteredContent icon;
		/// <summary>
		/// Resting Y of the ticket text field, not of the icon. updateMoney's drop-in tween ends at
		/// this value.
		/// </summary>
		private float iconYZero;
		
		// scene variable
		private float refY;
		
		public static string ACTION = "action";
		public LuckyBubbleRubId Action;
		public MenuBtId BtId = MenuBtId.NONE;

		
		//--------------------------------------
		// CONSTRUCTOR
		//--------------------------------------
		public PanelMenu()
		{
			mobiState = MainScene.Scene.MobiManager.MobiState;
			// Keeps the counter in step with the ticket count. Destroy removes this listener.
			mobiState.AddNotifListener("ON_LOTTERY_TICKETS_CHANGED", lotteryTicketsChangedHandler);
			
			bg = new LuckyBubbleBackground(true, utils.MobiDisplay.Get(90));
			AddChild(bg);
			
			cntBts = fw.unity.collections.pools.Pools.Container.Create();
			AddChild(cntBts);
			// Must run after bg is created, because createBts aligns each button vertically on bg.
			createBts();
			
			icon = fw.unity.collections.pools.Pools.CenteredContent.Create("luckybubble_icone_billet");
			icon.X = utils.MobiDisplay.Get(36);
			icon.Y = utils.MobiDisplay.Get(50);
			AddChild(icon);
			
			tfMoney = fw.unity.collections.pools.Pools.TextField.Create("font_tekton_38");
			tfMoney.X = utils.MobiDisplay.Get(66);
			// The chained assignment places the text field and stores the same value as its
			// resting Y.
			iconYZero = tfMoney.Y = utils.MobiDisplay.Get(44);
			AddChild(tfMoney);
			string text = "x" + MainScene.Scene.MobiManager.MobiState.LotteryTickets;
			tfMoney.Text = text;
			
			// currentBt is still null here, so nothing fades out. Play starts as the visible
			// button.
			ShowBt(MenuBtId.PLAY);
			ForcedZValue = -600;
		}

		//--------------------------------------
		// INSTANCE METHODS
		//--------------------------------------
		private void lotteryTicketsChangedHandler(fw.unity.notif.Notif n)
		{
			updateMoney();
		}
		
		private void createBts()
		{
			btPlay = new MenutBt(utils.MobiString.GetString("txt_shared_wording", "LUCKY_BUBBLE_PLAY_BUTTON"), "luckybubble_btplay", MenuBtId.PLAY);
			
			fw.unity.utils.UDisplay.alignV(btPlay, bg, fw.unity.view.display.DisplayAlign.Center);
			// Lifts the play button 5 display units above the background's centre. That Y becomes
			// refY for every button.
			btPlay.Y -= utils.MobiDisplay.Get(5);
			refY = btPlay.Y;
			btCollect = new MenutBt(utils.MobiString.GetString("txt_shared_wording", "LUCKY_BUBBLE_COLLECT_BUTTON"), "luckybubble_btyellow", MenuBtId.COLLECT);
			fw.unity.utils.UDisplay.alignV(btCollect, bg, fw.unity.view.display.DisplayAlign.Center);
			btCollect.Y = refY;
			btBuyMore = new MenutBt(utils.MobiString.GetString("txt_shared_wording", "LUCKY_BUBBLE_BUYMORE_BUTTON"), "luckybubble_btyellow", MenuBtId.BUYMORE);
			fw.unity.utils.UDisplay.alignV(btBuyMore, bg, fw.unity.view.display.DisplayAlign.Center);
			btBuyMore.Y = refY;
			
		}
		
		private void updateMoney()
		{
			// Hides the field before its text changes, so the new count only shows through the
			// tween below.
			tfMoney.Alpha = 0;
			string text = "x" + MainScene.Scene.MobiManager.MobiState.LotteryTickets;
			tfMoney.Text = text;	
			
			// Snaps the text 10 units above its resting Y at alpha 0, waits 0.5 s, then drops it
			// back over 1 s with a Back ease while it fades in.
			fw.unity.tween.Tween.Create(tfMoney)
			.Apply(fw.unity.tween.TweenParams.Create().
				Alpha(0).
				PositionY(iconYZero - utils.MobiDisplay.Get(10))
			).
			Delay(.5f).
			To(1, fw.unity.tween.TweenParams.Create().
				Alpha(1).
				PositionY(iconYZero).
				Easing(fw.unity.tween.easing.Back.EaseInOut)
			);
			
			// The icon shrinks to scale 0 while spinning to rotation 1500 over 0.6 s. It then
			// resets to alpha 0 and rotation 0 and grows back to scale 1 while fading in over 0.4
			// s.
			fw.unity.tween.Tween.Create(icon).Apply(fw.unity.tween.TweenParams.Create().Scale(1).Rotation(0)).
			To(.6f, fw.unity.tween.TweenParams.Create().Scale(0).Rotation(1500).Easing(fw.unity.tween.easing.Back.EaseIn)).
			Apply(fw.unity.tween.TweenParams.Create().Alpha(0).Rotation(0)).
			To(.4f, fw.unity.tween.TweenParams.Create().Alpha(1).Scale(1).Easing(fw.unity.tween.easing.Back.EaseInOut));
			
		}
		
		public void ShowBt(MenuBtId id){
			MenutBt previousBt = currentBt;
			
			if(id == MenuBtId.PLAY){
				currentBt = btPlay;
				fw.unity.tween.Tween.Create(currentBt).To(.25f, fw.unity.tween.TweenParams.Create().Alpha(1));
			}else if(id == MenuBtId.BUYMORE){
				currentBt = btBuyMore;
				fw.unity.tween.Tween.Create(currentBt).To(.25f, fw.unity.tween.TweenParams.Create().Alpha(1));
			}else if(id == MenuBtId.COLLECT){
				currentBt = btCollect;
				// If collect is not allowed, the button becomes current and is added without a
				// fade-in, so it keeps whatever alpha IsCollectable left it at.
				if(isCollectable){
					fw.unity.tween.Tween.Create(currentBt).To(.25f, fw.unity.tween.TweenParams.Create().Alpha(1));
				}
			}
			
			// Asking again for the button already shown skips the fade-out, so that button is not
			// removed.
			if (previousBt != null && previousBt != currentBt)
			{
				fw.unity.tween.Tween.Create(previousBt).To(.25f, fw.unity.tween.TweenParams.Create().Alpha(0).OnComplete(new fw.unity.tween.commands.RemoveChildCommand(previousBt)));
			}
			
			// Puts the button back at the shared Y, because HideBt may have moved it to -100
			// display units.
			currentBt.Y = refY;
			BtId = currentBt.ID;
			// Adds the button on every call, so a button that HideBt or a fade-out removed comes
			// back.
			cntBts.AddChild(currentBt);
			
		}
		
		public void HideBt(){
			// Slides the current button up out of view over 0.25 s and then removes it. currentBt
			// and BtId stay unchanged.
			fw.unity.tween.Tween.Create(currentBt).To(.25f, fw.unity.tween.TweenParams.Create().PositionY(-utils.MobiDisplay.Get(100)).OnComplete(new fw.unity.tween.commands.RemoveChildCommand(currentBt)));
		}
		
		override public void Destroy()
		{
			if(btPlay != null){
				btPlay.Destroy();
			}
			if(btBuyMore != null){
				btBuyMore.Destroy();
			}
			if(btCollect != null){
				btCollect.Destroy();
			}
			// Drops the subscription made in the constructor, so MobiState no longer calls into
			// this panel.
			mobiState.RemoveNotifListener("ON_LOTTERY_TICKETS_CHANGED", lotteryTicketsChangedHandler);
			base.Destroy();
		}
		
		public bool IsCollectable
		{
			get { return isCollectable; }
			// Fades the collect button in or out over 0.25 s and turns its MobiBt input on or off.
			// This happens whether or not collect is the current button.
			set 
			{ 
				isCollectable = value;
				if(isCollectable){
					fw.unity.tween.Tween.Create(btCollect).To(.25f, fw.unity.tween.TweenParams.Create().Alpha(1));
					btCollect.bt.Activate();
				}else{
					fw.unity.tween.Tween.Create(btCollect).To(.25f, fw.unity.tween.TweenParams.Create().Alpha(0));
					btCollect.bt.Deactivate();
				}
			}
		}
		
		
	}
}
