/*
 * Prices an in-app product, keyed by a store product id and an optional name. Every To/From
 * Hashtable and JSON variant routes through the server Hashtable pair. On Android, Execute builds
 * a signed, Base64-encoded purchase payload and numbers it with a persisted counter. It records
 * the number and payload in persisted lists, then hands off to the base Execute. Elsewhere, or
 * when any input is missing, it goes straight to the base.
 */
using System;
using System.Collections;
using System.Text;
using com.nordevo.fw.unity.model;
using Object = UnityEngine.Object;
using com.nordevo.project.phonefight.model.user;
using com.nordevo.project.phonefight.model.user.dto;
using com.nordevo.fw.unity.utils;
using com.nordevo.fw.unity.utils.parsing;
using com.nordevo.fw.unity.@file;
using com.nordevo.fw.unity.notif;


namespace com.nordevo.project.phonefight.model.purchase
{
	public class InAppPurchasePrice : RevenueTypePrice
	{
		private string name;

		public InAppPurchasePrice (Hashtable ht) : base("BuyInAppPurchaseProduct") {
			
			// info must exist before FromHashtable, which adds productId to it.
			this.info = new Hashtable();
			this.FromHashtable(ht);
		}

		public InAppPurchasePrice (string iTunesProductId) : base("BuyInAppPurchaseProduct") {

			this.info = new Hashtable();
			info.Add("productId", iTunesProductId);

			this.name = "TEST";
		}

		public override bool ShouldBeOnTime() {
			return true;
		}

		private string language {
			get {
				return MainScene.Scene.Config.Language;
			}
		}

		public override bool Execute(Notif n) {
			if (!MainScene.Scene.Config.EnvIsAndroid) {
				return base.Execute(n);
			}

			MobiManager mobiManager = MainScene.Scene.MobiManager;
			if (mobiManager == null) {
				return base.Execute(n);
			}

			MobiDto mobiDto = mobiManager.Dto;
			if (mobiDto == null) {
				return base.Execute(n);
			}

			if (info["productId"] == null) {
				return base.Execute(n);
			}

			// The stored token is the signing key; without it no payload is built.
			string serverSecret = MainScene.Scene.DbManager.GameSettings.GetString("token");
			if (serverSecret == null) {
				return base.Execute(n);
			}

			PPHelper pph = MainScene.Scene.PPHelper;

			string sku = (string) info["productId"];
			// Gives 18 digits: date and time to the second, then four fraction-of-second digits.
			string possibleDuplicatePurchaseStamp = DateTime.Now.ToString("yyyyMMddHHmmssffff");
			string mobiId = mobiDto.MobiIdOrDefaultIfNull;
			// The counter defaults to 0, so the first payload gets purchInd 1. Each call writes
			// back the next number.
			int pplIndCount = pph.GetIntSafe("MIL_MM_IAP_INDCOUNT", 6, 0);
			pplIndCount++;
			pph.SetIntSafe("MIL_MM_IAP_INDCOUNT", pplIndCount, 6);
			string str = "{"
				+ "\"sku\":\"" + sku.ToLower() + "\","
				+ "\"stamp\":\"" + possibleDuplicatePurchaseStamp + "\","
				+ "\"mid\":\"" + mobiId + "\","
				+ "\"purchInd\":" + pplIndCount + ""
				+ "}";
			// The signature is computed over str, which is embedded unchanged as data, so editing
			// str afterwards would break the match with sign.
			string sign = MainScene.Scene.Enc.GetSign(str, serverSecret);
			string ppl = "{\"data\":" + str + ",\"sign\":\"" + sign + "\"}";

			ppl = StringUtils.ToBase64(ppl);

			fillInfoWithObject("purchInd", pplIndCount);
			fillInfoWithObject("pl", ppl);

			// Both lists default to an empty JSON array and grow by one element per call. Save
			// then persists them together with the counter.
			string curIndStr = pph.GetStringSafe("MIL_MM_IAP_CURINDS", 6, "[]");
			ArrayList curIndList = jsonParser.DecodeToArrayList(curIndStr);
			curIndList.Add(pplIndCount);
			pph.SetStringSafe("MIL_MM_IAP_CURINDS", jsonParser.EncodeArrayList(curIndList), 6);

			string curPplStr = pph.GetStringSafe("MIL_MM_IAP_CURPLS", 6, "[]");
			ArrayList curPplList = jsonParser.DecodeToArrayList(curPplStr);
			curPplList.Add(ppl);
			pph.SetStringSafe("MIL_MM_IAP_CURPLS", jsonParser.EncodeArrayList(curPplList), 6);

			pph.Save();

			return base.Execute(n);
		}

		private IStringToObject jsonParser {
			get {
				return MainScene.Scene.JsonParser;
			}
		}

		public Hashtable ToServerHashtable() {
			Hashtable ht = new Hashtable();
			if (info["productId"] != null) {
				ht.Add("iTunesProductId", (string) info["productId"]);
			}
			if (name != null) {
				ht.Add("name", name);
			}

			return ht;
		}

		public bool FromServerHashtable(Hashtable ht) {

			if (ht == null) {
				return false;
			}

			// info must not already hold productId, since Hashtable.Add throws on a duplicate key.
			if (ht["iTunesProductId"] != null) {
				info.Add("productId", (string) ht["iTunesProductId"]);
			}
			// A name table is read with the config language and leaves name unchanged if that key
			// is absent. A plain string is taken as is.
			if (ht["name"] != null) {
				if(ht["name"] is Hashtable && ((Hashtable) ht["name"])[language] != null) {
					name = (string) ((Hashtable) ht["name"])[language];
				}
				if (ht["name"] is string) {
					name = (string) ht["name"];
				}
			}

			return true;
		}

		public string ToJson() {
			return jsonParser.EncodeHashtable(ToHashtable()); 
		}
		public bool FromJson(string json) {
			return FromHashtable(jsonParser.DecodeToHashtable(json));
		}

		public string ToServerJson() {
			return ToJson();
		}
		public bool FromServerJson(string json) {
			return FromJson(json);
		}

		public bool FromHashtable(Hashtable ht) {
			return FromServerHashtable(ht);
		}

		public Hashtable ToHashtable() {
			return ToServerHashtable();
		}

		#region IPurchasable implementation
		public override string Name {
			get {
				return this.name;
			}
			set {
				this.name = value;
			}
		}

		public override SpriteAssetID SpriteAssetIdMedium  { get { return new SpriteAssetID (string.Empty, string.Empty); } }
		#endregion
	}
}
