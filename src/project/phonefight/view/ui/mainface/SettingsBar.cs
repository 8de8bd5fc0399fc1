/*
 * A settings button bar with one interactive pooled shape as its only child; any touch-up on the
 * bar dispatches a set-state notification asking for the "settings" state.
 */
using UnityEngine;

using com.nordevo.fw.unity.notif;
using com.nordevo.project.phonefight.notif;
using com.nordevo.fw.unity.view.display;
using com.nordevo.fw.unity.utils;

using com.nordevo.project.phonefight.utils;
using com.nordevo.fw.unity.collections.pools;

namespace com.nordevo.project.phonefight.view.ui.mainface
{
	public class SettingsBar : Container
	{
		private Shape bt;
		
		public SettingsBar()
		{			
			bt = Pools.Shape.Create( "shared_main_bt_settings" );
			bt.Interactive = true;
			AddChild( bt );
			AddNotifListener( TouchNotif.UP, onTouchUp );
		}
		
		public override void Destroy()
		{
			base.Destroy();
		}
		
		private void onTouchUp( Notif n )
		{
			// Passes null as the third argument, so the settings state is requested with no extra
			// data.
			DispatchNotif( new SetStateNotif( "NTF_CMD_SET_STATE", "settings", null ) );
		}
		
		private void debug( string m ) {
			DebugUtils.Channel( "debugDev" ).LogError( m );
		}
	}
}
