/*
 * Models one face skin item: its display text, category, ranking, rarity score, ownership, a "new"
 * flag and three sprite asset references. Items are built or saved in two hashtable shapes. The
 * local shape uses full field names and stored sprite data. The server shape uses short keys and
 * derives the sprite references from the id. JSON strings in both shapes go through the parser
 * held by MainScene.Scene. UpdateWithSkinItem merges fresh catalogue data onto an existing item,
 * and the IsOwned and IsNew setters notify listeners.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using UnityEngine;

using com.nordevo.fw.unity.utils;
using com.nordevo.fw.unity.notif;
using com.nordevo.fw.unity.@file;
using com.nordevo.project.phonefight.model.common.lockable;
using com.nordevo.fw.unity.utils.parsing;
using com.nordevo.project.phonefight.model.common.categories;
using com.nordevo.project.phonefight.model.common.ownable;
using com.nordevo.project.phonefight.model.common.rank;
using com.nordevo.project.phonefight.model.common.news;
using com.nordevo.project.phonefight.model.common.identify;
using com.nordevo.project.phonefight.view.ui.popup;
using com.nordevo.project.phonefight.model.gainandloss;
using com.nordevo.project.phonefight.view.ui.mobis.faces.skeletons.anchors;
using com.nordevo.project.phonefight.model.common.prompt;
using com.nordevo.project.phonefight.model;
using com.nordevo.project.phonefight.model.common.rarity;

namespace com.nordevo.project.phonefight.model.skins {
	
	/// <summary>
	/// The SKIN_CATEG_* values are the categoryId strings that GetAnchorIds switches on and that
	/// the default grouped sprite name is built from.
	/// </summary>
	public class SkinItem : ByLevelUnlockable, IJsonable, IServerJsonable, ICategorized, IIdentifiable, INew, IOwnable, IPromptable, IRankable, IRare {
		
		// Categories : 
		public const string 													SKIN_CATEG_BG = "bg";
		public const string 													SKIN_CATEG_EYE = "eye";
		public const string 													SKIN_CATEG_NOSE = "nose";
		public const string 													SKIN_CATEG_MOUTH = "mouth";
		public const string 													SKIN_CATEG_HAIR = "hair";
		public const string 													SKIN_CATEG_ACCESSORY = "accessory";
		
		// Notifications :
		public const string ON_NEW_CHANGED = "ON_NEW_CHANGED";
		
		protected string name;
		protected string desc;
		protected string subtitle;
		protected string id;
		
		/// <summary>
		/// Big, medium and grouped sprite references; ToHashtable leaves out any that are null.
		/// </summary>
		protected SpriteAssetID  												spriteAssetIdBig;
		protected SpriteAssetID  												spriteAssetIdMedium;
		protected SpriteAssetID  												spriteAssetIdGrouped;
		
		protected bool 															isNew;
		protected int 															ranking;
		protected string 														categoryId;
		
		protected bool 															isOwned;

		/// <summary>
		/// Kept raw, so a negative value survives serialization even though RarityScore reads it as
		/// zero.
		/// </summary>
		protected int 															rarityScore;
		
		// ---------------------------------------
		// Constructors and build methods : 
		
		public SkinItem() : base() {
			
		}
		
		/// <summary>
		/// The bool from FromHashtable is ignored, so a null table leaves a default item.
		/// </summary>
		public SkinItem(Hashtable json) : this() {
			this.FromHashtable(json);
		}
		
		/// <summary>
		/// Copies the catalogue fields but not id or isOwned, so the item keeps its identity and
		/// ownership. isNew can only be switched on here: if this.isNew is true and update.isNew is
		/// false, it stays true. Fields are written directly, so no notification is dispatched.
		/// </summary>
		public void UpdateWithSkinItem(SkinItem update) {
			this.name = update.name;
			this.desc = update.desc;
			this.subtitle = update.subtitle;
			this.spriteAssetIdBig = update.spriteAssetIdBig;
			this.spriteAssetIdMedium = update.spriteAssetIdMedium;
			this.spriteAssetIdGrouped = update.spriteAssetIdGrouped;
			
			if(update.isNew == true) {
				this.isNew = true;
			}
			
			this.ranking = update.ranking;
			this.categoryId = update.categoryId;
			this.rarityScore = update.rarityScore;
			
			this.unlockingLevel = update.unlockingLevel;
		}
		
		// ---------------------------------------
		// Properties and accessors :
		
		public SpriteAssetID SpriteAssetIdBig {
			get {
				return this.spriteAssetIdBig;
			}
			set {
				this.spriteAssetIdBig = value;
			}
		}
		
		public SpriteAssetID SpriteAssetIdMedium {
			get {
				return this.spriteAssetIdMedium;
			}
			set {
				this.spriteAssetIdMedium = value;
			}
		}
		
		public SpriteAssetID SpriteAssetIdGrouped {
			get {
				return this.spriteAssetIdGrouped;
			}
			set {
				this.spriteAssetIdGrouped = value;
			}
		}
		
		public string CategoryId {
			get {
				return this.categoryId;
			}
			set {
				this.categoryId = value;
			}
		}
		
		public string Desc {
			get {
				return this.desc;
			}
			set {
				this.desc = value;
			}
		}
		
		public string Subtitle {
			get {
				return this.subtitle;
			}
			set {
				this.subtitle = value;
			}
		}
		
		public string Id {
			get {
				return this.id;
			}
			set {
				this.id = value;
			}
		}
		
		public bool IsOwned {
			get {
				return this.isOwned;
			}
			// CHANGE is dispatched on every set, even when the value is unchanged, and before
			// isUnlocked is set, so gaining ownership of a locked item also unlocks it.
			set {
				this.isOwned = value;
				this.DispatchNotif(new Notif(Notif.CHANGE));
				
				if(value && this.IsLocked == true) {
					this.isUnlocked = true;
				}
			}
		}

		/// <summary>
		/// Builds a new GainLoss on each read, an addition whose amount is the price dbManager
		/// gives for this item's category.
		/// </summary>
		public GainLoss AlternativeGain {
			get {
				return new GainLoss("state.StrongCurrency", GainLossOperation.ADDITION, false, dbManager.GetSkinGenerationSimPrice (CategoryId) );
			}
		}
		
		public string Name {
			get {
				return this.name;
			}
			set {
				this.name = value;
			}
		}
		
		public override string ToString() {
			return this.Name;
		}
		
		public bool IsNew {
			get {
				return this.isNew;
			}
			// Notifies only on a real change, so setting the same value twice dispatches
			// ON_NEW_CHANGED once.
			set {
				if(this.isNew == value) {
					return;
				}
				this.isNew = value;
				this.DispatchNotif(new Notif(ON_NEW_CHANGED));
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
		
		public List<AnchorId> AnchorIds {
			get {
				return SkinItem.GetAnchorIds(categoryId);
			}
		}
		
		/// <summary>
		/// The eye category maps to two anchors (EyeL and EyeR). Accessory, unknown and null
		/// categories match no case and return an empty list.
		/// </summary>
		public static List<AnchorId> GetAnchorIds(string fromCategId) {
			List<AnchorId> anchors = new List<AnchorId>();
			switch(fromCategId) {
					case SKIN_CATEG_HAIR :
					anchors.Add(AnchorId.Hair);
					break;
					case SKIN_CATEG_EYE :
					anchors.Add(AnchorId.EyeL);
					anchors.Add(AnchorId.EyeR);
					break;
					case SKIN_CATEG_NOSE :
					anchors.Add(AnchorId.Nose);
					break;
					case SKIN_CATEG_MOUTH :
					anchors.Add(AnchorId.Mouth);
					break;
					case SKIN_CATEG_BG :
					anchors.Add(AnchorId.Skin);
					break;
			}
			return anchors;
		}

		public int RarityScore {
			get {
				// Clamps negatives for readers, e.g. a stored -3 reads as 0 while 7 reads as 7.
				return this.rarityScore > 0 ? this.rarityScore : 0;
			}
			set {
				this.rarityScore = value;
			}
		}

		// ---------------------------------------
		// Json methods : 
		
		private IStringToObject												jsonParser {
			// Read from the scene on every access, so JSON methods need MainScene.Scene to be set.
			get {
				return MainScene.Scene.JsonParser;
			}
		}
		
		public string 				ToJson() {
			return this.jsonParser.EncodeHashtable(this.ToHashtable());
		}
		
		public bool 				FromJson(string json) {
			return this.FromHashtable(this.jsonParser.DecodeToHashtable(json));
		}
	
		public Hashtable			ToHashtable() {
			Hashtable json = new Hashtable();
			json.Add("name", this.name);
			json.Add("desc", this.desc);
			json.Add("subtitle", this.subtitle);
			json.Add("id", this.id);
			json.Add("categoryId", this.categoryId);
			json.Add("isNew", this.isNew);
			json.Add("isOwned", this.isOwned);
			json.Add("ranking", this.ranking);
			json.Add("rarityScore", this.rarityScore);
			if(this.spriteAssetIdBig != null) {
				json.Add("spriteAssetIdBig", this.spriteAssetIdBig.ToHashtable());
			}
			if(this.spriteAssetIdMedium != null) {
				json.Add("spriteAssetIdMedium", this.spriteAssetIdMedium.ToHashtable());
			}
			if(this.spriteAssetIdGrouped != null) {
				json.Add("spriteAssetIdGrouped", this.spriteAssetIdGrouped.ToHashtable());
			}
			return json;
		}
	
		/// <summary>
		/// Missing string keys become null and missing numbers become 0 through Convert.ToInt32. A
		/// missing isNew or isOwned fails on the bool unboxing cast. Sprite references whose keys
		/// are absent keep their previous values instead of being cleared.
		/// </summary>
		public bool FromHashtable(Hashtable ht) {
			if(ht == null) {
				return false;
			}
			this.name = (string)ht["name"];
			this.desc = (string)ht["desc"];
			this.subtitle = (string)ht["subtitle"];
			this.id = (string)ht["id"];
			this.categoryId = (string)ht["categoryId"];
			this.isNew = (bool)ht["isNew"];
			this.isOwned = (bool)ht["isOwned"];
			this.ranking = Convert.ToInt32(ht["ranking"]);
			this.rarityScore = Convert.ToInt32(ht["rarityScore"]);
			
			if(ht["spriteAssetIdBig"] != null) {
				this.spriteAssetIdBig = new SpriteAssetID((Hashtable)ht["spriteAssetIdBig"]);
			}
			if(ht["spriteAssetIdMedium"] != null) {
				this.spriteAssetIdMedium = new SpriteAssetID((Hashtable)ht["spriteAssetIdMedium"]);
			}
			if(ht["spriteAssetIdGrouped"] != null) {
				this.spriteAssetIdGrouped = new SpriteAssetID((Hashtable)ht["spriteAssetIdGrouped"]);
			}

			// Absent ulvl means no unlocking level, stored as 0.
			this.unlockingLevel = (ht["ulvl"] == null ? 0 : Convert.ToInt32(ht["ulvl"]));
			return true;
		}
		
		public bool 				FromServerJson(string json) {
			return this.FromServerHashtable(this.jsonParser.DecodeToHashtable(json));
		}
		
		/// <summary>
		/// Reads only id, cat, ra, rs, ulvl and an optional grouped sprite name; name, desc,
		/// subtitle, isNew and isOwned are left untouched. The sprite references are always rebuilt
		/// from the id, e.g. id "h1" gives ("normal","h1_big") and ("h1_medium","h1_medium").
		/// </summary>
		public bool					FromServerHashtable(Hashtable ht) {
			if(ht == null) {
				return false;
			}
			this.id = (string)ht["id"];
			
			this.categoryId = (string)ht["cat"];
			this.ranking = Convert.ToInt32(ht["ra"]);
			this.rarityScore = Convert.ToInt32(ht["rs"]);
			this.spriteAssetIdBig = new SpriteAssetID("normal", id + "_big");
			this.spriteAssetIdMedium = new SpriteAssetID(id + "_medium", id + "_medium");
			// The value is cast to string, so a non-string value here throws.
			if((string)ht["spriteAssetIdGrouped"] != null) {
				this.spriteAssetIdGrouped = new SpriteAssetID(id + "_medium", (string)ht["spriteAssetIdGrouped"]);
			} else {
				// Default grouped sprite per category, e.g. cat "hair" gives
				// "skin_hair_grouped_1".
				this.spriteAssetIdGrouped = new SpriteAssetID(id + "_medium", "skin_" + this.categoryId + "_grouped_1");
			}

			// ulvl is unboxed as a double, as JSON parsers typically decode numbers, so a boxed
			// int here would throw InvalidCastException.
			this.unlockingLevel = (ht["ulvl"] == null ? 0 : Convert.ToInt32((double)ht["ulvl"]));
			return true;
		}
		
		public string				ToServerJson() {
			return this.jsonParser.EncodeHashtable(this.ToServerHashtable());
		}

		/// <summary>
		/// The inverse of FromServerHashtable, with the server keys.
		/// </summary>
		public Hashtable			ToServerHashtable() {
			// Writes only the second value of the grouped reference (its AssetID), which
			// FromServerHashtable reads back under the same key.
			Hashtable ht = new Hashtable();
			ht.Add("id", this.id);
			ht.Add("cat", this.categoryId);
			ht.Add("ra", this.ranking);
			ht.Add("rs", this.rarityScore);
			ht.Add("ulvl", this.unlockingLevel);
			if(this.spriteAssetIdGrouped != null) {
				ht.Add("spriteAssetIdGrouped", this.spriteAssetIdGrouped.AssetID);
			}
			return ht;
		}
		
		/// <summary>
		/// Logs the message with a "SkinItem : " prefix on a fixed named debug channel.
		/// </summary>
		public void debug(string m) {
			DebugUtils.Channel ("jordan").Log ("SkinItem : " + m);
		}
	}

}
