/*
 * Builds the lucky bubble tutorial panel: a tall background, the tutorial picture block, centred
 * explanation text, a title tab and a close button. Show slides the panel down to the footer
 * height and staggers the children in. Hide slides it up by its own height. The close button sends
 * a set-state notification to the scene with the state "main".
 */
using com.nordevo.fw.unity.collections.pools;
using com.nordevo.fw.unity.notif;
using com.nordevo.fw.unity.tween;
using com.nordevo.fw.unity.view.display;
using com.nordevo.project.phonefight.enums;
using com.nordevo.project.phonefight.notif;
using com.nordevo.project.phonefight.utils;
using com.nordevo.project.phonefight.view.components;
using com.nordevo.project.phonefight.view.components.notifs;

namespace com.nordevo.project.phonefight.view.ui.luckybubble.panels
{
	public class PanelTuto : LuckyBubbleRub
	{
		private LuckyBubbleBackground bg;
		private TutoHolder tutoHolder;
		private MobiTextField tfDetails;
		private TutoTitle tutoTitle;
		
		private MobiBt btClose;
		
		public PanelTuto() {
			// A background height of 445 display units, against 90 for the menu panel, gives room
			// for the picture, the text and the title.
			bg = new LuckyBubbleBackground(true, utils.MobiDisplay.Get(445));
			AddChild(bg);
			
			tutoHolder = new TutoHolder();
			AddChild(tutoHolder);
			
			tfDetails = new MobiTextField("font_tekton_38", MobiTextField.MobiTextFieldAlign.Center);
			tfDetails.Text = utils.MobiString.GetString("txt_shared_wording", "LUCKY_BUBBLE_TUTO_TEXT");
			// Centres the text horizontally on the scene after its text is set, so the measured
			// width is the final one.
			tfDetails.X = (MainScene.WIDTH - tfDetails.Width ) / 2f;
			tfDetails.Y = utils.MobiDisplay.Get(250);
			tfDetails.ForcedZValue = -500;
			AddChild(tfDetails);
			
			tutoTitle = new TutoTitle();
			tutoTitle.Y = utils.MobiDisplay.Get(374);
			AddChild(tutoTitle);
			
			btClose = new MobiBt("shared_bt_close");
			// align places the button at the background's top right and returns it, so the Y shift
			// by half the button's height applies to the button.
			fw.unity.utils.UDisplay.align(btClose, bg, DisplayAlign.TopRight).Y +=  btClose.Height * .5f;
			btClose.X -= utils.MobiDisplay.Get(6);
			btClose.AddNotifListener(BtNotif.ACTIVATE, onCloseBtActivate);
			AddChild(btClose);
			
		}
		
		private void onCloseBtActivate(Notif n){
			// Sends the state change through the scene rather than through this panel.
			MainScene.Scene.DispatchNotif(new SetStateNotif("NTF_CMD_SET_STATE", "main"));
		}
		
		override public void Show(float delay){
			
			// The panel's own slide uses a fixed 0.4 s delay. The text, title and holder are
			// staggered from the given delay at 0.1, 0.2 and 0.3 s.
			Tween.Create(this).Delay(.4f).To(.5f, TweenParams.Create().PositionY(phonefight.view.ui.smartfooter.SmartFooterUI.HEIGHT).Easing(fw.unity.tween.easing.Back.EaseOutWith(1.05f)));
			
			Tween.Create(tfDetails).Delay(delay + .1f).To(.4f, TweenParams.Create().Alpha(1));
			Tween.Create(tutoTitle).Delay(delay + .2f).To(.4f, TweenParams.Create().PositionX(0));
			tutoHolder.Show(delay + .3f);
			
		}
		
		override public void Hide(float delay){
			Tween.Create(this).To(.5f, TweenParams.Create().PositionY(-Height).Easing(fw.unity.tween.easing.Back.EaseIn));
		}
		
		public bool IsClosable
		{
			set
			{
				// Setter only. It attaches or detaches the close button and leaves it alive, so it
				// can be shown again.
				if(value){
					AddChild(btClose);
				}else{
					RemoveChild(btClose);
				}
			}
		}
		
		override public void Destroy(){
			MainAlsarex.DebugPool("Destroy PANEL");
			// btClose is destroyed explicitly, which also covers the case where IsClosable has
			// removed it from the panel.
			tfDetails.Destroy();
			btClose.Destroy();
			base.Destroy();
			
		}
		
	}
}
