/*
 * Builds and holds the data behind one footer banner: a footer type plus an optional "param" table
 * that comes from JSON. The static GetFooterData overloads decode the JSON, read "type" and choose
 * a subclass for each known FooterType. A table whose param carries a "shop" table falls back to a
 * shop footer, and anything else becomes a plain FooterData. Each instance value follows one
 * pattern: a protected "defined" getter reads it from the param table, and the public getter
 * returns that value. Background sprite and text instead fall back to a random pick from XML asset
 * lists keyed by the type's ID.
 */
using System.Collections;
using System.Collections.Generic;
using com.nordevo.fw.unity.file;
using com.nordevo.fw.unity.model;
using com.nordevo.fw.unity.utils;
using com.nordevo.fw.unity.utils.parsing;
using com.nordevo.project.phonefight.model.footer.impl;
using com.nordevo.project.phonefight.model.gainandloss;

namespace com.nordevo.project.phonefight.model.footer
{
	public class FooterData : IJsonable
	{
		#region Static
		/// <summary>
		/// Decodes the string with the scene's JSON parser and hands the resulting table to the
		/// table overload.
		/// </summary>
		public static FooterData GetFooterData(string sJson) {
			return GetFooterData(MainScene.Scene.JsonParser.DecodeToHashtable(sJson));
		}
		/// <summary>
		/// Returns null when the table has no "type" key, so callers must check for null; otherwise
		/// it resolves the type from its string ID and dispatches.
		/// </summary>
		public static FooterData GetFooterData(Hashtable htJson) {
			if (htJson["type"] == null) {
				return null;
			}
			FooterType oType = FooterType.GetFooterType((string) htJson["type"]);
			return GetFooterData(oType, htJson);
		}
		public static FooterData GetFooterData(FooterType footerType, Hashtable htJson) {
			FooterData oFooterData = null;
			// With no table, a minimal one holding only the type ID is built, e.g. {"type":"x"}
			// for ID "x", so every constructor below receives a "type" and no param.
			if (htJson == null) {
				htJson = MainScene.Scene.JsonParser.DecodeToHashtable("{\"type\":\"" + footerType.ID + "\"}");
			}
			if (footerType == FooterType.DOWNLOAD_APP_WIN_SIMS) {
				oFooterData = new FooterDataDlAppWinSims(htJson);
			}
			else if (footerType == FooterType.DOWNLOAD_APP_WIN_COINS) {
				oFooterData = new FooterDataDlAppWinCoins(htJson);
			}
			else if (footerType == FooterType.WATCH_VIDEO_WIN_SIMS) {
				oFooterData = new FooterDataWatchVideoWinSims(htJson);
			}
			else if (footerType == FooterType.WATCH_VIDEO_WIN_COINS) {
				oFooterData = new FooterDataWatchVideoWinCoins(htJson);
			}
			else if (footerType == FooterType.SHOP_CATEG_WEAPON) {
				oFooterData = new FooterDataCategWeapon(htJson);
			}
			else if (footerType == FooterType.SHOP_CATEG_DEFENSE) {
				oFooterData = new FooterDataCategDefense(htJson);
			}
			else if (footerType == FooterType.SHOP_CATEG_CHIPSET) {
				oFooterData = new FooterDataCategChipset(htJson);
			}
			else if (footerType == FooterType.SHOP_CATEG_ANIMAL) {
				oFooterData = new FooterDataCategAnimal(htJson);
			}
			else if (footerType == FooterType.SHOP_CATEG_PACK) {
				oFooterData = new FooterDataCategPack(htJson);
			}
			else if (footerType == FooterType.LUCKY_BUBBLE_GENERAL) {
				oFooterData = new FooterDataLuckyBubbleGeneral(htJson);
			}
			else if (footerType == FooterType.LUCKY_BUBBLE_ITEM) {
				oFooterData = new FooterDataLuckyBubbleItem(htJson);
			}
			else if (footerType == FooterType.LEADER_BOARD) {
				oFooterData = new FooterDataLeaderBoard(htJson);
			}
			else if (footerType == FooterType.PLAY_FRIENDS) {
				oFooterData = new FooterDataPlayFriends(htJson);
			}
			else if (footerType == FooterType.FEEDBACK) {
				oFooterData = new FooterDataFeedback(htJson);
			}
			else if (footerType == FooterType.CYMEVO) {
				oFooterData = new FooterDataCymeVo(htJson);
			}
			else if (footerType == FooterType.DISCOUNT_PACK_BOOSTER) {
				oFooterData = new FooterDataDiscountPackBooster(htJson);
			}
			else if (footerType == FooterType.DISCOUNT_PACK_VIP) {
				oFooterData = new FooterDataDiscountPackVip(htJson);
			}
			else if (footerType == FooterType.DISCOUNT_PACK_MOBI) {
				oFooterData = new FooterDataDiscountPackMobi(htJson);
			}
			else if (footerType == FooterType.DISCOUNT_SIM_CHEST) {
				oFooterData = new FooterDataDiscountSimChest(htJson);
			}
			else if (footerType == FooterType.DISCOUNT_SIM_RAIN) {
				oFooterData = new FooterDataDiscountSimRain(htJson);
			}
			else if (footerType == FooterType.DISCOUNT_COIN_CHEST) {
				oFooterData = new FooterDataDiscountCoinChest(htJson);
			}
			else if (footerType == FooterType.DISCOUNT_COIN_RAIN) {
				oFooterData = new FooterDataDiscountCoinRain(htJson);
			}
			else if (footerType == FooterType.DISCOUNT_SIM_PILE) {
				oFooterData = new FooterDataDiscountSimPile(htJson);
			}
			else if (footerType == FooterType.DISCOUNT_COIN_PILE) {
				oFooterData = new FooterDataDiscountCoinPile(htJson);
			}
			else if (
				footerType == FooterType.SHOP_ABSTRACT ||
				(htJson["param"] != null && ((Hashtable) htJson["param"])["shop"] is Hashtable)
			) {
				// Reached for SHOP_ABSTRACT, or for any type not matched above whose param holds a
				// "shop" table.
				oFooterData = new AbstractFooterShop(htJson);
			}
			else if (
				footerType == FooterType.ITEM_BEST ||
				footerType == FooterType.ITEM_PROMO ||
				footerType == FooterType.IAP_PROMO ||
				footerType == FooterType.SHOP_PROMO
			) {
				// These four types are built from the type alone, so any param in htJson is not
				// passed on.
				oFooterData = new AbstractFooterShop(footerType);
			}
			else {
				// Types not matched above get the base class, which reads type and param straight
				// from the table.
				oFooterData = new FooterData(htJson);
			}
			return oFooterData;
		}
		#endregion
		
		#region Init
		/// <summary>
		/// Leaves both param fields null, so every defined getter yields null or false and values
		/// come only from the XML lists.
		/// </summary>
		public FooterData(FooterType footerType) {
			this.footerType = footerType;
		}
		/// <summary>
		/// Takes type and param from the table through FromHashtable; a null table leaves
		/// footerType null.
		/// </summary>
		public FooterData(Hashtable htJson) {
			FromHashtable(htJson);
		}
		#endregion
		
		#region Variables
		protected FooterType footerType;
		public FooterType FooterType {
			get {
				return footerType;
			}
		}
		
		protected string param;
		protected Hashtable paramHashtable;
		/// <summary>
		/// Encodes the table to JSON on first read and caches the string; returns null when neither
		/// form is set.
		/// </summary>
		public string Param {
			get {
				if (param == null && paramHashtable != null) {
					param = jsonParser.EncodeHashtable(paramHashtable);
				}
				return param;
			}
		}
		/// <summary>
		/// Decodes the cached string on demand; in this class only FromHashtable assigns
		/// paramHashtable, so it is normally already set.
		/// </summary>
		public Hashtable ParamHashtable {
			get {
				if (paramHashtable == null && param != null) {
					paramHashtable = jsonParser.DecodeToHashtable(param);
				}
				return paramHashtable;
			}
		}
		
		/// <summary>
		/// Cache for the parsed bubble gain, built on the first read of definedBubbleGainLoss.
		/// </summary>
		protected GainLoss _definedBubbleGainLoss;
		
		/// <summary>
		/// said caches the sprite ID parsed from param.bg.said; the two lists are filled once from
		/// XML; calcLocalBgSAID holds the random background pick until it is reset.
		/// </summary>
		protected SpriteAssetID said;
		protected List<SpriteAssetID> enabledLocalSpriteAssetsIds;
		protected SpriteAssetID calcLocalBgSAID;
		protected List<string> enabledTexts;
		#endregion
		
		#region IJsonable
		protected IStringToObject jsonParser {
			get {
				return MainScene.Scene.JsonParser;
			}
		}
		public string ToJson() {
			return jsonParser.EncodeHashtable(ToHashtable());
		}
		public bool FromJson(string json) {
			return FromHashtable(jsonParser.DecodeToHashtable(json));
		}
		/// <summary>
		/// Always writes "type"; "param" is added only when a table is available, read through
		/// ParamHashtable so a string-only param is decoded first.
		/// </summary>
		public Hashtable ToHashtable() {
			Hashtable ht = new Hashtable();
			ht.Add("type", footerType.ID);
			if (ParamHashtable != null) {
				ht.Add("param", ParamHashtable);
			}
			return ht;
		}
		/// <summary>
		/// Returns false and changes nothing on null; otherwise it overwrites the type and, only
		/// when present, the param, so an existing param is kept when the new table lacks one.
		/// </summary>
		public bool FromHashtable(Hashtable ht) {
			if (ht == null) {
				return false;
			}
			footerType = FooterType.GetFooterType((string) ht["type"]);
			if (ht["param"] != null) {
				paramHashtable = (Hashtable) ht["param"];
			}
			return true;
		}
		#endregion
		
		#region DistantBg
		/// <summary>
		/// True only when param.bg.distant is set; the value is cast to bool, so it must be a JSON
		/// boolean.
		/// </summary>
		protected virtual bool definedIsDistantBgImg {
			get {
				if (ParamHashtable != null && ParamHashtable["bg"] != null) {
					Hashtable htBg = (Hashtable) ParamHashtable["bg"];
					if (htBg["distant"] != null) {
						return (bool) htBg["distant"];
					}
				}
				return false;
			}
		}
		public virtual bool IsDistantBgImg {
			get {
				return definedIsDistantBgImg;
			}
		}
		
		/// <summary>
		/// Gives bg.url only when the distant flag is true: {"bg":{"distant":true,"url":"u"}}
		/// yields "u", while {"bg":{"url":"u"}} yields null.
		/// </summary>
		protected virtual string definedDistantBgImdUrl {
			get {
				if (!definedIsDistantBgImg) {
					return null;
				}
				Hashtable htBg = (Hashtable) ParamHashtable["bg"];
				return (string) htBg["url"];
			}
		}
		public virtual string DistantBgImdUrl {
			get {
				return definedDistantBgImdUrl;
			}
		}
		#endregion
		
		#region LocalBg
		/// <summary>
		/// A distant URL takes precedence and suppresses any local sprite; otherwise bg.said is
		/// parsed once and cached in said.
		/// </summary>
		protected virtual SpriteAssetID definedLocalBgSAID {
			get {
				if (definedDistantBgImdUrl != null) {
					return null;
				}
				if (said == null) {
					if (ParamHashtable == null || ParamHashtable["bg"] == null) {
						return null;
					}
					Hashtable htBg = (Hashtable) ParamHashtable["bg"];
					if (htBg["said"] == null) {
						return null;
					}
					said = new SpriteAssetID((Hashtable) htBg["said"]);
				}
				return said;
			}
		}
		/// <summary>
		/// Clears the random background pick so that the next LocalBgSAID read draws again;
		/// FooterManager calls this each time it switches banners.
		/// </summary>
		public virtual void __________resetCalcLocalBgSAID() {
			calcLocalBgSAID = null;
		}
		/// <summary>
		/// Resolution order is: explicit sprite, then distant URL (returns null so the URL is used
		/// instead), then the cached pick, then a fresh random pick from the XML list, which is
		/// cached until reset. With 3 listed items, Next(3) picks index 0, 1 or 2.
		/// </summary>
		public virtual SpriteAssetID LocalBgSAID {
			get {
				if (definedLocalBgSAID != null) {
					return definedLocalBgSAID;
				}
				if (definedDistantBgImdUrl != null) {
					return null;
				}
				if (calcLocalBgSAID != null) {
					return calcLocalBgSAID;
				}
				fillEnabledLocalSAID();
				if (enabledLocalSpriteAssetsIds.Count < 1) {
					return null;
				}
				System.Random rand = new System.Random();
				int index = rand.Next(enabledLocalSpriteAssetsIds.Count);
				calcLocalBgSAID = enabledLocalSpriteAssetsIds[index];
				return calcLocalBgSAID;
			}
		}
		
		protected virtual void fillEnabledLocalSAID() {
			fillEnabledLocalSAID(footerType.ID);
		}
		/// <summary>
		/// Fills the list on the first call only; later calls reuse it even if they pass a
		/// different xmlId. Each /footer/{xmlId}/item node in the "DataFooter" asset holds JSON for
		/// one SpriteAssetID.
		/// </summary>
		protected virtual void fillEnabledLocalSAID(string xmlId) {
			if (enabledLocalSpriteAssetsIds == null) {
				enabledLocalSpriteAssetsIds = new List<SpriteAssetID>();
				System.Xml.XmlNode node = mAssets.GetXml("DataFooter");
				System.Xml.XmlNodeList list = node.SelectNodes("/footer/" + xmlId + "/item");
				foreach (System.Xml.XmlNode item in list) {
					enabledLocalSpriteAssetsIds.Add(new SpriteAssetID(jsonParser.DecodeToHashtable(item.InnerText)));
				}
			}
		}
		#endregion
		
		#region Text
		protected virtual string definedText {
			get {
				if (ParamHashtable == null || ParamHashtable["text"] == null) {
					return null;
				}
				return (string) ParamHashtable["text"];
			}
		}
		/// <summary>
		/// Unlike LocalBgSAID, the random pick is not cached, so each read can return a different
		/// text from the list.
		/// </summary>
		public virtual string Text {
			get {
				if (definedText != null) {
					return definedText;
				}
				fillEnabledTexts();
				if (enabledTexts.Count < 1) {
					return null;
				}
				System.Random rand = new System.Random();
				int index = rand.Next(enabledTexts.Count);
				return enabledTexts[index];
			}
		}
		
		protected virtual void fillEnabledTexts() {
			fillEnabledTexts(footerType.ID);
		}
		/// <summary>
		/// Same load-once rule as the sprite list, reading /footer/{xmlId}/item nodes from the
		/// "txt_footer" asset as plain strings.
		/// </summary>
		protected virtual void fillEnabledTexts(string xmlId) {
			if (enabledTexts == null) {
				enabledTexts = new List<string>();
				System.Xml.XmlNode node = mAssets.GetXml("txt_footer");
				System.Xml.XmlNodeList list = node.SelectNodes("/footer/" + xmlId + "/item");
				foreach (System.Xml.XmlNode item in list) {
					enabledTexts.Add(item.InnerText);
				}
			}
		}
		/// <summary>
		/// Looks up /footer/wording/{wording_id} in "txt_footer" and returns null when that node is
		/// absent.
		/// </summary>
		protected string getWording(string wording_id) {
			System.Xml.XmlNode node = mAssets.GetXml("txt_footer").SelectSingleNode("/footer/wording/" + wording_id);
			if (node != null) {
				return node.InnerText;
			}
			return null;
		}
		#endregion
		
		#region Action
		/// <summary>
		/// Wraps the param.action string in a JsonNotif for the JSON-action command; a new notif is
		/// built on every read.
		/// </summary>
		protected virtual com.nordevo.fw.unity.notif.Notif definedActionNotif {
			get {
				if (ParamHashtable == null || ParamHashtable["action"] == null) {
					return null;
				}
				return new com.nordevo.fw.unity.notif.JsonNotif(
					"NTF_CMD_PROCESS_JSON_ACTION",
					true,
					(string) ParamHashtable["action"]
				);
			}
		}
		public virtual com.nordevo.fw.unity.notif.Notif ActionNotif {
			get {
				return definedActionNotif;
			}
		}
		#endregion
		
		#region Gain/Loss
		/// <summary>
		/// Requires param.bubbleGain to be a table containing a "t" key.
		/// </summary>
		protected virtual bool isBubbleGainLossDefined {
			get {
				return
					ParamHashtable != null &&
					ParamHashtable["bubbleGain"] != null &&
					((Hashtable) ParamHashtable["bubbleGain"])["t"] != null
				;
			}
		}
		/// <summary>
		/// The defined check runs on every read, so a cached GainLoss is returned only while param
		/// still defines bubbleGain.
		/// </summary>
		protected virtual GainLoss definedBubbleGainLoss {
			get {
				if (!isBubbleGainLossDefined) {
					return null;
				}
				if (_definedBubbleGainLoss == null) {
					_definedBubbleGainLoss = new GainLoss(
						(Hashtable) ParamHashtable["bubbleGain"]
					);
				}
				return _definedBubbleGainLoss;
			}
		}
		public virtual GainLoss BubbleGain {
			get {
				return definedBubbleGainLoss;
			}
		}
		#endregion
		
		#region Misc
		protected void debug(string m) {
			DebugUtils.Channel("sam").Log("FooterData : " + m);
		}
		protected AssetsManager mAssets {
			get {
				return MainScene.Scene.AssetsManager;
			}
		}
		#endregion
	}
}
