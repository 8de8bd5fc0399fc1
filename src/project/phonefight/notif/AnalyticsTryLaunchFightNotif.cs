/*
 * Records which screen the player tried to start a fight from, dispatched as an
 * NTF_SEND_ANALYTICS_TRY_LAUNCH_FIGHT notice whose origin is one of the FROM_ constants.
 */
using com.nordevo.project.phonefight.model.care;
using com.nordevo.project.phonefight.model.purchase;
using com.nordevo.project.phonefight.model.skins;
using com.nordevo.project.phonefight.model.item.dto;
using com.nordevo.project.phonefight.model.shop;
using com.nordevo.project.phonefight.model.gainandloss;
using com.nordevo.project.phonefight.model.lottery.dto;
using com.nordevo.project.phonefight.model.fights.dto;
using com.nordevo.fw.unity.notif;

namespace com.nordevo.project.phonefight.notif {
	public class AnalyticsTryLaunchFightNotif : Notif {

		public const string FROM_POSTFIGHT = "PostFight";
		public const string FROM_SEARCHFIGHT_FRIENDS = "SearchfightFriends";
		public const string FROM_SEARCHFIGHT_GEOLOC = "SearchfightGeoloc";
		public const string FROM_LIST_FRIENDS = "ListFriends";
		public const string FROM_LIST_GEOLOC = "ListGeoloc";
		public const string FROM_SMARTFACE = "SmartFace";
		public const string FROM_WEBVIEW = "Webview";

		public string FromWhere;

		public AnalyticsTryLaunchFightNotif (string fromWhere) : base("NTF_SEND_ANALYTICS_TRY_LAUNCH_FIGHT", true) {
			FromWhere = fromWhere;
		}

		/*****************************************************
		 * Méthode utilisée lors du dispacth d'une notif. Ici,
		 * on cloone notre Notification personnalisée.
		 * 
		 */
		public override Notif Clone () {
			// FromWhere is this notice's only own data, so the clone is rebuilt from it alone.
			return new AnalyticsTryLaunchFightNotif (FromWhere);
		}

	}
}
