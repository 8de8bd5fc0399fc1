/*
 * Lays out the row of post-fight action buttons and turns their presses into notifications. The
 * refight button sits at a fixed offset, and each later button is placed to the right of the
 * previous one, so the build order sets the left-to-right order: refight, equipment, stats,
 * leaderboard. Refight and equipment change the app state through notifications dispatched from
 * this container. Stats and leaderboard ask MainScene for a web URL and dispatch a navigation
 * notification on the scene.
 */
using com.nordevo.fw.unity.collections.pools;
using com.nordevo.fw.unity.notif;
using com.nordevo.fw.unity.view.display;
using com.nordevo.fw.unity.utils;
using com.nordevo.project.phonefight.utils;
using com.nordevo.project.phonefight.model.gainandloss;
using com.nordevo.project.phonefight.model.user.dto;
using com.nordevo.project.phonefight.notif;
using com.nordevo.project.phonefight.view.ui;
using com.nordevo.project.phonefight.view.ui.fights;
using com.nordevo.project.phonefight.view.ui.popup;
using com.nordevo.project.phonefight.view.components;
using com.nordevo.project.phonefight.view.components.notifs;
using com.nordevo.project.phonefight.view.shared;

namespace com.nordevo.project.phonefight.view.ui.afterfight {
	public class GainContainer:Container {
		public ItemDisplayer				item;
		public TextField					rewardTxt;

		public AfterFightActionBt btStats;
		public AfterFightActionBt btRefight;
		public AfterFightActionBt btLeaderboard;
		public AfterFightActionBt btEquipment;


		public AfterFightUIParam uiParam;
		
		public GainContainer( AfterFightUIParam param):base(){
			uiParam = param;

			// Reads uiParam.Fight, so the parameter must have a fight, or a tournament with a next
			// fight. The caption reads refight after a win and revenge after a loss.
			btRefight = new AfterFightActionBt("afterfight_result_actions_refight_bt",uiParam.Fight.IsWon ? MobiString.GetString("txt_shared_wording", "AFTERFIGHT_REFIGHT_BT") : MobiString.GetString("txt_shared_wording", "AFTERFIGHT_REVENGE_BT"));
			AddChild(btRefight);
			btRefight.AddNotifListener(BtNotif.ACTIVATE, onRefightUp);
			btRefight.X = MobiDisplay.Get(12);
			btRefight.Y = MobiDisplay.Get(10);
			
			// Add Equipment button
			btEquipment = new AfterFightActionBt("afterfight_result_actions_equipment_bt",MobiString.GetString("txt_shared_wording", "AFTERFIGHT_EQUIPMENT_BT"));
			AddChild(btEquipment);
			btEquipment.AddNotifListener(BtNotif.ACTIVATE, onEquipmentUp);
			// juxt places the equipment button against the right side of refight, then 10 more
			// units are added as a gap; the next two buttons repeat this.
			UDisplay.juxt(btEquipment, btRefight, DisplayAlign.Right).X +=  MobiDisplay.Get(10);

			btStats = new AfterFightActionBt("afterfight_result_actions_stats_bt",MobiString.GetString("txt_shared_wording", "AFTERFIGHT_STATS_BT"));
			AddChild(btStats);
			btStats.AddNotifListener(BtNotif.ACTIVATE, onStatsUp);
			UDisplay.juxt(btStats, btEquipment, DisplayAlign.Right).X +=   MobiDisplay.Get(10);
			
			btLeaderboard = new AfterFightActionBt("afterfight_result_actions_leaderboard_bt",MobiString.GetString("txt_shared_wording", "AFTERFIGHT_LEADERBOARD_BT"));
			AddChild(btLeaderboard);
			btLeaderboard.AddNotifListener(BtNotif.ACTIVATE, onLeaderboardUp);
			UDisplay.juxt(btLeaderboard, btStats, DisplayAlign.Right).X += MobiDisplay.Get(10);

		}
		private void onRefightUp(Notif n){
			// A fresh FightUIParam targets the same opponent: a Facebook friend when the previous
			// fight was a Facebook fight, otherwise the opponent ID.
			FightUIParam p = new FightUIParam();
			if (uiParam.FightUIParam.isFacebookFight) {
				p.FacebookFriend = uiParam.FightUIParam.FacebookFriend; 
			} else {
				p.OpponentID = uiParam.FightUIParam.OpponentID;
			}
			p.IsLaunchedFromWebview = MainScene.Scene.FightsManager.LastFightWasLaunchedFromWebview;
			// The analytics notification is sent before the state change to "fight".
			DispatchNotif(new AnalyticsTryLaunchFightNotif("PostFight"));
			DispatchNotif(new SetStateNotif("NTF_CMD_SET_STATE", "fight", p ));
		}
		private void onStatsUp(Notif n) {
			string url = MainScene.Scene.DbManager.GetSmartURL("WebViewUrl_mobi");
			MainScene.Scene.DispatchNotif(new StringNotif("navToUrl", true, url));
		}
		private void onEquipmentUp(Notif n){
			DispatchNotif(new SetStateNotif("NTF_CMD_SET_STATE", "listobjects", null));
		}
		private void onLeaderboardUp(Notif n) {
			string url = MainScene.Scene.DbManager.GetSmartURL("WebViewUrl_leaderboard");
			MainScene.Scene.DispatchNotif(new StringNotif("navToUrl", true, url));
		}
	}
}
