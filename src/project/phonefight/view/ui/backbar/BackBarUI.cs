/*
 * A bottom bar with one back button, which returns the states manager to its previous state.
 * InitializeUI builds the background and the button, then places the bar so its bottom sits
 * TopBarUI.HEIGHT plus one unit above the scene's bottom edge.
 */
using com.nordevo.fw.unity.view.display;
using com.nordevo.project.phonefight.view.components;
using com.nordevo.fw.unity.collections.pools;

using com.nordevo.fw.unity.notif;
using com.nordevo.project.phonefight.utils;
using com.nordevo.project.phonefight.view.ui.topbar;

namespace com.nordevo.project.phonefight.view.ui.backbar
{
	public class BackBarUI : UI
	{
		public static float HEIGHT = MobiDisplay.Get(85);
		
		Shape btBack;
			
		public BackBarUI ()
		{
		}
		
		private void touchUpHandler(Notif ntf)
		{
			Scene.DefaultScene.StatesManager.SetState ( Scene.DefaultScene.StatesManager.PrevState );
		}
		
		private void initBackground()
		{
			Shape bg = Pools.Shape.Create( "bg_backbar" );
			AddChild( bg );
		}	
		
		private void initContent()
		{	
			btBack = new MobiBt( "bt_back" );
			// This needs initBackground to have run first, so that Height includes the background.
			// With a height of 85 and a 60-high button, (int)12.5 gives 12, plus the 2-unit nudge.
			btBack.Y = (int)((Height - btBack.Height) * 0.5f) + MobiDisplay.Get( 2 );
			btBack.AddNotifListener(TouchNotif.UP, new NotifHandler(touchUpHandler));
			
			AddChild( btBack );
		}
		
		public override void InitializeUI ()
		{
			initBackground();
			initContent();
			Y = MainScene.HEIGHT - TopBarUI.HEIGHT - Height - MobiDisplay.Get( 1 );
		}
	}
}
