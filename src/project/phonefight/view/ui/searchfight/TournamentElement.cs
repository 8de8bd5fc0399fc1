/*
 * Builds a tournament entry row: a white background a scaled 620 by 100, a decoration shape, a
 * button, an arrow icon and a TOURNAMENT caption. A touch release anywhere on the container
 * dispatches a command to set the tournament state. The init methods must run in the constructor's
 * order, because the button is centred on the background's height and the icon and text are placed
 * relative to the button.
 */
using com.nordevo.fw.unity.notif;
using com.nordevo.fw.unity.view.display;
using com.nordevo.project.phonefight.view.components;
using com.nordevo.fw.unity.collections.pools;
using com.nordevo.project.phonefight.utils;
using com.nordevo.fw.unity.view.display.materials;
using com.nordevo.project.phonefight.notif;
using UnityEngine;

namespace com.nordevo.project.phonefight.view.ui.searchfight
{
	public class TournamentElement : Container
	{
		private Shape bg ;
		private MobiBt bt ;

		public TournamentElement() : base()
		{
			initBg() ;
			initBt() ;
			initTfAndIcon() ;

			// The listener is on the container itself rather than on the button, so a release on
			// any child triggers the state change.
			AddNotifListener(TouchNotif.UP, onUp) ;
		}

		private void onUp(Notif n)
		{
			DispatchNotif(new SetStateNotif("NTF_CMD_SET_STATE", "tournament", null)) ;
		}

		private void initBg()
		{
			bg = Pools.Shape.Create(ColorMaterialManager.GetInstance().GetMaterial(UnityEngine.Color.white), MobiDisplay.Get(620f), MobiDisplay.Get(100f)) ;
			bg.X = MobiDisplay.Get(10) ;
			AddChild(bg) ;

			Shape backgroundCouronne = Pools.Shape.Create("searchfight_bg_tournament_couronne") ;
			backgroundCouronne.Y = -1f ;
			AddChild(backgroundCouronne) ;
		}

		private void initBt()
		{
			bt = new MobiBt("searchfight_bt_tournament") ;
			bt.X = MobiDisplay.Get(160) ;
			// Centres the button vertically within the background; e.g. a background 100 high and
			// a button 60 high give Y = 20, and the cast drops any fraction.
			bt.Y = (int)((bg.Height - bt.Height) * 0.5f) ;
			this.AddChild(bt) ;
		}

		private void initTfAndIcon()
		{
			Shape icon = Pools.Shape.Create("searchfight_icon_arrow") ;
			icon.X = bt.X + MobiDisplay.Get(20) ;
			// The icon is a scaled 20 units in from the button's X and vertically centred on the
			// button in the same way.
			icon.Y = bt.Y + (int)((bt.Height - icon.Height) * 0.5f) ;
			this.AddChild(icon) ;

			TextField tf = Pools.TextField.Create("font_tekton_25_white") ;
			tf.Text = "TOURNAMENT" ;
			tf.X = icon.X + icon.Width + MobiDisplay.Get(10) ;
			// The caption starts a scaled 10 units after the icon's right edge, is centred on the
			// button and is then moved one more unit on Y.
			tf.Y = bt.Y + (int)((bt.Height - tf.Height) * 0.5f) + 1 ;
			this.AddChild(tf) ;
		}
	}
}
