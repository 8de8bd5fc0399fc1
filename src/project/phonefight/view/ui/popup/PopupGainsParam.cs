/*
 * Holds the data for a gains popup: a kind (level-up, mission or fight), a title, a message and a
 * list of collectable gains, plus the level, mission or fight they came from. Setting LevelID,
 * MissionID or Fight fills the kind and the displayed fields from game data reached through
 * MainScene.Scene, so those managers must be ready when the setters run. ToHashtable and
 * FromHashtable move the object to and from a Hashtable, and the string constructor goes through
 * FromJson.
 */
using com.nordevo.project.phonefight.model.missions;
using com.nordevo.project.phonefight.model.user;
using com.nordevo.project.phonefight.model.user.dto;
using System.Collections.Generic;
using com.nordevo.project.phonefight.view.ui.afterfight;
using com.nordevo.project.phonefight.view.ui.popup;
using com.nordevo.fw.unity.collections.pools;
using com.nordevo.project.phonefight.model.gainandloss;
using UnityEngine;
using com.nordevo.project.phonefight.model.db;
using com.nordevo.project.phonefight.model.level;
using System.Collections;
using com.nordevo.project.phonefight.model.fights.dto;
namespace com.nordevo.project.phonefight.view.ui.popup{
	public class PopupGainsParam : PopupParam
	{
		/// <summary>
		/// String constants for PopupType; DEFAULT is the empty string, the same value initValues
		/// sets.
		/// </summary>
		public class PopupGainsType{
			public const string DEFAULT = "";
			public const string LEVELUP = "levelup";
			public const string MISSION = "mission";
			public const string FIGHT = "fight";
		}
		
		protected string popupType;
		protected List<CollectableGain> gains;
	
		protected string title;
		protected string message;
		
		protected string levelId;
		protected LevelUpPushData levelUpPushes;
		
		protected string missionId;
		
		protected Fight fight;
		
		protected AfterFightUIParam afterFightParam;
		
		protected bool doNotCollect;
		
		public PopupGainsParam(){
			initValues();
		}
		
		public PopupGainsParam(Hashtable jsParam){
			initValues();
			FromHashtable(jsParam);
		}
		
		public PopupGainsParam(string jsParam){
			initValues();
			FromJson(jsParam);
		}
		
		/// <summary>
		/// Called first by every constructor, before any parsing; it resets only the display fields
		/// and leaves the level, mission and fight references untouched.
		/// </summary>
		public virtual void initValues(){
			title = string.Empty;
			message = string.Empty;
			gains = null;
			popupType = string.Empty;
			doNotCollect = false;
		}
		
		private MissionsManager missionManager{
			get{
				return MainScene.Scene.MissionsManager;
			}
		}
		
		private MobiState mobiState {
			get {
				return MainScene.Scene.MobiManager.MobiState;
			}
		}
		
		private DbManager dbManager {
			get {
				return MainScene.Scene.DbManager;
			}
		}
		
		public string PopupType {
			get{
				return popupType;
			}
			
			set {
				popupType = value;
			}
		}
		
		public IMission Mission {
			get {
				return missionManager.GetMission(missionId);
			}
		}
		
		/// <summary>
		/// Resolves levelId to a Level on each read. For a level-up popup it prefers the player's
		/// achieved level when its Index equals the parsed id; otherwise it looks the id up in the
		/// database. Example: levelId "7" with an achieved level of index 7 returns that object,
		/// while index 6 falls through to GetLevel(7). Convert.ToInt32 gives 0 for a null id and
		/// throws on non-numeric text.
		/// </summary>
		public Level Level {
			get{
				Level levelFromDb = null;
				int levelInt = System.Convert.ToInt32(levelId);
				if(popupType == "levelup")
				{
					levelFromDb = mobiState.AchievedLevel;
				}
				if(levelFromDb == null || levelFromDb.Index != levelInt)
				{
					levelFromDb = dbManager.GetLevel(levelInt);
				}
				return levelFromDb;
			}
		}
		
		public LevelUpPushData LevelUpPushes
		{
			get { return levelUpPushes; }
			set { levelUpPushes = value; }
		}

		
		public string Title {
			get {
				return title;
			}
			set {
				title = value;
			}
		}
		
		public bool DoNotCollect {
			get {
				return doNotCollect;
			}
			set {
				doNotCollect = value;
			}
		}
		
		public List<CollectableGain> Gains {
			get{
				return gains;
			}
			set{
				gains = value;
			}
		}
		
		public string Message {
			get {
				return message;
			}
			set {
				message = value;
			}
		}
		
		public string LevelID{
			get{
				return levelId;
			}
			
			set{
				levelId = value;
				// The kind is set before Level is read so the lookup can use the achieved level;
				// Level is then resolved again for each of the three fields it fills.
				popupType = PopupGainsType.LEVELUP;
				title = Level.Name;
				gains = Level.CollectableGains;
				message = Level.Desc;
			}
		}
		
		public string MissionID{
			get{
				return missionId;
			}
			set {
				missionId = value;
				popupType = PopupGainsType.MISSION;
				// Mission is fetched from the missions manager anew for each of these reads.
				gains = Mission.CollectableGains;
				title = Mission.Name;
				message = Mission.Desc;
			}
		}
		
		public Fight Fight{
			get {
				// Falls back to the currently selected fight and caches it, so later reads return
				// the same object even if the selection changes.
				if(fight == null)
					fight = MainScene.Scene.FightsManager.SelectedFight;
				return fight;
			}
			set {
				fight = value;
				popupType = PopupGainsType.FIGHT;
				// Only the gains are derived here; title and message keep their current values.
				SetGainsFromGainLossList(fight.Gains);
			}
		}
		
		public AfterFightUIParam AfterFightParam {
			get {
				return afterFightParam;
			}
			set {
				afterFightParam = value;
			}
		}
		
		/// <summary>
		/// Wraps each GainLoss in a new CollectableGain and replaces the list with them. A null
		/// input leaves the current gains untouched, and an empty one gives an empty list.
		/// </summary>
		public void SetGainsFromGainLossList(List<GainLoss> gs)
		{
			if(gs == null) return;
			int len = gs.Count;
			Gains = new List<CollectableGain>();
			for(int i=0; i<len; i++)
			{
				CollectableGain cg = new CollectableGain();
				cg.Gain = gs[i];
				Gains.Add(cg);
			}
		}
		
		#region implemented abstract members of JsParam
		
		public override Hashtable ToHashtable ()
		{
			Hashtable h = new Hashtable();
			h = base.ToHashtable();
			// MissionID and LevelID are written even when null, so both keys are always present in
			// the table.
			h.Add("PopupType",PopupType); 
			h.Add("MissionID",MissionID); 
			h.Add("LevelID",LevelID); 
			h.Add ("DoNotCollect",DoNotCollect);
			ArrayList gainList = new ArrayList();
			// A null gains list is written as an empty ArrayList.
			if(gains != null)
			{
				int gainLen = gains.Count;
				for(int gainI = 0; gainI<gainLen;gainI++) {					
					gainList.Add(gains[gainI].ToHashtable());
				}
			}
			h.Add("Gains",gainList);
			return h;
		}

		/// <summary>
		/// Order matters here. MissionID and then LevelID, when present, go through their setters,
		/// and each overwrites PopupType, title, message and gains. The serialized PopupType is set
		/// after them and the gains list is rebuilt last from the "Gains" entry, so serialized
		/// values win over the derived ones.
		/// </summary>
		public override bool FromHashtable (Hashtable ht)
		{
			if(ht == null) return false;
			base.FromHashtable(ht);
			if(ht["MissionID"] != null) MissionID = (string)ht["MissionID"];
			if(ht["LevelID"] != null) LevelID = (string)ht["LevelID"];
			if(ht["PopupType"] != null) PopupType = (string)ht["PopupType"];
			// These casts throw if the table holds a value of another type, such as a number under
			// DoNotCollect.
			if(ht["DoNotCollect"] != null) DoNotCollect = (bool)ht["DoNotCollect"];
			// With no Gains entry, gains ends as an empty list rather than null, dropping whatever
			// the setters derived.
			gains = new List<CollectableGain>();
			if(ht["Gains"] != null)
			{
				ArrayList gainList = (ArrayList)ht["Gains"];
				for(int gainInd = 0, gainLen = gainList.Count; gainInd< gainLen; gainInd++)
				{
					gains.Add (new CollectableGain((Hashtable)gainList[gainInd]));
				}
			}
			return true;
		}
		
		#endregion

	}
}
