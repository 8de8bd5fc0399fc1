/*
 * Holds one care action's definition: display data, need type, durations, price, gains at launch
 * and at end, level limits and optional skill. It is filled from a hashtable or JSON and written
 * back the same way, and the server methods reuse that format. Some getters read live game state
 * through MainScene: IsLocked and IsNew use the player state, IsListable uses the managers, and
 * ApplyPercentage uses game settings. ApplyPercentage is computed once and cached. Setting
 * HundredPercentTotalSeconds or calling UpdateDataWithCareAction clears the cache so the next read
 * recomputes it.
 */
using System;
using System.Security;
using System.Collections;
using System.Collections.Generic;
using com.nordevo.fw.unity.notif;
using com.nordevo.fw.unity.utils;
using com.nordevo.fw.unity.utils.parsing;
using com.nordevo.fw.unity.@file;
using com.nordevo.project.phonefight.model.purchase;
using com.nordevo.project.phonefight.model.gainandloss;
using com.nordevo.project.phonefight.model.time;
using com.nordevo.project.phonefight.model.common.lockable;
using com.nordevo.project.phonefight.model.common.news;
using com.nordevo.project.phonefight.model.common.prompt;
using com.nordevo.project.phonefight.model.common.rank;
using com.nordevo.project.phonefight.model.skills;
using com.nordevo.project.phonefight.notif;
using com.nordevo.project.phonefight.utils;

namespace com.nordevo.project.phonefight.model.care {

	public class CareActionDto : ByLevelUnlockable, IJsonable, IServerJsonable, INew, IPromptable, IRankable, IPurchasable
	{
		public enum InGameCareActionType { None, BatteryLevel, Caress, SendKiss, SendEnergy, SendGift, CoverDistance1, CoverDistance2, CoverDistance3, CoverDistance4, CoverDistance5, CoverDistance6, CoverDistance7, CoverDistance8, ShareStatus, APNS, ChangeName, LikeUs, RateApp, Poke, Sleep }
		
		public const string CARE_ACTION_ID_DOWNLOAD_APP = "78";
		public const string CARE_ACTION_ID_WATCH_VIDEO = "54";

		protected string id;
		
		protected string name;
		protected string desc;
		protected string subtitle;
		protected SpriteAssetID spriteAssetId;
		
		protected CareNeed.Type needType;
		
		protected TimeSpan unavailabilityDuration;
		protected TimeSpan applyDuration;
		
		protected IPrice price;
		
		protected bool isListable;
		
		protected InGameCareActionType inGameType = InGameCareActionType.None;
		
		protected List<GainLoss> gainsLaunch;
		protected List<GainLoss> gainsEnd;

		/// <summary>
		/// Zero means the action never becomes unavailable because of level. IsLocked only checks
		/// this limit when it is positive.
		/// </summary>
		protected int levelWhichBecomesUnavailable = 0;
		
		protected int wonXp;

		protected string jsonString;
		
		protected string skillId;

		protected int forcedApplyPerc;

		protected bool isDirectPurchase = true;

		#region Constructors

		public CareActionDto() {}

		public CareActionDto(Hashtable json) 
		{
			FromHashtable(json);
		}
		
		public CareActionDto(string stringJson) 
		{
			FromJson(stringJson);
		}

		#endregion
		
		#region data methods
		
		public CareNeed.Type NeedType {get {return needType;}}
		
		public string ID { get { return id;} }
		
		public TimeSpan UnavailabilityDuration { get { return unavailabilityDuration; } }
		public TimeSpan ApplyDuration { get { return applyDuration; } }
		
		public string SkillId { get {return skillId;} }
		/// <summary>
		/// Null and empty both count as having no skill. CareActionRunning uses this to decide
		/// whether to register itself as a skill launcher.
		/// </summary>
		public bool HasSkill { get { return (skillId != null && skillId.Length > 0); } }
		
		public SpriteAssetID SpriteAssetID { get {return spriteAssetId;} }
		
		public InGameCareActionType InGameType { get {return inGameType;} }
		public bool IsInGameCareAction { get {return InGameType != InGameCareActionType.None;} }
		
		/// <summary>
		/// Checks run in order and the first one that decides wins. A false isListable flag hides
		/// the action outright. In-game actions are then decided entirely by the manager, so the
		/// video check below never applies to them. Other actions are hidden only when their price
		/// is a video and videos are currently invisible.
		/// </summary>
		public bool IsListable
		{
			get {
				if (! isListable) {
					return false;
				}
				
				if (IsInGameCareAction)
				{
					return MainScene.Scene.CareActionsManager.IsInGameActionListable(this);
				}
				
				if (Price is WatchVideoPrice && MainScene.Scene.VideoCohortsManager.IsVideoInvisible)
				{
					return false;
				}
				
				return true;
			}
		}
		
		public List<GainLoss> GainsLaunch { get { return gainsLaunch; }}
		public List<GainLoss> GainsEnd { get { return gainsEnd; }}
		
		public string JsonString { get {return jsonString ;} }
		
		public int WonXP { get { return wonXp; } }
		public int LevelWhichBecomesUnavailable { get { return levelWhichBecomesUnavailable; } }
		#endregion

		#region cared methods
		
		private string language { get { return MainScene.Scene.Config.Language; } }

		private int hundredPercentTotalSeconds = -1;
		/// <summary>
		/// Write-only denominator for ApplyPercentage. The cache is cleared only when the value
		/// really changes, so setting the same value again keeps the cached percentage.
		/// </summary>
		public int HundredPercentTotalSeconds
		{	
			set {
				if (hundredPercentTotalSeconds == value) { return; }
				
				hundredPercentTotalSeconds = value;
				applyPercentage = -1;
			}
		}
		
		
		public bool HasForcedApplyPercentage { get { return forcedApplyPerc > 0; } }
		
		private int applyPercentage = -1;
		/// <summary>
		/// A positive forced value always wins. Otherwise the result is applyDuration seconds
		/// divided by the 100% seconds, scaled by the MaxPercentForTotalSeconds setting, rounded
		/// and floored at 1. Example: 1800 s over 3600 s with a setting of 100 gives 0.5 × 100 =
		/// 50. A zero or negative ratio yields 1.
		/// </summary>
		public int ApplyPercentage
		{
			get
			{
				if (HasForcedApplyPercentage)
				{
					return forcedApplyPerc;
				}
				
				if (applyPercentage < 0)
				{
					double dRes = (double)ApplyDuration.TotalSeconds / Convert.ToDouble(hundredPercentTotalSeconds);
					dRes = dRes * MainScene.Scene.DbManager.GameSettings.GetDouble("MaxPercentForTotalSeconds");
					
					// Math.Round with no mode uses banker's rounding, so 2.5 becomes 2 and 3.5
					// becomes 4.
					applyPercentage = Convert.ToInt32(Math.Max(Math.Round(dRes, 0), 1));
				}
				return applyPercentage;
			}
		}
		
		/// <summary>
		/// Refreshes this instance in place from a newer definition, so existing references to it
		/// keep working. id, needType and inGameType are not copied. The gain lists and price are
		/// shared by reference with caUpdate, not cloned. The cached percentage is reset because
		/// applyDuration and forcedApplyPerc may have changed.
		/// </summary>
		public void UpdateDataWithCareAction(CareActionDto caUpdate)
		{
			name = caUpdate.name;
			desc = caUpdate.desc;
			subtitle = caUpdate.subtitle;
			spriteAssetId = caUpdate.spriteAssetId;

			unavailabilityDuration = caUpdate.unavailabilityDuration;
			applyDuration = caUpdate.applyDuration;
			price = caUpdate.price;
			isListable = caUpdate.isListable;
			gainsLaunch = caUpdate.gainsLaunch;
			gainsEnd = caUpdate.gainsEnd;
			levelWhichBecomesUnavailable = caUpdate.levelWhichBecomesUnavailable;
			
			forcedApplyPerc = caUpdate.forcedApplyPerc;

			wonXp = caUpdate.wonXp;
			jsonString = caUpdate.jsonString;
			skillId = caUpdate.skillId;
			
			unlockingLevel = caUpdate.unlockingLevel;

			isDirectPurchase = caUpdate.isDirectPurchase;

			applyPercentage = -1;
		}
		
		#endregion

		#region lockable methods and vars

		private int overridenUnlockingLevel = -1;
			
		/// <summary>
		/// Without player state the action counts as unlocked. A positive
		/// levelWhichBecomesUnavailable that the player has passed locks the action even above
		/// unlockingLevel. For example, with limit 5 and level 6 it is locked. Otherwise reaching
		/// unlockingLevel unlocks it, and below that level the explicit isUnlocked flag decides.
		/// </summary>
		public override bool IsLocked
		{
			get {
				if (mobiState == null) {
					return false;
				}
			
				if (levelWhichBecomesUnavailable > 0 && mobiState.LevelIndex > levelWhichBecomesUnavailable)
				{
					
					return true;
				}
				
				if (mobiState.LevelIndex >= unlockingLevel) {
					return false;
				}

				return !isUnlocked;
			}
			set {
				base.IsLocked = value;
			}
		}
		
		/// <summary>
		/// Hides the base property with new, not override. The override value is only seen through
		/// a CareActionDto reference, and a base-typed reference still gets the base value.
		/// Negative values disable the override. RealUnlockingLevelIndex always bypasses it.
		/// </summary>
		public new int UnlockingLevelIndex
		{
			get
			{
				if (overridenUnlockingLevel >= 0) {
					return overridenUnlockingLevel;
				}
				
				return base.UnlockingLevelIndex;
			}
			set {
				overridenUnlockingLevel = value;
			}
		}

		public int RealUnlockingLevelIndex
		{
			get
			{
				return base.UnlockingLevelIndex;
			}
		}
		
		#endregion
		#region market's methods & vars

		/// <summary>
		/// Builds a new GainLoss on every read that adds applyDuration, in minutes, to the target
		/// of this action's need type.
		/// </summary>
		public GainLoss TimeGain { get {return new GainLoss(GainLossUtilities.GetGainTarget(needType), "Minutes", GainLossOperation.ADDITION, false, applyDuration.TotalMinutes);}	}
		
		public IPrice Price { get { return price; } set { price = value; } }
		
		#endregion

		#region new methods & vars
		
		/// <summary>
		/// An action already in the seen list is never new. Otherwise it is new only when the
		/// player is above level 2, unlocked it exactly at the current level, and is still below
		/// the LevelProgressDuringWhichItIsNew setting.
		/// </summary>
		public bool IsNew {
			get {
				if (mobiState.SeenActions.Contains(ID)) { return false; }

				return	(mobiState.LevelIndex > 2 
				         && 
				         unlockingLevel == mobiState.LevelIndex 
				         && 
				         mobiState.LevelProgress < dbManager.GameSettings.GetFloat("LevelProgressDuringWhichItIsNew")
				         );
			}
			// Only setting false changes state, by recording the ID as seen. Any value that
			// differs from the current result dispatches the change notification.
			set {
				if (IsNew == value) { return; }
				if (!value) { mobiState.AddSeenAction(ID); }
				DispatchNotif(new CareActionNotif("ON_CARE_ACTION_NEW_CHANGED")); }	}

		#endregion
		
		#region prompt methods & vars

		public bool IsPromo { get {return PromoPrice != null; } }
		
		#endregion

		#region rank methods & vars
		
		public int Ranking { get { return 0; } set {} }

		#endregion

		#region IPromo methods & vars

		public IPrice PromoPrice { get { return null; } set {} }
		public string PromoString {	get { return PurchaseUtilities.GetPromoPriceString(this); } }
		
		#endregion
		
		public bool IsDirectPurchase { get { return isDirectPurchase; } }

		#region static
		
		/// <summary>
		/// Matches the enum names exactly and is case-sensitive. Null or any unknown string falls
		/// back to FEEDING rather than failing.
		/// </summary>
		public static CareNeed.Type getNeedTypeFromString(string s)
		{
			if (s == CareNeed.Type.FEEDING.ToString())
			{
				return CareNeed.Type.FEEDING;
			}
			else if (s == CareNeed.Type.AFFECTION.ToString())
			{
				return CareNeed.Type.AFFECTION;
			}
			else if (s == CareNeed.Type.FUN.ToString())
			{
				return CareNeed.Type.FUN;
			}
			
			return CareNeed.Type.FEEDING;
		}
		
		/// <summary>
		/// Tries every enum name exactly. Null or an unknown string gives None, which makes the
		/// action a regular, non-in-game one.
		/// </summary>
		public static InGameCareActionType getInGameCareActionTypeFromString(string s)
		{
			foreach (InGameCareActionType type in Enum.GetValues(typeof(InGameCareActionType)))
			{
				if (s == type.ToString())
				{
					return type;
				}
			}
			
			return InGameCareActionType.None;
		}
		
		#endregion
		
		#region INotable
		
		public string Name { get {return MobiString.RuntimeString(name);} set {} }
		public string Desc { get {return desc;} set {} }
		public string Subtitle { get {return subtitle;} set {} }
		public SpriteAssetID SpriteAssetIdBig { get {return spriteAssetId;} set { spriteAssetId = value; } }
		public SpriteAssetID SpriteAssetIdMedium { get {return spriteAssetId;} set { spriteAssetId = value; } }
		public SpriteAssetID SpriteAssetIdGrouped { get {return spriteAssetId;} set { spriteAssetId = value; } }

		#endregion
		
		#region IJsonable
		private IStringToObject jsonParser { get { return MainScene.Scene.JsonParser; } }
		
		public string ToJson()
		{
			return jsonParser.EncodeHashtable(ToHashtable());
		}
		
		public bool FromJson(string jsonString)
		{
			return FromHashtable(jsonParser.DecodeToHashtable(jsonString));
		}
		
		#endregion
		#region itoable
		
		/// <summary>
		/// Optional keys are left out when they hold their default: subtitle when empty,
		/// directPurchase when true, jsonString when null, and spriteAssetId and price when null.
		/// FromHashtable restores the same defaults when a key is missing. Gain lists are always
		/// written, as empty arrays when null.
		/// </summary>
		public Hashtable ToHashtable()
		{
			Hashtable ht = new Hashtable();
			
			ht.Add("wonXp", wonXp);
			ht.Add("id", id);
			ht.Add("name", name);
			ht.Add("desc", desc);
			if (subtitle != null && subtitle.Length > 0) { ht.Add("subtitle", subtitle); }
			if (!isDirectPurchase) { ht.Add("directPurchase", false); }
			
			ht.Add("isListable", isListable);

			ht.Add("levelWhichBecomesUnavailable", levelWhichBecomesUnavailable);
			ht.Add("forcedApplyPerc", forcedApplyPerc);
			ht.Add("unlockingLevel", unlockingLevel);
			ht.Add("unavailabilityDuration", NativeObjectsParsingHelper.FromTimeSpan(unavailabilityDuration));
			ht.Add("applyDuration", NativeObjectsParsingHelper.FromTimeSpan(applyDuration));
			
			if (jsonString != null) { ht.Add("jsonString", jsonString); }
			
			ht.Add("skillId", skillId);
			
			ht.Add("needType", needType.ToString());

			// in game care action type
			ht.Add("inGameType", inGameType.ToString());
			
			if (spriteAssetId != null)
			{
				ht.Add("spriteAssetId", spriteAssetId.ToHashtable());
			}
			
			// gains launch
			var gainsLaunchAL = new ArrayList();
			if (gainsLaunch != null)
			{
				foreach (GainLoss gl in gainsLaunch)
				{
					gainsLaunchAL.Add(gl.ToHashtable());
				}
			}
			ht.Add("gainsLaunch", gainsLaunchAL);
			
			// gains end
			var gainsEndAL = new ArrayList();
			if (gainsEnd != null)
			{
				foreach (GainLoss gl in gainsEnd)
				{
					gainsEndAL.Add(gl.ToHashtable());
				}
			}
			ht.Add("gainsEnd", gainsEndAL);
			
			// price
			if (price != null)
			{
				ht.Add("price", PurchaseUtilities.GetPriceHashtable(price));
			}
			
			return ht;
		}		
		
		
		/// <summary>
		/// Returns false only for a null table; a missing key takes a default instead. jsonString,
		/// spriteAssetId, gainsLaunch, gainsEnd and price are assigned only when present, so
		/// reusing an instance keeps their old values. The casts expect the parser's types:
		/// strings, bools, hashtables, ArrayLists, and a boxed double for wonXp.
		/// </summary>
		public bool FromHashtable(Hashtable ht)
		{
			if (ht == null) {
				return false;
			}
			
			id = (string)ht["id"];
			wonXp = ht["wonXp"] == null ? 0 : Convert.ToInt32((double)ht["wonXp"]);
			name = ht["name"] == null ? "NO NAME" : (string)ht["name"];
			desc = ht["desc"] == null ? "NO DESC" : (string)ht["desc"];
			subtitle = ht["subtitle"] == null || ((string)ht["subtitle"]).Length == 0 ? null : (string)ht["subtitle"];
			
			// A missing key means a direct purchase. Only an explicit false turns it off, which
			// mirrors ToHashtable writing the key only when false.
			isDirectPurchase = ht["directPurchase"] == null || (bool)ht["directPurchase"];
			
			isListable = ht["isListable"] == null ? false : (bool)ht["isListable"];
			
			levelWhichBecomesUnavailable = ht["levelWhichBecomesUnavailable"] == null ? 0 : Convert.ToInt32(ht["levelWhichBecomesUnavailable"]);
			forcedApplyPerc = ht["forcedApplyPerc"] == null ? 0 : Convert.ToInt32(ht["forcedApplyPerc"]);
			// Convert.ToInt32 of a missing key returns 0, so the action is unlocked from the
			// start.
			unlockingLevel = Convert.ToInt32(ht["unlockingLevel"]);
			// On Android the download-app action always unlocks at level 2, whatever the data
			// says.
			if (id == CARE_ACTION_ID_DOWNLOAD_APP && MainScene.Scene.Config.EnvIsAndroid)
			{
				unlockingLevel = 2;
			}
			
			unavailabilityDuration = NativeObjectsParsingHelper.ToTimeSpan((Hashtable)ht["unavailabilityDuration"]);
			applyDuration = NativeObjectsParsingHelper.ToTimeSpan((Hashtable)ht["applyDuration"]);
			
			string s = (string)ht["jsonString"];
			if (s != null && s.Length > 0)
			{
				jsonString = s;
			}
			
			skillId = (string)ht["skillId"];
			
			needType = getNeedTypeFromString((string)ht["needType"]);
			inGameType = getInGameCareActionTypeFromString((string)ht["inGameType"]);
			
			if (ht["spriteAssetId"] != null)
			{
				spriteAssetId = new SpriteAssetID((Hashtable)ht["spriteAssetId"]);
			}
			
			// gains launch
			if (ht["gainsLaunch"] != null)
			{
				gainsLaunch = new List<GainLoss>();
				ArrayList gains = (ArrayList)ht["gainsLaunch"];
				int i, gainsMax = gains.Count;
				for (i=0; i<gainsMax; i++)
				{
					gainsLaunch.Add(new GainLoss((Hashtable)gains[i]));
				}
			}
			
			// gains end
			if (ht["gainsEnd"] != null)
			{
				gainsEnd = new List<GainLoss>();
				ArrayList gains = (ArrayList)ht["gainsEnd"];
				int i, gainsMax = gains.Count;

				for (i=0; i<gainsMax; i++)
				{
					gainsEnd.Add(new GainLoss((Hashtable)gains[i]));
				}
			}
			
			if (ht["price"] != null)
			{
				price = PurchaseUtilities.GetPrice((Hashtable)ht["price"]);
			}

			return true;
		}
		
		#endregion
		
		#region Json for server
		
		public bool FromServerJson(string json)
		{
			 return FromJson(json);
		}
		
		public bool FromServerHashtable(Hashtable ht)
		{
			return FromHashtable(ht);
		}
		
		public string ToServerJson()
		{
			return ToJson();
		}
		
		public Hashtable ToServerHashtable()
		{
			return ToHashtable();
		}
		
		#endregion
		
		private void debug(string m) { DebugUtils.Channel("jdoe").LogError("CareActionDto : " + ID.ToString() + " : " + m); }
	}
}
