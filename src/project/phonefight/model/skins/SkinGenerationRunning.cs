/*
 * Tracks one timed skin generation for a skin category, started at applyDate. It is stored through
 * a hashtable or JSON form. Init starts a countdown whose duration comes from the database when
 * none is stored. It registers this object with the SkillsManager as a skill launcher and destroys
 * the object right away if the time has already run out. When the countdown ends, or on an earlier
 * Destroy, it dispatches ON_GENERATION_END and then ON_DESTROY. Its price is a StrongCurrency cost
 * taken from the database.
 */
using System;
using System.Collections;
using com.nordevo.fw.unity.@file;
using com.nordevo.fw.unity.notif;
using com.nordevo.fw.unity.utils;
using com.nordevo.fw.unity.utils.parsing;
using com.nordevo.project.phonefight.model.common.news;
using com.nordevo.project.phonefight.model.common.rank;
using com.nordevo.project.phonefight.model.gainandloss;
using com.nordevo.project.phonefight.model.purchase;
using com.nordevo.project.phonefight.model.skills;
using com.nordevo.project.phonefight.model.time;
using com.nordevo.project.phonefight.model.user;
using com.nordevo.project.phonefight.model.db;

namespace com.nordevo.project.phonefight.model.skins
{
	public class SkinGenerationRunning : NotifDispatcher, IDestroyable, IJsonable, INew, IRankable, IPurchasable, ISkillLauncher
	{

		#region Notifs
		public const string ON_GENERATION_END = "ON_SKIN_GENERATION_END";
		public const string ON_DESTROY = "ON_SKIN_GENERATION_DESTROY";
		#endregion

		#region Object properties
		protected DateTime applyDate;
		protected string skinCateg;
		protected string skillId;
		
		protected TimeSpan duration = TimeSpan.Zero;
		/// <summary>
		/// -1 means no chance captured yet; Init then takes the current TryLuck.
		/// </summary>
		protected int onLaunchChance = -1;

		
		/// <summary>
		/// Created only in Init; methods that read it need Init to have run.
		/// </summary>
		protected BasicCountdown cd;
		
		protected bool isInit = false;
		protected bool isDestroyed = false;
		
		protected GainLoss price;
		
		#endregion		


		public SkinGenerationRunning(string json)
		{
			FromJson(json);
		}
		
		public SkinGenerationRunning(Hashtable ht)
		{
			FromHashtable(ht);
		}

		public SkinGenerationRunning()
		{
			
		}
		
		public SkinGenerationRunning(DateTime applyDate, string skinCateg)
		{
			this.applyDate = applyDate;
			this.skinCateg = skinCateg;
		}

		
		#region IJsonable implementation
		private IStringToObject jsonParser
		{
			get
			{
				return StringToObjectFactory.DefaultJsonParser;
			}
		}

		public string ToJson ()
		{
			return jsonParser.EncodeHashtable(ToHashtable());
		}

		public bool FromJson (string json)
		{
			return FromHashtable(jsonParser.DecodeToHashtable(json));
		}

		public Hashtable ToHashtable ()
		{

			Hashtable ht = new Hashtable();
			ht.Add("skinCateg", skinCateg);
			ht.Add("skillId", skillId);
			ht.Add("onLaunchChance", onLaunchChance);
			ht.Add("applyDate", NativeObjectsParsingHelper.FromDateTime(applyDate));
			ht.Add("duration",NativeObjectsParsingHelper.FromTimeSpan(duration));
			return ht;
		}

		public bool FromHashtable (Hashtable ht)
		{

			// Each missing key, or a null table, gets a default: empty category and skill id, the
			// current time, zero duration and chance -1.
			this.skinCateg = (ht != null && ht["skinCateg"] != null) ? ((string)ht["skinCateg"]) : string.Empty;
			this.applyDate = (ht != null && ht["applyDate"] != null) ? NativeObjectsParsingHelper.ToDateTime((Hashtable)ht["applyDate"]) : DateTime.Now;
			this.duration = (ht != null && ht["duration"] != null) ? NativeObjectsParsingHelper.ToTimeSpan((Hashtable)ht["duration"]) : TimeSpan.Zero;
			this.skillId = (ht != null && ht["skillId"] != null) ? ((string)ht["skillId"]) : string.Empty;
			this.onLaunchChance = (ht != null && ht["onLaunchChance"] != null) ? Convert.ToInt32(ht["onLaunchChance"]) : -1;

			return true;
		}
		#endregion


		
		/// <summary>
		/// Idempotent; a second call does nothing.
		/// </summary>
		public void Init()
		{
			if(isInit) return;
			if(onLaunchChance < 0)
			{
				onLaunchChance = mobiState.TryLuck;
			}
			cd = new BasicCountdown(applyDate, getDuration());
			cd.AddNotifListener ("onEndCountdown", onEndCountdown);
			// A stored skill id wins; an empty one falls back to the skill that the database links
			// to the category.
			string validSkillId = (skillId != null && skillId.Length > 0) ? skillId : dbManager.GetSkinGenerationSkillId(skinCateg);
			if(validSkillId != null)
			{
				skillsManager.RegisterSkillLauncher(validSkillId, this);
			}
			// Destroys immediately when the countdown is already at zero, as with a generation
			// loaded after it expired.
			checkDestroy();
			isInit = true;
		}

		public TimeSpan GetRemainingTime()
		{
			// Before Init there is no countdown, so it logs an error and reports the largest
			// possible span.
			if(!isInit)
			{
				DebugMM.BEN.LogError("SkinGenerationRunning.GetRemainingTime() isInit = false !");
				return TimeSpan.MaxValue;
			}
			return cd.GetRemaingTime ();
		}
		
		#region properties
		
		public string SkinCateg
		{
			get {return skinCateg;}
		}
		
		
		/// <summary>
		/// Averages the current luck with the luck captured at launch; Math.Round rounds halves to
		/// even, so 40 and 55 give 47.5 and then 48.
		/// </summary>
		public int GetCurrentChance()
		{
			return (int) Math.Round( ( mobiState.TryLuck + onLaunchChance) * 0.5);
		}
		#endregion

		#region ISkillLauncher implementation

		public string SkillLauncherUniqueID
		{
			// One id per category, so SkillsManager keeps one running entry per skill and
			// category.
			get{ return "SkinLab_"+skinCateg;}
		}
		
		public DateTime SkillLaunchDate
		{
			get
			{
				return this.applyDate;
			}
		}
		
		public TimeSpan SkillRunDuration
		{
			get
			{
				return this.getDuration();
			}
		}



		public SpriteAssetID SkillGainSourcePictoId
		{
			get
			{
				return skinManager.GetSpriteAssetIdForCateg(skinCateg);
			}
		}

		public string SkillGainSourceLabel
		{
			get
			{
				return skinManager.GetSkinLabNameForCateg(skinCateg);
			}
		}

		public bool IsDestroyed{ get{return isDestroyed;} }
		
		#endregion
		
		#region handlers
		private void onEndCountdown(Notif n)
		{
			DispatchNotif(new Notif(SkinGenerationRunning.ON_GENERATION_END));
			checkDestroy();
		}
		
		/*returns true if was destroyed*/
		private bool checkDestroy()
		{
			// Only a countdown at exactly zero triggers destruction.
			if(cd.GetRemaingTime () != TimeSpan.Zero) return false;
			
			Destroy();
			return true;
		}
		#endregion
		
		#region IDestroyable implementation
		public override void Destroy ()
		{
			// An early destroy still announces the end, so listeners see ON_GENERATION_END on both
			// paths.
			if(cd.GetRemaingTime () != TimeSpan.Zero)
			{
				DispatchNotif(new Notif(SkinGenerationRunning.ON_GENERATION_END));
			}
			DispatchNotif(new Notif(SkinGenerationRunning.ON_DESTROY));

			cd.RemoveNotifListener ("onEndCountdown", onEndCountdown);
			
			cd.Destroy ();
			// Listeners are removed only after both notifs have been dispatched, so they still
			// receive them.
			RemoveAllNotif ();
			this.isDestroyed = true;
			
			base.Destroy ();
		}
		#endregion
		
		#region IPurchasable implementation
		
		public IPrice Price {
			get {
				
				// Built once and cached: a database value of 0 is raised to 1, then negated to -1
				// so that the addition takes currency away.
				if(price == null)
				{
					int chance = dbManager.GetSkinGenerationSimPrice(skinCateg);
					chance = Math.Max(chance, 1);
					chance *= -1;
					price = new GainLoss("state.StrongCurrency", GainLossOperation.ADDITION, false, chance );
				}
				return price;
			}
			set {
			}
		}
		
		public IPrice PromoPrice {
			get {
				return null;
			}
			set {
			}
		}
		
		public string PromoString {
			get {
				return null;
			}
		}
		
		public bool IsPromo {
			get {
				return false;
			}
		}
		
		public bool IsDirectPurchase {
			get {
				return false;
			}
		}
		
		#endregion

		#region IRankable implementation
		
		public int Ranking {
			get {
				return 0;
			}
			set {
			}
		}
		
		#endregion
		
		#region INew implementation
		
		public bool IsNew {
			get {
				return false;
			}
			set {
			}
		}
		
		#endregion
		
		#region tools

		private TimeSpan getDuration()
		{
			// A zero or negative duration means none was stored, so the category's duration is
			// read from the database and cached.
			if(this.duration.TotalMilliseconds <= 0)
			{
				this.duration = dbManager.GetSkinGenerationDuration(skinCateg);
			}
			return duration;		
		}		
		#endregion
		
		private DbManager dbManager
		{
			get
			{
				return MainScene.Scene.DbManager;
			}
		}
		
		private SkinManager skinManager
		{
			get
			{
				return MainScene.Scene.SkinManager;
			}
		}

		private SkillsManager skillsManager{
			get{
				return MainScene.Scene.SkillsManager;
			}
		}

		private MobiState mobiState
		{
			get
			{
				return MainScene.Scene.MobiManager.MobiState;
			}
		}
		
	}
}
