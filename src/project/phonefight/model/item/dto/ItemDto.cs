/*
 * Holds one shop item's data and converts it to and from a compact short-key hashtable or JSON
 * form. FromServerHashtable sets most fields to a default before reading their key, derives sprite
 * ids from the item id when none are sent, and turns the pe and ue sub-tables into lists of
 * additive stat gains. ToServerHashtable writes the same keys back, and UpdateWithItem refreshes
 * an existing instance from a newer one while keeping its identity and ownership. The properties
 * expose the fields, and IsOwned, IsNew and IsLocked add game rules, notifications and the
 * seen-items list kept in mobiState.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using com.nordevo.fw.unity.notif;
using com.nordevo.fw.unity.utils;
using com.nordevo.fw.unity.utils.parsing;
using com.nordevo.fw.unity.file;
using com.nordevo.project.phonefight.model.purchase;
using com.nordevo.project.phonefight.model.common.categories;
using com.nordevo.project.phonefight.model.common.identify;
using com.nordevo.project.phonefight.model.common.lockable;
using com.nordevo.project.phonefight.model.common.news;
using com.nordevo.project.phonefight.model.common.ownable;
using com.nordevo.project.phonefight.model.common.prompt;
using com.nordevo.project.phonefight.model.common.rank;
using com.nordevo.project.phonefight.model.common.rarity;
using com.nordevo.project.phonefight.model.gainandloss;
using com.nordevo.project.phonefight.model.shop;
using com.nordevo.project.phonefight.model.user;
using com.nordevo.project.phonefight.notif;

namespace com.nordevo.project.phonefight.model.item.dto
{
	public partial class ItemDto : ByLevelUnlockable, 
							INotifDispatcher,
							IJsonable,
							IServerJsonable,
							ICategorized, 
							IIdentifiable,
							IByLevelUnlockable,
							INew,
							IOwnable,
							IPromptable,
							IRankable,
							IRare,
							IPurchasable,
							IShopItem
	{
		protected string name;
		
		protected string desc;
		protected string subtitle;

		protected string id;

		protected SpriteAssetID spriteAssetIdBig;
		
		protected SpriteAssetID spriteAssetIdMedium;

		protected SpriteAssetID spriteAssetIdGrouped;

		protected IPrice price;
		protected IPrice promoPrice;

		/// <summary>
		/// Raw new flag as sent by the server; the IsNew property can also report true through the
		/// level rule while this is false.
		/// </summary>
		protected bool isNew;

		/// <summary>
		/// Defaults to 1 when the server omits ran.
		/// </summary>
		protected int ranking;
		
		protected string familiyId;
		
		protected string categoryId;
		
		protected bool isGold;
		
		/// <summary>
		/// Set only through IsOwned and never written by ToServerHashtable, so it does not survive
		/// a round trip.
		/// </summary>
		protected bool isOwned;
		
		/// <summary>
		/// Built lazily by AlternativeGain on first read and never serialized; UpdateWithItem
		/// copies it, null included.
		/// </summary>
		protected GainLoss alternativeGain;
		
		protected bool isSelfTargeted;
		
		protected string useAnimId;

		protected string impactAnimId;

		protected string useSoundId;

		protected string impactSoundId;

		protected List<GainLoss> permanentEffects;
		
		protected List<GainLoss> useEffects;
		
		protected bool hasSpecialEffect;
		/// <summary>
		/// May hold a negative value; RarityScore reports such values as 0.
		/// </summary>
		protected int rarityScore;
		protected string encryptedId;
		protected bool isDirectPurchase;
		
		public ItemDto()
		{
		}

		/// <summary>
		/// Fills the item through FromServerHashtable; a null table returns early and leaves every
		/// field at its default.
		/// </summary>
		public ItemDto(Hashtable ht)
		{
			this.FromHashtable(ht);
		}

		/// <summary>
		/// Looked up from the scene on every access, so the scene's parser must exist before any
		/// JSON method runs.
		/// </summary>
		private IStringToObject jsonParser
        {
            get
            {
                return MainScene.Scene.JsonParser;
            }
        }

		/// <summary>
		/// Local and server forms are identical, so ToJson, FromJson, ToHashtable and FromHashtable
		/// all forward to the server methods.
		/// </summary>
		public string ToJson()
		{
			return this.ToServerJson();
		}

		public bool FromJson(string json)
		{
			return this.FromServerJson(json);
		}

		public Hashtable ToHashtable()
		{
			return this.ToServerHashtable();
		}

		public bool FromHashtable(Hashtable ht)
		{
			return this.FromServerHashtable(ht);
		}

		public bool FromServerJson(string json)
		{
			// The decoded table goes straight to FromServerHashtable, which returns false when
			// decoding gave null.
			Hashtable ht = this.jsonParser.DecodeToHashtable(json);
			return this.FromServerHashtable(ht);
		}

		public bool FromServerHashtable(Hashtable ht)
		{
			if (ht == null) return false;
			// Each field is first set to its default before its key is read, so a reused instance
			// does not keep values from an earlier parse; a missing i leaves id null.
			id = ht["i"] as string;
			
			encryptedId = string.Empty;
			if (ht["ei"] != null)
				encryptedId = ht["ei"] as string;
			
			name = string.Empty;
			// The is string checks make a non-string value under n, d or s leave an empty string,
			// whereas uaid, iaid, usid and isid use only as string and become null on a non-string
			// value.
			if (ht["n"] != null && ht["n"] is string)
				name = ht["n"] as string;
			
			desc = string.Empty;
			if (ht["d"] != null && ht["d"] is string)
				desc = ht["d"] as string;
			
			subtitle = string.Empty;
			if (ht["s"] != null && ht["s"] is string)
				subtitle = ht["s"] as string;
			
			familiyId = ht["f"] as string;
			
			categoryId = ht["c"] as string;

			useAnimId = string.Empty;
			if (ht["uaid"] != null)
				useAnimId = ht["uaid"] as string;

			object odip = ht["directPurchase"];
			// A present value must be a boolean for the cast to work; a missing key or false gives
			// false.
			isDirectPurchase = (odip != null && ((bool)odip == true));

			impactAnimId = string.Empty;
			if (ht["iaid"] != null)
				impactAnimId = ht["iaid"] as string;
			
			useSoundId = string.Empty;
			if (ht["usid"] != null)
				useSoundId = ht["usid"] as string;
			
			impactSoundId = string.Empty;
			if (ht["isid"] != null)
				impactSoundId = ht["isid"] as string;
			
			isNew = false;
			if (ht["nw"] != null)
				isNew = (bool)ht["nw"];
			
			isGold = false;
			if (ht["g"] != null)
				isGold = (bool)ht["g"];
			
			
			isSelfTargeted = false;
			if (ht["st"] != null)
				isSelfTargeted = (bool)ht["st"];
			
			hasSpecialEffect = false;
			if (ht["fx"] != null)
				hasSpecialEffect = (bool)ht["fx"];
			
			// Numbers go through Convert.ToInt32, so both integers and doubles from the JSON
			// parser are accepted; ranking defaults to 1, and rarity and unlocking level default
			// to 0.
			ranking = 1;
			if(ht["ran"] != null)
				ranking = Convert.ToInt32(ht["ran"]);
			
			rarityScore = 0;
			if (ht["rar"] != null)
				rarityScore = Convert.ToInt32(ht["rar"]);
			
			unlockingLevel = 0;
			if (ht["ulvl"] != null)
				unlockingLevel = Convert.ToInt32(ht["ulvl"]);
			
			// Without sab, the big sprite name and atlas both become the id plus _big, so id sword
			// gives sword_big for both; a null id yields just _big, because string concatenation
			// treats null as empty.
			if (ht["sab"] != null)
				spriteAssetIdBig = new SpriteAssetID((Hashtable)ht["sab"]);
			else
				spriteAssetIdBig = new SpriteAssetID(id + "_big",id + "_big");
				
				
			if (ht["sam"] != null)
				spriteAssetIdMedium = new SpriteAssetID((Hashtable)ht["sam"]);
			else
				spriteAssetIdMedium = new SpriteAssetID(id + "_medium",id + "_medium");

			//spriteAssetIdGrouped -> this contain the spriteName and the spriteAtlasName , so it should be string
			if (ht["sag"] != null)
			{
				// A string under sag is taken as the atlas name, paired with the id plus _medium
				// as the sprite name; a Hashtable is parsed in full.
				if (ht["sag"] is string)
					spriteAssetIdGrouped = new SpriteAssetID(id + "_medium", ht["sag"] as string);
				else if (ht["sag"] is Hashtable)
					spriteAssetIdGrouped = new SpriteAssetID((Hashtable)ht["sag"]);
			}
			
			// Unlike the other sprite ids, this one gets its default only while still null, so on
			// a reused instance a missing or unusable sag keeps the earlier value.
			if (spriteAssetIdGrouped == null)
			{
				spriteAssetIdGrouped = new SpriteAssetID(id + "_medium","shop_items_1");
			}
			
			permanentEffects = new List<GainLoss>();
			// All effects are additive gains on the four real stats; the sub-table keys f, a, i
			// and d map to power, agility, intelligence and resistance, and effectsToHashtable
			// relies on the same mapping.
			GainLossOperation gainLossOperation = GainLossOperation.ADDITION;
            string power = "state.RealPower";
            string agility = "state.RealAgility";
            string intelligence = "state.RealIntelligence";
            string resistance = "state.RealResistance";
			// A missing pe gives an empty list; pe {f:3, d:1} gives two entries, +3 RealPower and
			// +1 RealResistance, always added in the fixed f, a, i, d order.
			if (ht["pe"] != null)
			{
				Hashtable pe = (Hashtable)ht["pe"];
				if (pe["f"] != null)
				{
					permanentEffects.Add(new GainLoss(power, gainLossOperation, false, Convert.ToInt32(pe["f"])));
				}
				if (pe["a"] != null)
				{
					permanentEffects.Add(new GainLoss(agility, gainLossOperation, false, Convert.ToInt32(pe["a"])));
				}
				if (pe["i"] != null)
				{
					permanentEffects.Add(new GainLoss(intelligence, gainLossOperation, false, Convert.ToInt32(pe["i"])));
				}
				if (pe["d"] != null)
				{
					permanentEffects.Add(new GainLoss(resistance, gainLossOperation, false, Convert.ToInt32(pe["d"])));
				}
			}

			// Use effects follow the same key mapping, and their values are what TotalSkillPoints
			// sums.
			useEffects = new List<GainLoss>();
			if (ht["ue"] != null)
			{
				Hashtable ue = (Hashtable)ht["ue"];
				if (ue["f"] != null)
				{
					useEffects.Add(new GainLoss(power, gainLossOperation, false, Convert.ToInt32(ue["f"])));
				}
				if (ue["a"] != null)
				{
					useEffects.Add(new GainLoss(agility, gainLossOperation, false, Convert.ToInt32(ue["a"])));
				}
				if (ue["i"] != null)
				{
					useEffects.Add(new GainLoss(intelligence, gainLossOperation, false, Convert.ToInt32(ue["i"])));
				}
				if (ue["d"] != null)
				{
					useEffects.Add(new GainLoss(resistance, gainLossOperation, false, Convert.ToInt32(ue["d"])));
				}
			}
			
			// price and promoPrice are not reset beforehand, so they keep any earlier value when p
			// or pp is absent; IsPromo is true only once some pp has set promoPrice.
			if (ht["p"] != null)
			{
				price = PurchaseUtilities.GetPrice((Hashtable)ht["p"]);
			}

			if (ht["pp"] != null)
			{
				promoPrice = PurchaseUtilities.GetPrice((Hashtable)ht["pp"]);
			}

			return true;
		}

		public string ToServerJson()
		{
			return this.jsonParser.EncodeHashtable(this.ToServerHashtable());
		}

		/// <summary>
		/// The inverse of FromServerHashtable, with the same short keys.
		/// </summary>
		public Hashtable ToServerHashtable()
		{
			// Every scalar field is written even when empty, while sprites and prices are written
			// only when set; the grouped sprite always goes out as a Hashtable, which
			// FromServerHashtable accepts.
			Hashtable ht = new Hashtable();
			ht["i"] = id; ht["ei"] = encryptedId; ht["n"] = name; ht["d"] = desc; ht["s"] = subtitle;
			ht["f"] = familiyId; ht["c"] = categoryId; ht["directPurchase"] = isDirectPurchase;
			ht["uaid"] = useAnimId; ht["iaid"] = impactAnimId; ht["usid"] = useSoundId; ht["isid"] = impactSoundId;
			ht["nw"] = isNew; ht["g"] = isGold; ht["st"] = isSelfTargeted; ht["fx"] = hasSpecialEffect;
			ht["ran"] = ranking; ht["rar"] = rarityScore; ht["ulvl"] = unlockingLevel;
			if (spriteAssetIdBig != null) ht["sab"] = spriteAssetIdBig.ToHashtable();
			if (spriteAssetIdMedium != null) ht["sam"] = spriteAssetIdMedium.ToHashtable();
			if (spriteAssetIdGrouped != null) ht["sag"] = spriteAssetIdGrouped.ToHashtable();
			// Effect lists always go out as sub-tables, empty when the list is null or empty, and
			// FromServerHashtable reads those back as empty lists.
			ht["pe"] = effectsToHashtable(permanentEffects);
			ht["ue"] = effectsToHashtable(useEffects);
			if (price != null) ht["p"] = PurchaseUtilities.GetPriceHashtable(price);
			if (promoPrice != null) ht["pp"] = PurchaseUtilities.GetPriceHashtable(promoPrice);
			return ht;
		}

		/// <summary>
		/// Reverses the stat mapping used by FromServerHashtable: any target other than power,
		/// agility or intelligence is written as d, and two effects on the same stat leave only the
		/// last value.
		/// </summary>
		private static Hashtable effectsToHashtable(List<GainLoss> effects)
		{
			Hashtable ht = new Hashtable();
			if (effects == null) return ht;
			foreach (GainLoss gl in effects)
			{
				string key = gl.TargetPropId == "state.RealPower" ? "f" : gl.TargetPropId == "state.RealAgility" ? "a" : gl.TargetPropId == "state.RealIntelligence" ? "i" : "d";
				ht[key] = gl.GainValue;
			}
			return ht;
		}

		#region debug
		public void debug(string m)
		{
			DebugUtils.Channel("dev").Log("ItemDto : " + name + " : " + m);
		}
		#endregion

		/// <summary>
		/// Only another ItemDto is taken and other IShopItem types are ignored; id, familiyId,
		/// encryptedId and isOwned are kept, and the effect lists end up as the same list objects
		/// as newDto's.
		/// </summary>
		public void UpdateWithItem(IShopItem item)
		{
			if (!(item is ItemDto)) return;

			ItemDto newDto = (ItemDto)item;

			name = newDto.name;
			desc = newDto.desc;
			subtitle = newDto.subtitle;
			
			spriteAssetIdBig = newDto.spriteAssetIdBig;
			spriteAssetIdMedium = newDto.spriteAssetIdMedium;
			spriteAssetIdGrouped = newDto.spriteAssetIdGrouped;

			price = newDto.price;
			promoPrice = newDto.promoPrice;
			// isNew can only be raised here, never cleared, so an item already flagged new stays
			// new until IsNew is set to false.
			if (newDto.isNew)
				isNew = true;

			ranking = newDto.ranking;
			
			categoryId = newDto.categoryId;
			
			isGold = newDto.isGold;

			alternativeGain = newDto.alternativeGain;

			isSelfTargeted = newDto.isSelfTargeted;
			
			useAnimId = newDto.useAnimId;
			impactAnimId = newDto.impactAnimId;
			
			useSoundId = newDto.useSoundId;
			impactSoundId = newDto.impactSoundId;

			permanentEffects = newDto.permanentEffects;
			useEffects = newDto.useEffects;
			
			hasSpecialEffect = newDto.hasSpecialEffect;
			
			rarityScore = newDto.rarityScore;

			unlockingLevel = newDto.unlockingLevel;

			isDirectPurchase = newDto.isDirectPurchase;
		}

		#region IWithSpriteAssetId impl
		public SpriteAssetID SpriteAssetIdBig
		{
			get { return spriteAssetIdBig; }
			set { spriteAssetIdBig = value; }
		}
		
		public SpriteAssetID SpriteAssetIdMedium
		{
			get { return spriteAssetIdMedium; }
			set { spriteAssetIdMedium = value; }
		}

		public SpriteAssetID SpriteAssetIdGrouped
		{
			get { return spriteAssetIdGrouped; }
			set { spriteAssetIdGrouped = value; }
		}
		#endregion

		#region ICategorized impl
		public string CategoryId
		{
			get { return categoryId; }
			set { categoryId = value; }
		}
		#endregion
		
		#region IWithTooltip impl
		public string Desc
		{
			get { return desc; }
			set { desc = value; }
		}
		
		public string Subtitle
		{
			get { return subtitle; }
			set { subtitle = value; }
		}
		#endregion

		#region IIdentifiable impl
		public string FamiliyId
		{
			get { return familiyId; }
			set { familiyId = value; }
		}

		public string Id
        {
            get { return id; }
            set { id = value; }
        }
        

        public string EncryptedId
        {
        	get { return encryptedId; }
            set { encryptedId = value; }
        }
        #endregion

		#region IOwnable impl
		
		public bool IsGold
		{
			get {	return isGold; }
			set {
				isGold = value;
			}
		}
		
		public bool IsOwned
		{
			get { return isOwned; }
			set {
				isOwned = value;

				// Listeners get CHANGE on every assignment, even an unchanged one, and before the
				// unlock below; owning an item that still reports locked then sets the inherited
				// isUnlocked flag.
				DispatchNotif(new Notif(Notif.CHANGE));
				
				//an item which is owned (and not gold!) becomes unlocked
				if (value && IsLocked)
					isUnlocked = true;
			}
		}

		/// <summary>
		/// Gold takes priority over the inherited level lock; the setter still writes the base
		/// state, which shows again once the item is no longer gold.
		/// </summary>
		public override bool IsLocked
		{
			get {
				if (IsGold) // gold items are never locked
					return false;

				return base.IsLocked;
			}
			set {
				base.IsLocked = value;
			}
		}

		/// <summary>
		/// Computed once and cached: when the managers are available it asks dbManager for a coins3
		/// lottery gain from the consecutive-day count and the player's level, otherwise it negates
		/// Price read as a GainLoss.
		/// </summary>
		public GainLoss AlternativeGain
		{
			get {
				//the alternative gain doesnt exist, so we're going to create it
				if (alternativeGain == null)
				{
					AssiduityManager assiduityMgr = MainScene.Scene.AssiduityManager;

					MobiManager mobiMgr = MainScene.Scene.MobiManager;

					if (dbManager != null
						&& mobiMgr!=null
						&& mobiMgr.MobiState != null)
					{
						alternativeGain = dbManager.GetLotteryCoinsGainLoss(assiduityMgr.ConsecutiveDaysNum, 
																					   mobiMgr.MobiState.Level,
																					   "coins3");
					}
					else
					{
						//if for some reason dbManager is null
						GainLoss gainLoss = Price as GainLoss;
					
						alternativeGain = gainLoss.Negate();
					}	
				}
				
				return alternativeGain;
			}
		}
		#endregion

		#region IWithAnimation impl
		
		public string Name
		{
			get { return name; }
			set { name = value; }
		}
		
		public string ImpactAnimId
		{
			get { return impactAnimId; }
			set { impactAnimId = value; }
		}
		
		public string ImpactSoundId
		{
			get { return impactSoundId; }
			set { impactSoundId = value; }
		}

		public bool IsSelfTargeted
		{
			get { return isSelfTargeted; }
			set { isSelfTargeted = value; }
		}
		
		public List<GainLoss> PermanentEffects
		{
		    get
		    {
		        return permanentEffects;
		    }
		    set
		    {
		        permanentEffects = value;
		    }
		}
		
		public string UseAnimId
		{
			get { return useAnimId; }
			set { useAnimId = value; }
		}
		
		public List<GainLoss> UseEffects
		{
			get { return useEffects; }
			set { useEffects = value; }
		}
		
		public int TotalSkillPoints
		{
			get	{
					// Adds GainValueToInt over the use effects only, so ue {f:3, a:2} gives 5;
					// permanent effects are not counted.
					int totalSkillPoints = 0;

					foreach (GainLoss ml in UseEffects)
					{
						totalSkillPoints += ml.GainValueToInt;
					}

					return totalSkillPoints;
				}
		}

		public string UseSoundId
		{
			get { return useSoundId; }
			set { useSoundId = value; }
		}
		
		public bool HasSpecialEffect
		{
			get { return hasSpecialEffect;}
			set { hasSpecialEffect = value;}
		}

		#endregion

		#region overrides
		public override string ToString()
		{
			return this.Name;
		}
		#endregion

		#region IPurchasable impl
		
		public string PromoString
		{
			get { return PurchaseUtilities.GetPromoPriceString(this); }
		}
		
		public IPrice Price
		{
			get { return price; }
			set { price = value; }
		}
		
		public IPrice PromoPrice
		{
			get { return promoPrice; }
			set { promoPrice = value; }
		}        

		#endregion

		#region INew impl
		public bool IsNew
		{
			get
			{
				// A seen item is never new. Otherwise it is new when flagged, or when the player
				// is past level index 2, does not own it, it unlocks at the current level, and
				// level progress is below the LevelProgressDuringWhichItIsNew setting; level 4,
				// unlock level 4, progress 0.2 and setting 0.5 make it new.
				if (mobiState.SeenItems.Contains(Id))
					return false;

				return isNew
					|| ((mobiState.LevelIndex > 2) && !IsOwned
						&& (unlockingLevel == mobiState.LevelIndex) && (mobiState.LevelProgress < dbManager.GameSettings.GetFloat("LevelProgressDuringWhichItIsNew")));
			}
			set
			{
				// The change test compares against the getter, so setting false on an item that is
				// new only by the level rule still counts as a change and records the item as
				// seen, after which the rule can no longer make it new.
				bool IsNew_changed = IsNew != value;

				isNew = value;
				
				if(!IsNew_changed)
					return;

				if (!isNew)
					 mobiState.AddSeenItem(Id);

				// Listeners are told only when the reported value actually changed.
				DispatchNotif(new ShopItemNotif("ON_ITEM_NEW_CHANGED"));
			}
		}
		
		public bool IsPromo
		{
			get { return PromoPrice != null; } // if there is a promo price, the item is promo
		}

		public bool IsDirectPurchase
		{
			get { return isDirectPurchase; }
		}

		#endregion

		#region IRankable impl
		public int Ranking {
			get
			{
				return ranking;
			}
			set {
				ranking = value;
			}
		}
		#endregion

		#region IRare impl
		/// <summary>
		/// A stored score of -5 reads as 0; the setter stores values without clamping.
		/// </summary>
		public int RarityScore
		{
			get { return rarityScore > 0 ? rarityScore : 0; }
			set { rarityScore = value; }
		}
		#endregion
	}

	/// <summary>
	/// Item built without server data: a fixed id, sprites from the shop_items_1 atlas, fixed
	/// animation ids, a zero weak-currency price, empty effect lists and a rarity score of 200.
	/// </summary>
	public class ItemDtoUnknownDefault : ItemDto
	{
		public ItemDtoUnknownDefault()
		{
			this.id = "ItemDtoUnknownDefault";

			this.spriteAssetIdBig = new SpriteAssetID("item_eclair_foudroyant_big", "item_eclair_foudroyant_big");
			this.spriteAssetIdMedium = new SpriteAssetID("item_eclair_foudroyant_medium", "item_eclair_foudroyant_medium");
			this.spriteAssetIdGrouped = new SpriteAssetID("item_eclair_foudroyant_medium","shop_items_1");

			
			this.useAnimId = "protection";
			this.impactAnimId = "explosion";

			this.price = new GainLoss("state.WeakCurrency", GainLossOperation.ADDITION, false, 0);

			this.name = "ITEM 404";
			this.desc = "?";
			
			this.useEffects = new List<GainLoss>();


			this.permanentEffects = new List<GainLoss>();

			this.rarityScore = 200;


		}
	}
}
