using System;
using System.Collections.Generic;					// to use Dictionary<>
using System.Collections;							// to use Hashtable
using System.Text;  								// to use StringBuilder

// -----------------------------------------------------------
namespace com.nordevo.project.phonefight.notif {


	/// ---------------------------------------------------
	/// class NtfList
	/// ---------------------------------------------------
	public class NtfList {

		/// Traitement d'une erreur serveur rencontrée mais non indispensable
		public const string NTF_CMD_PROCESS_ERROR = "NTF_CMD_PROCESS_ERROR";

		/// Traitement d'une erreur mais venant d'un script natif
		public const string NTF_CMD_PROCESS_ERROR_FROM_NATIVE = "NTF_CMD_PROCESS_ERROR_FROM_NATIVE";

		/// Appel d'une action a traiter
		public const string NTF_CMD_PROCESS_JSON_ACTION = "NTF_CMD_PROCESS_JSON_ACTION";

		/// Verifie si on a atteint le critere de validation du mobigoal ou du mobimission en cours
		public const string NTF_CMD_CHECK_MISSION_PROGRESS = "NTF_CMD_CHECK_MISSION_PROGRESS";

		/// Appelle une action serveur
		public const string NTF_CMD_CALL_REMOTE_ACTION = "NTF_CMD_CALL_REMOTE_ACTION";
		
			/// Change l'état du joueur sur l'état recuperé depuis le serveur
			public const string NTF_CMD_JSON_ACTION_SET_STATE = "jsonActionSetState";
			/// Traitement d'une action de type actionDistant
			public const string NTF_CMD_JSON_ACTION_MOBI_DISTANT = "jsonActionMobiDistant";
			/// Appelste le serveur ave une action generique
			public const string NTF_CMD_JSON_ACTION_GENERIC_SERVER_CALL = "jsonActionGenericServerCall";
			/// Envoi une action au serveur
			public const string NTF_CMD_JSON_ACTION_PROCESS_CARE_ACTION = "processCareAction";
			/// Achete un objet quelconque au serveur
			public const string NTF_CMD_JSON_ACTION_PURCHASE_SHOP_ITEM = "purchaseShopItem";
			/// Achete un helper
			public const string NTF_CMD_JSON_ACTION_PURCHASE_HELPER = "purchaseHelper";
			//Confirme la réception des récompenses
			public const string NTF_CMD_COLLECT_GAINS = "collectGains";
			/// Action pour lancer le "rate and wild review" 
			public const string NTF_CMD_JSON_ACTION_RATE_APP = "jsonActionRateApp";
			/// Lance un download depuis l'app store
			public const string NTF_CMD_JSON_ACTION_GO_TO_DOWNLOAD_FROM_APPSTORE = "jsonActionGoToDownloadFromAppStore";
			/// Like sur FB
			public const string NTF_CMD_JSON_ACTION_LIKE_ON_FACEBOOK = "jsonActionLikeOnFacebook";


		/// liste des notif pour la programmation des push notifications
		public const string NTF_CMD_SCHEDULE_PUSH_NOTIF_AWAKENING = "NTF_CMD_SCHEDULE_PUSH_NOTIF_AWAKENING";
		/// <summary>
		/// Each scheduling command here has a matching "ppn" processing command below; a new push
		/// type needs an entry in both lists.
		/// </summary>
		public const string NTF_CMD_SCHEDULE_PUSH_NOTIF_CARE_BONUS = "NTF_CMD_SCHEDULE_PUSH_NOTIF_CARE_BONUS";
		public const string NTF_CMD_SCHEDULE_PUSH_NOTIF_NRJ_RECOVERY = "NTF_CMD_SCHEDULE_PUSH_NOTIF_NRJ_RECOVERY";
		public const string NTF_CMD_SCHEDULE_PUSH_NOTIF_SKIN_LAB_EYE = "NTF_CMD_SCHEDULE_PUSH_NOTIF_SKIN_LAB_EYE";
		public const string NTF_CMD_SCHEDULE_PUSH_NOTIF_SKIN_LAB_MOUTH = "NTF_CMD_SCHEDULE_PUSH_NOTIF_SKIN_LAB_MOUTH";
		public const string NTF_CMD_SCHEDULE_PUSH_NOTIF_SKIN_LAB_NOSE = "NTF_CMD_SCHEDULE_PUSH_NOTIF_SKIN_LAB_NOSE";
		public const string NTF_CMD_SCHEDULE_PUSH_NOTIF_SKIN_LAB_HAIR = "NTF_CMD_SCHEDULE_PUSH_NOTIF_SKIN_LAB_HAIR";
		public const string NTF_CMD_SCHEDULE_PUSH_NOTIF_SKIN_LAB_BG = "NTF_CMD_SCHEDULE_PUSH_NOTIF_SKIN_LAB_BG";
		public const string NTF_CMD_SCHEDULE_PUSH_NOTIF_DAILY_REWARD = "NTF_CMD_SCHEDULE_PUSH_NOTIF_DAILY_REWARD";
		public const string NTF_CMD_SCHEDULE_PUSH_NOTIF_BACK_IN_GAME = "NTF_CMD_SCHEDULE_PUSH_NOTIF_BACK_IN_GAME";
		public const string NTF_CMD_SCHEDULE_PUSH_NOTIF_BACK_IN_GAME_TUTO = "NTF_CMD_SCHEDULE_PUSH_NOTIF_BACK_IN_GAME_TUTO";

		/// liste des notif pour le traitement des push notifications
		public const string NTF_CMD_PROCESS_PUSH_NOTIF_AWAKENING = "ppnAwakening";
		/// <summary>
		/// These short values come through the JSON action path, so they have to stay equal to the
		/// strings sent to the game and cannot be renamed freely.
		/// </summary>
		public const string NTF_CMD_PROCESS_PUSH_NOTIF_CARE_BONUS = "ppnCareBonus";
		public const string NTF_CMD_PROCESS_PUSH_NOTIF_NRJ_RECOVERY = "ppnNrjRecovery";
		public const string NTF_CMD_PROCESS_PUSH_NOTIF_SKIN_LAB_EYE = "ppnSkinLabEye";
		public const string NTF_CMD_PROCESS_PUSH_NOTIF_SKIN_LAB_MOUTH = "ppnSkinLabMouth";
		public const string NTF_CMD_PROCESS_PUSH_NOTIF_SKIN_LAB_NOSE = "ppnSkinLabNose";
		public const string NTF_CMD_PROCESS_PUSH_NOTIF_SKIN_LAB_HAIR = "ppnSkinLabHair";
		public const string NTF_CMD_PROCESS_PUSH_NOTIF_SKIN_LAB_BG = "ppnSkinLabBg";
		public const string NTF_CMD_PROCESS_PUSH_NOTIF_DAILY_REWARD = "ppnDailyReward";
		public const string NTF_CMD_PROCESS_PUSH_NOTIF_BACK_IN_GAME = "ppnBackInGame";
		public const string NTF_CMD_PROCESS_PUSH_NOTIF_BACK_IN_GAME_REWARD = "ppnBackInGameRwd";
		public const string NTF_CMD_PROCESS_PUSH_NOTIF_BACK_IN_GAME_TUTO = "ppnBackInGameTuto";


		/// Une purchase sur le marche a eu lieu
		public const string NTF_CMD_PURCHASE_SUCCESS = "NTF_CMD_PURCHASE_SUCCESS";

		/// Recois la description traduite d'un purchasable language + montant
		public const string NTF_CMD_GET_PURCHASABLE_WITH_STRING_DESC = "NTF_CMD_GET_PURCHASABLE_WITH_STRING_DESC";
		/// Recois la description traduite d'un purchasable contenant uniquement du SuperHeart
		public const string NTF_CMD_GET_PURCHASABLE_STRING_DESC = "NTF_CMD_GET_PURCHASABLE_STRING_DESC";

		/// Notif envoyé lors de l'achat d'un ShopItem
		public const string NTF_CMD_ON_INAPP_PURCHASED = "NTF_CMD_ON_INAPP_PURCHASED";
		
		
		/// Commande pour partager un combat sur Facebook
		public const string NTF_CMD_FB_SHARE_FIGHT = "NTF_CMD_FB_SHARE_FIGHT";
		/// Réponse du native sur la disponibilité de la connection
		public const string NTF_CMD_FB_SHARE_STATUS = "NTF_CMD_FB_SHARE_STATUS";
		/// <summary>
		/// Login requests and login refusals go through their own commands, apart from the share
		/// status reply.
		/// </summary>
		public const string NTF_CMD_FB_TRY_LOGIN = "NTF_CMD_FB_TRY_LOGIN";
		public const string NTF_CMD_FB_ON_USER_DENY_LOGIN = "NTF_CMD_FB_ON_USER_DENY_LOGIN";


		/// Notification pour ouvrir les LeaderBoards sur Google Play
		public const string NTF_CMD_GOOGLE_OPEN_LEADERBOARD = "NTF_CMD_GOOGLE_OPEN_LEADERBOARD";
		/// Notification pour ouvrir les Achievements de Google Play
		public const string NTF_CMD_GOOGLE_OPEN_ACHIEVEMENTS = "NTF_CMD_GOOGLE_OPEN_ACHIEVEMENTS";
		/// Notification pour se connecter ou se deconnecter de Google Play
		public const string NTF_CMD_GOOGLE_LOGIN_LOGOUT = "NTF_CMD_GOOGLE_LOGIN_LOGOUT";
		/// Notification pour demander au mobi de rapporter un achievement de level up
		public const string NTF_CMD_GOOGLE_ON_END_LEVEL_UP = "NTF_CMD_GOOGLE_ON_END_LEVEL_UP";
		/// Notification pour demander de mettre le score dans un leader board
		public const string NTF_CMD_GOOGLE_SET_LEADERBOARD_SCORE = "NTF_CMD_GOOGLE_SET_LEADERBOARD_SCORE";
		
		
		/// Notification pour remplir les informations de l'etat
		public const string NTF_CMD_FILL_INPUT_MOBI_STATUS = "NTF_CMD_FILL_INPUT_MOBI_STATUS";
		/// Notification pour remplir les informations du nom
		public const string NTF_CMD_FILL_INPUT_MOBI_NAME = "NTF_CMD_FILL_INPUT_MOBI_NAME";

		/// Notification de changement d'etat
		public const string NTF_CMD_CHANGE_MOBI_STATUS = "NTF_CMD_CHANGE_MOBI_STATUS";
		/// Notif pour changer le nom du mobi
		public const string NTF_CMD_CHANGE_MOBI_NAME = "NTF_CMD_CHANGE_MOBI_NAME";

		/// Pour lancer la saisie du nom du mobi
		public const string NTF_CMD_START_INPUT_MOBI_NAME = "NTF_CMD_START_INPUT_MOBI_NAME";
		
		/// Notification pour remplir les informations du mil msg
		public const string NTF_CMD_FILL_INPUT_MIL_CMD = "NTF_CMD_FILL_INPUT_MIL_CMD";
		/// Execution d'un message mil
		public const string NTF_CMD_EXECUTE_MIL_CMD = "NTF_CMD_EXECUTE_MIL_CMD";


		//Envoie de la réponse de l'utilisateur sur l'utilisation des PushNotif
		public const string NTF_CMD_SET_APNS_USER_INGAME_ANSWER = "setApnsUserInGameAnswer";

		//Demamde de géolocalisation de l'utilisateur
		public const string NTF_CMD_START_GEOLOC = "startGeoloc";

		//Envoi au serveur de la décision de l'utilisateur au sujet de la mise à jour
		public const string NTF_CMD_SET_DOWNLOAD_NEWAPP_USER_INGAME_ANSWER = "setDownloadNewAppUserInGameAnswer";

		/// Pour demander la creation d'une liste de smartface
		public const string NTF_CMD_COMPLETE_SMARTFACE_LIST = "NTF_CMD_COMPLETE_SMARTFACE_LIST";


		/// Lancement d'un switch setting
		public const string NTF_CMD_TRY_SWITCH_SETTING = "NTF_CMD_TRY_SWITCH_SETTING";

		/// Pour vérouiller ou dévérouiller les uis qui sont lockables
		public const string NTF_CMD_LOCK_LOCKABLE_UIS = "NTF_CMD_LOCK_LOCKABLE_UIS";


		/// Commande pour ouvrir une webview sur une url donnée
		public const string NTF_CMD_NAVIGATE_TO_URL = "navToUrl";
		/// Commande pour lancer un mailto
		public const string NTF_CMD_MAILTO = "NTF_CMD_MAILTO";
		/// Commande pour lancer un mailto accompagné du mil format pour constructeur de mil
		public const string NTF_CMD_MAILTO_MIL = "NTF_CMD_MAILTO_MIL";
		/// Commande pour fermer la webview
		public const string NTF_CMD_CLOSE_WEBVIEW = "NTF_CMD_CLOSE_WEBVIEW";
		//Commande pour recharger l'url de la fenetre precedente
		public const string NTF_CMD_RELOAD_WEBVIEW_HISTORY = "reloadWebviewHistory";

		//Pour fermer les leaderboards
		public const string NTF_CMD_CLOSE_LEADERBOARD = "closeLeaderBoard";

		//Pour fermer la FAQ
		public const string NTF_CMD_CLOSE_FAQ = "closeFaq";

		//Pour fermer les statistiques du mobi
		public const string NTF_CMD_CLOSE_MOBI_STATS = "closeStatistiqueMobi";


		/// Pour contre attaquer
		public const string NTF_CMD_PLAY_WITH_FRIENDS = "NTF_CMD_PLAY_WITH_FRIENDS";


		/// Demande de quit de l'application (en fait appresetAllAndQuit)
		public const string NTF_APP_QUIT = "mobimasterQuit";

		/// Demande de quit de l'application
		public const string NTF_APP_RESET_ALL_AND_QUIT = "appResetAllAndQuit";


		/// <summary>
		/// Unlike most names in this class, this value does not follow the constant name, so a
		/// search for the name will not find the string.
		/// </summary>
		public const string NTF_CYMEVO_COMPLETE_COLLECTION = "cymeVoCompleteCollec";


		/// Lancer un mobimission
		public const String NTF_CMD_START_MISSION = "NTF_CMD_START_MISSION";



		/// Envoyer a flurry le details de l'achat d'un item
		public const string NTF_SEND_ANALYTICS_ITEM_DETAILS = "NTF_SEND_ANALYTICS_ITEM_DETAILS";

		/// Envoyer a flurry le prix d'achat ou de vente d'un item 
		public const string NTF_SEND_ANALYTICS_USE_CURRENCIES = "NTF_SEND_ANALYTICS_USE_CURRENCIES";

		/// Envoyer a flurry les infos sur le combat dans la playarea
		public const string NTF_SEND_ANALYTICS_TRY_LAUNCH_FIGHT = "NTF_SEND_ANALYTICS_TRY_LAUNCH_FIGHT";

		/// Envoyer a flurry les infos sur les users qui on fait une mise à jour
		public const string NTF_SEND_ANALYTICS_INIT_PREV_VERSIONS_USERS = "NTF_SEND_ANALYTICS_INIT_PREV_VERSIONS_USERS";

		/// Envoyer les classes de texte pour les descriptions des stats et du lvl pour le popup
		public const string NTF_CMD_LEVEL_UP_FILL_DATA = "NTF_CMD_LEVEL_UP_FILL_DATA";

		/// <summary>
		/// The value is the constant name itself, so listeners that compare against the literal
		/// string still match after code moves.
		/// </summary>
		public const string NTF_CMD_FIGHT_FILL_PUSHED_ITEMS = "NTF_CMD_FIGHT_FILL_PUSHED_ITEMS";

		public const string NTF_CMD_FOOTER_SELECT_ITEM = "NTF_CMD_FOOTER_SELECT_ITEM";

		public const String NTF_CMD_COPY_BG_SOUNDS_FILES = "NTF_CMD_COPY_BG_SOUNDS_FILES";

		/// <summary>
		/// A short value like the other strings exchanged with native or server code; keep it
		/// unchanged.
		/// </summary>
		public const string NTF_CMD_SET_GPL_RESULT = "ocgpl";

	} // End of class NtfList
	
} // End of namespace com.nordevo.project.phonefight.notif
