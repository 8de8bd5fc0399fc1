/*
 * Models a shop pack that is read from and written to a short-key Hashtable, or JSON through the
 * scene parser. It holds display texts, three sprite ids, a normal and a promo price, and a list
 * of gains. FromHashtable fills every field, supplies default sprites and expands repeated gains;
 * ToHashtable writes the fields back, and Clone goes through both. Ownership is derived from
 * cached gain counts and live game state. Setting IsOwned to true executes every gain.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using com.nordevo.fw.unity.file;
using com.nordevo.fw.unity.notif;
using com.nordevo.fw.unity.utils.parsing;
using com.nordevo.project.phonefight.model.common.lockable;
using com.nordevo.project.phonefight.model.common.ownable;
using com.nordevo.project.phonefight.model.common.rarity;
using com.nordevo.project.phonefight.model.gainandloss;
using com.nordevo.project.phonefight.model.purchase;
using com.nordevo.project.phonefight.model.skins;
using com.nordevo.project.phonefight.notif;

namespace com.nordevo.project.phonefight.model.shop {
	public class ShopPack : ByLevelUnlockable, IShopItem {

		protected string name;
		protected string desc;
		protected string subtitle;
		protected string id;
		protected SpriteAssetID spriteAssetIdBig;
		protected SpriteAssetID spriteAssetIdMedium;
		protected SpriteAssetID spriteAssetIdGrouped;
		protected IPrice price;
		protected IPrice promoPrice;
		protected bool isNew;
		protected int ranking;
		protected string categoryId;
		protected List<GainLoss> gains;
		protected int rarityScore;
		protected bool isDirectPurchase;

		public ShopPack() : base() {
			// ToHashtable does not write unlockingLevel, so a pack rebuilt from its own Hashtable
			// falls back to this level 1.
			unlockingLevel = 1;
		}

		public ShopPack(Hashtable ht) : this() {
			FromHashtable(ht);
		}

		/// <summary>
		/// Only another ShopPack is copied from. id, gains and rarityScore are kept, and isNew can
		/// only be raised here, never cleared.
		/// </summary>
		public void UpdateWithItem(IShopItem item) {
			if (! (item is ShopPack)) {
				return;
			}
			ShopPack shopPack = (ShopPack) item;
			name = shopPack.name;
			desc = shopPack.desc;
			subtitle = shopPack.subtitle;
			spriteAssetIdBig = shopPack.spriteAssetIdBig;
			spriteAssetIdMedium = shopPack.spriteAssetIdMedium;
			spriteAssetIdGrouped = shopPack.spriteAssetIdGrouped;
			price = shopPack.price;
			if (shopPack.isNew) {
				isNew = true;
			}			
			ranking = shopPack.ranking;
			unlockingLevel = shopPack.unlockingLevel;
			isDirectPurchase = shopPack.isDirectPurchase;
			promoPrice = shopPack.promoPrice;
			categoryId = shopPack.categoryId;
		}

		public SpriteAssetID SpriteAssetIdBig {
			get { return this.spriteAssetIdBig; }
			set { this.spriteAssetIdBig = value; }
		}
		public SpriteAssetID SpriteAssetIdMedium {
			get { return this.spriteAssetIdMedium; }
			set { this.spriteAssetIdMedium = value; }
		}
		public SpriteAssetID SpriteAssetIdGrouped {
			get { return this.spriteAssetIdGrouped; }
			set { this.spriteAssetIdGrouped = value; }
		}
		public string CategoryId {
			get { return this.categoryId; }
			set { this.categoryId = value; }
		}
		public string Desc {
			get { return this.desc; }
			set { this.desc = value; }
		}
		public string Subtitle {
			get { return this.subtitle; }
			set { this.subtitle = value; }
		}
		public string Id {
			get { return this.id; }
			set { this.id = value; }
		}

		/// <summary>
		/// -1 means not yet counted. Once computed the value is kept, so gains replaced later are
		/// not re-counted. The loop stops at the first match, so the count is only 0 or 1.
		/// </summary>
		private int _numSkillPointsInGains = -1;
		private bool isSkillPointsPack {
			get {
				if (_numSkillPointsInGains >= 0) {
					return _numSkillPointsInGains > 0;
				}
				_numSkillPointsInGains = 0;
				if (gains != null) {
					foreach(GainLoss gain in gains) {
						if (gain.TargetPropId == "state.SkillPoints") {
							_numSkillPointsInGains++;
							break;
						}
					}
				}
				return _numSkillPointsInGains > 0;
			}
		}



		/// <summary>
		/// Counts random pack item gains, -1 until first read. Each duplicate counts, so three such
		/// gains give 3. The skin count below caches the same way.
		/// </summary>
		private int _numItemsInGains = -1;
		private int numItemsInGains {
			get {
				if (_numItemsInGains >= 0) {
					return _numItemsInGains;
				}
				_numItemsInGains = 0;
				if (gains != null) {
					foreach (GainLoss gain in gains) {
						if (gain.TargetPropId == GainLossUtilities.TargetPropIds.Item.IsOwned("randomPack")) {
							_numItemsInGains++;
						}
					}
				}
				return _numItemsInGains;
			}
		}

		private int _numSkinsInGains = -1;
		private int numSkinInGains {
			get {
				if (_numSkinsInGains >= 0) {
					return _numSkinsInGains;
				}
				_numSkinsInGains = 0;
				if (gains != null) {
					foreach (GainLoss gain in gains) {
						if (gain.TargetPropId == GainLossUtilities.TargetPropIds.Skin.IsOwned("random")) {
							_numSkinsInGains++;
						}
					}
				}
				return _numSkinsInGains;
			}
		}

		public bool IsOwned {
			get {
				// When the video cohorts manager reports videos invisible, a video-priced pack
				// reads as owned, ahead of every other rule.
				if (price is WatchVideoPrice && MainScene.Scene.VideoCohortsManager.IsVideoInvisible) {
					return true;
				}
				// A pack with no random skin, random item or skill point gain never reads as
				// owned.
				if (numSkinInGains == 0 && numItemsInGains == 0 && !isSkillPointsPack) {
					return false;
				}

				// For example, a setting of 5 with level index 3 gives true.
				if (isSkillPointsPack) {
					return MainScene.Scene.MobiManager.MobiState.LevelIndex < MainScene.Scene.DbManager.GameSettings.GetInt("LevelAtWhichWeCanBuySkillPoints");
				}

				// A pack giving 3 random skins reads as owned once only 2 unowned skins remain.
				if (numSkinInGains > 0 && MainScene.Scene.SkinManager.GetSkinItems(SkinManager.Filter.Unowned).Count < numSkinInGains) {
					return true;
				}
				if (numItemsInGains > 0 && MainScene.Scene.ItemsManager.GetPackItemsAvailableNum() < numItemsInGains) {
					return true;
				}
				return false;
			}
			set {
				if (!value) {
					return;
				}

				// Reads the field directly, so it must be non-null. Subclasses overriding Gains
				// execute whatever value was last stored in their gain.
				foreach (GainLoss gain in this.gains) {
					gain.Execute();
				}

				// Notifies the shop manager's registered instance for this id, falling back to
				// this object. The notification is sent only if that item now reads as owned.
				IShopItem item = MainScene.Scene.ShopManager.GetItem(this.Id);
				if (item == null) {
					item = this;
				}

				if (item.IsOwned) {
					item.DispatchNotif(
						new Notif(Notif.CHANGE)
					);
				}
			}
		}

		public GainLoss AlternativeGain {
			get {
				return null;
			}
		}

		public string Name {
			get { return name; }
			set { name = value; }
		}

		override public string ToString() {
			return Name;
		}

		virtual public List<GainLoss> Gains {
			get {
				return gains;
			}
		}

		public IPrice Price {
			get { 
				return this.price; 
			} 
			set {
				this.price = value;
			} 
		}

		public IPrice PromoPrice { 
			get {
				return this.promoPrice;
			} 
			set {
				this.promoPrice = value;
			}
		}

		public string PromoString {
			get {
				return PurchaseUtilities.GetPromoPriceString(this);
			}
		}

		public bool IsNew {
			get {
				if (mobiState.SeenItems.Contains(Id)) {
					return false;
				}
				// An id in the seen list always wins. Above level 2, a pack unlocked at the
				// current level stays new until level progress reaches the configured threshold.
				return isNew || (
					mobiState.LevelIndex > 2 && this.unlockingLevel == mobiState.LevelIndex && mobiState.LevelProgress < dbManager.GameSettings.GetFloat("LevelProgressDuringWhichItIsNew")
				);
			}
			set {
				// Compares against the computed IsNew, not the flag, so clearing an item that is
				// new only through the level rule still counts as a change and records it as seen.
				bool hasChanged = ! (this.IsNew == value);

				this.isNew = value;

				if (! hasChanged) {
					return;
				}

				if (! isNew) {
					mobiState.AddSeenItem(Id);
				}

				this.DispatchNotif(
					new ShopItemNotif(ShopItemNotif.ON_ITEM_NEW_CHANGED)
				);
			}
		}

		public bool IsPromo {
			get {
				return PromoPrice != null;
			}
		}

		public bool IsDirectPurchase {
			get {
				return isDirectPurchase;
			}
		}

		public int Ranking {
			get {
				return this.ranking;
			}
			set {
				this.ranking = value;
			}
		}

		public int RarityScore {
			get {
				return rarityScore > 0 ? rarityScore : 0;
			}
			set {
				rarityScore = value;
			}
		}

		private IStringToObject jsonParser {
			get {
				return MainScene.Scene.JsonParser;
			}
		}
		public string ToJson() {
			return jsonParser.EncodeHashtable (ToHashtable ());
		}

		public bool FromJson(string json) {
			return FromHashtable(jsonParser.DecodeToHashtable(json));
		}

		public Hashtable ToHashtable() {
			Hashtable ht = new Hashtable();
			ht.Add("type", "pack");
			ht.Add("i", this.id);
			ht.Add("n", this.name);
			ht.Add("d", this.desc);
			ht.Add("s", this.subtitle);
			ht.Add("c", this.categoryId);
			ht.Add("nw", this.isNew);
			ht.Add("ran", this.ranking);
			ht.Add("rar", this.rarityScore);
			// directPurchase is written only when true, and each sprite and price only when
			// non-null. "g" is always written, possibly as an empty list.
			if (isDirectPurchase) {
				ht.Add("directPurchase", true);
			}
			if (this.spriteAssetIdGrouped != null) {
				ht.Add("sag", this.spriteAssetIdGrouped.ToHashtable());
			}
			if (this.spriteAssetIdMedium != null) {
				ht.Add("sam", this.spriteAssetIdMedium.ToHashtable());
			}
			if (this.spriteAssetIdBig != null) {
				ht.Add("sab", this.spriteAssetIdBig.ToHashtable());
			}
			ArrayList gainsThs = new ArrayList();

			if (this.gains != null) {
				foreach (GainLoss gain in this.gains) {
					gainsThs.Add(gain.ToHashtable());
				}
			}
			ht.Add("g", gainsThs);

			if (price != null) {
				ht.Add("p", PurchaseUtilities.GetPriceHashtable(price));
			}

			if (promoPrice != null) {
				ht.Add("pp", PurchaseUtilities.GetPriceHashtable(promoPrice));
			}
			return ht;
		}

		public bool FromHashtable(Hashtable ht) {
			if (ht == null) {
				return false;
			}

			// id and categoryId are cast directly and throw on non-strings. Texts default to empty
			// strings, ranking to 1 and rarityScore to 0.
			id = (string) ht["i"];
			name = ht["n"] != null && ht["n"] is string ? (string) ht["n"] : string.Empty;
			desc = ht["d"] != null && ht["d"] is string ? (string) ht["d"] : string.Empty;
			subtitle = ht["s"] != null && ht["s"] is string ? (string) ht["s"] : string.Empty;
			categoryId = (string) ht["c"];
			isNew = ht["nw"] == null ? false : (bool) ht["nw"];
			ranking = ht["ran"] == null ? 1 : Convert.ToInt32 (ht["ran"]);
			rarityScore = ht["rar"] == null ? 0 : Convert.ToInt32 (ht["rar"]);
			isDirectPurchase = ht["directPurchase"] != null && (bool) ht["directPurchase"] ? true : false;
			// Needs id set above, because this check is cached on first read. On Android the free
			// sims pack turns "1 " into "2 " in its texts, moves to category "sim" and gets
			// ranking 9999.
			if (isSimFreePackOnAndroid) {
				name = name.Replace("1 ", "2 ");
				desc = desc.Replace("1 ", "2 ");
				subtitle = subtitle.Replace("1 ", "2 ");
				categoryId = "sim";
				ranking = 9999;
			}

			// Missing sprites default from the id, for example "pack_a" gives "pack_a_big".
			if (ht["sab"] != null) {
				this.spriteAssetIdBig = new SpriteAssetID((Hashtable) ht["sab"]);
			}
			else {
				this.spriteAssetIdBig = new SpriteAssetID(this.id + "_big", this.id + "_big");
			}

			if (ht["sam"] != null) {
				this.spriteAssetIdMedium = new SpriteAssetID((Hashtable) ht["sam"]);
			}
			else {
				this.spriteAssetIdMedium = new SpriteAssetID(this.id + "_medium", this.id + "_medium");
			}

			// A string supplies only the second argument, paired with the id's medium name. A
			// Hashtable supplies everything. Anything else falls to the default below.
			if (ht["sag"] != null) {
				if (ht["sag"] is string) {
					this.spriteAssetIdGrouped = new SpriteAssetID(
						this.id + "_medium",
						 (string) ht["sag"]
					);
				} else if (ht["sag"] is Hashtable) {
					this.spriteAssetIdGrouped = new SpriteAssetID(
						(Hashtable) ht["sag"]
					);
				}
			}			

			if (this.spriteAssetIdGrouped == null) {
				this.spriteAssetIdGrouped = new SpriteAssetID(
					this.id + "_medium", 
					"shop_items_1"
				);
			}

			gains = new List<GainLoss>();
			if (ht["g"] != null) {
				ArrayList gainsThs = (ArrayList) ht["g"];
				int sizeGain = gainsThs.Count;
				Hashtable htGain;
				int repeat;
				GainLoss gain;
				for (int i = 0; i < sizeGain; i++) {
					htGain = (Hashtable) gainsThs[i];

					// A repeat of 3 adds three separate GainLoss objects from the inner "g". The
					// count must be boxed as a double, or the cast throws.
					if (htGain["repeat"] != null) {
						repeat = Convert.ToInt32((double) htGain["repeat"]);
						for (int j = 0; j < repeat; j++) {
							gains.Add(new GainLoss(
								(Hashtable) htGain["g"]
							));
						}
					} else {
						gain = new GainLoss(htGain);

						// Only gains without a repeat get the value 2 here.
						if (isSimFreePackOnAndroid) {
							gain.GainValue = 2;
						}
						gains.Add(gain);
					}
				}
			}

			// A missing key keeps any earlier price.
			if (ht["p"] != null) {
				this.price =  PurchaseUtilities.GetPrice(
					(Hashtable) ht["p"]
				);
			}

			if (ht["pp"] != null) {
				this.promoPrice =  PurchaseUtilities.GetPrice(
					(Hashtable) ht["pp"]
				);
			}

			// Runs after "p" is parsed, so it overrides any price given there.
			if (isSimFreePackOnAndroid) {
				this.price = new DownloadAppPrice();
			}

			return true;
		}

		private int _nIsSimFreePackOnAndroid = -1;
		private bool isSimFreePackOnAndroid {
			get {
				if (_nIsSimFreePackOnAndroid >= 0) {
					return _nIsSimFreePackOnAndroid == 1;
				}
				if (id == "item_sims_free" && MainScene.Scene.Config.EnvIsAndroid) {
					_nIsSimFreePackOnAndroid = 1;
				} else {
					_nIsSimFreePackOnAndroid = 0;
				}
				return _nIsSimFreePackOnAndroid == 1;
			}
		}

		public bool FromServerJson(string json) {
			return FromJson(json);
		}
		public bool FromServerHashtable(Hashtable ht) {
			return FromHashtable(ht);
		}

		public string ToServerJson() {
			return ToJson();
		}

		public Hashtable ToServerHashtable() {
			return ToHashtable();
		}

		/// <summary>
		/// The clone gets freshly parsed gains and empty caches, but its unlockingLevel returns to
		/// 1.
		/// </summary>
		public object Clone() {
			return new ShopPack(ToHashtable());
		}
	}
}
