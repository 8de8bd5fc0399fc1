/*
 * Defines a fixed set of settings kinds as an enum-like class: each kind is a static instance made
 * through a private constructor, so callers can compare kinds by reference. A kind created with a
 * server key is flagged to inform the server, and the others stay local. GetSettingsType maps a
 * string id back to its instance, and ALL lists every kind for iteration.
 */
using System.Collections.Generic;

namespace com.nordevo.project.phonefight.model.settings
{
	public class SettingsType
	{
		private string id;
		private bool informServer;
		private string serverId;

		public static readonly SettingsType SOUND_BG = new SettingsType("SOUND_BG");
		public static readonly SettingsType SOUND_FX = new SettingsType("SOUND_FX");

		public static readonly SettingsType OPENGRAPH_ITEM = new SettingsType("OPENGRAPH_ITEM");
		public static readonly SettingsType OPENGRAPH_FIGHT = new SettingsType("OPENGRAPH_FIGHT");

		public static readonly SettingsType NOTIF_LOC_CARE_BONUS = new SettingsType("NOTIF_LOC_CARE_BONUS");
		public static readonly SettingsType NOTIF_LOC_NRJ_RECOVERY = new SettingsType("NOTIF_LOC_NRJ_RECOVERY");
		public static readonly SettingsType NOTIF_LOC_SKIN_READY = new SettingsType("NOTIF_LOC_SKIN_READY");
		public static readonly SettingsType NOTIF_LOC_DAILY_REWARD = new SettingsType("NOTIF_LOC_DAILY_REWARD");

		public static readonly SettingsType NOTIF_SRV_TOURNAMENT_START = new SettingsType("NOTIF_SRV_TOURNAMENT_START", "apnsTournament");
		public static readonly SettingsType NOTIF_SRV_FRIEND_CONNECTED = new SettingsType("NOTIF_SRV_FRIEND_CONNECTED", "apnsFriendConnect");
		public static readonly SettingsType NOTIF_SRV_FRIEND_GIFT = new SettingsType("NOTIF_SRV_FRIEND_GIFT", "apnsFriendGift");
		public static readonly SettingsType NOTIF_SRV_PROMO_NEW_EVENT = new SettingsType("NOTIF_SRV_PROMO_NEW_EVENT", "apnsEvent");

		/// <summary>
		/// ALL must stay below the fields it lists, because static initializers run in text order,
		/// and placed above them it would hold nulls.
		/// </summary>
		public static readonly List<SettingsType> ALL = new List<SettingsType>{
			SOUND_BG, SOUND_FX,
			OPENGRAPH_ITEM, OPENGRAPH_FIGHT,
			NOTIF_LOC_CARE_BONUS, NOTIF_LOC_NRJ_RECOVERY, NOTIF_LOC_SKIN_READY, NOTIF_LOC_DAILY_REWARD,
			NOTIF_SRV_TOURNAMENT_START, NOTIF_SRV_FRIEND_CONNECTED, NOTIF_SRV_FRIEND_GIFT, NOTIF_SRV_PROMO_NEW_EVENT
		};

		/// <summary>
		/// Local-only kinds pass a null server key, which leaves InformServer false.
		/// </summary>
		private SettingsType(string typeId) : this(typeId, null)
		{
		}

		private SettingsType(string typeId, string serverId)
		{
			this.id = typeId;
			// The flag is derived from the key, so the two can't disagree: "apnsTournament" gives
			// true, and null gives false.
			this.informServer = (serverId != null);
			this.serverId = serverId;
		}

		/// <summary>
		/// Matching is exact and case-sensitive, and an unknown or null id falls through to return
		/// null, which callers must handle.
		/// </summary>
		public static SettingsType GetSettingsType(string typeId)
		{
			switch (typeId)
			{
				// These strings repeat the constructor ids, so a new kind needs a case here as
				// well as an entry in ALL.
				case "SOUND_BG": return SOUND_BG;
				case "SOUND_FX": return SOUND_FX;

				case "OPENGRAPH_ITEM": return OPENGRAPH_ITEM;
				case "OPENGRAPH_FIGHT": return OPENGRAPH_FIGHT;

				case "NOTIF_LOC_CARE_BONUS": return NOTIF_LOC_CARE_BONUS;
				case "NOTIF_LOC_NRJ_RECOVERY": return NOTIF_LOC_NRJ_RECOVERY;
				case "NOTIF_LOC_SKIN_READY": return NOTIF_LOC_SKIN_READY;
				case "NOTIF_LOC_DAILY_REWARD": return NOTIF_LOC_DAILY_REWARD;

				case "NOTIF_SRV_TOURNAMENT_START": return NOTIF_SRV_TOURNAMENT_START;
				case "NOTIF_SRV_FRIEND_CONNECTED": return NOTIF_SRV_FRIEND_CONNECTED;
				case "NOTIF_SRV_FRIEND_GIFT": return NOTIF_SRV_FRIEND_GIFT;
				case "NOTIF_SRV_PROMO_NEW_EVENT": return NOTIF_SRV_PROMO_NEW_EVENT;
			}

			return null;
		}

		public override string ToString()
		{
			// base.ToString gives the full type name, so SOUND_FX prints as
			// "com.nordevo.project.phonefight.model.settings.SettingsType (SOUND_FX)".
			return base.ToString() + " (" + this.id + ")";
		}


		/*
		 * Properties
		 */
		public string ID { get { return this.id; } }

		/// <summary>
		/// Null for every kind whose InformServer is false.
		/// </summary>
		public string ServerID { get { return this.serverId; } }
		public bool InformServer { get { return this.informServer; } }
	}
}
