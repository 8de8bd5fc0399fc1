using System;
using System.Collections;
using com.nordevo.fw.unity.model;
using com.nordevo.fw.unity.notif;
using com.nordevo.fw.unity.utils;
using com.nordevo.fw.unity.utils.parsing;
using com.nordevo.project.phonefight.model.time;
using com.nordevo.project.phonefight.model.skills;
using com.nordevo.project.phonefight.notif;
using com.nordevo.fw.unity.file;

namespace com.nordevo.project.phonefight.model.care {
	/// <summary>
	/// Tracks one launched care action from its apply date. Only actionId and applyDate are
	/// serialized, so Init must run after construction or loading. Init resolves the definition
	/// through CareActionsManager, starts an applying countdown and an unavailability countdown,
	/// and registers a skill launcher when the action has one. The object destroys itself once both
	/// countdowns reach zero. It checks on each countdown end, and also on the next frame after
	/// Init, so an entry loaded after both periods expired is removed.
	/// </summary>
	public class CareActionRunning : NotifDispatcher, IDestroyable, IJsonable, ISkillLauncher
	{
		private DateTime applyDate;
		private string actionId;
		
		private BasicCountdown unavailabilityCd;
		private BasicCountdown applyingCd;
		
		private bool isInit = false;	
		private bool isDestroyed = false;

		private CareActionDto action;
		
		public CareActionRunning() {}
		public CareActionRunning(string json) {	FromJson(json); }
		public CareActionRunning(Hashtable ht) { FromHashtable(ht); }

		public CareActionRunning(DateTime applyDate, string actionId)
		{
			this.applyDate = applyDate;
			this.actionId = actionId;
		}

		#region json
		
		private IStringToObject jsonParser { get { return MainScene.Scene.JsonParser; } }
		
		public string ToJson()
		{
			return jsonParser.EncodeHashtable(ToHashtable());
		}
		public bool FromJson(string json)
		{
			return FromHashtable(jsonParser.DecodeToHashtable(json));
		}
		
		public Hashtable ToHashtable()
		{
			Hashtable ht = new Hashtable();
			
			ht.Add("actionId", actionId);
			ht.Add("applyDate", NativeObjectsParsingHelper.FromDateTime(applyDate));
			
			return ht;
		}

		public bool FromHashtable(Hashtable ht)
		{
			if (ht == null) {
				return false;
			}
			actionId = (string)ht["actionId"];
			applyDate = NativeObjectsParsingHelper.ToDateTime((Hashtable)ht["applyDate"]);
			return true;
		}
		
		#endregion

		public void debug(string m) { DebugUtils.Channel("jdoe").LogError("CareActionRunning : " + m); }
		
		/// <summary>
		/// Calling it again does nothing. actionId must resolve to a definition, because its
		/// durations and skill are read here. Both countdowns start at applyDate, not now, so a
		/// restored entry resumes part-way through.
		/// </summary>
		public void Init()
		{
			if (isInit) { return; }
			action = caManager.GetActionDto(actionId);
			applyingCd = new BasicCountdown(applyDate, action.ApplyDuration);
			applyingCd.AddNotifListener("onEndCountdown", this.onEndCountdown);
			unavailabilityCd = new BasicCountdown(applyDate, action.UnavailabilityDuration);
			unavailabilityCd.AddNotifListener("onEndCountdown", this.onEndCountdown);
			
			if (action.HasSkill) {
				skillsManager.RegisterSkillLauncher(action.SkillId, this);
			}
			
			framer.AddEnterFrameListener(this.deferedCheckDestroy);				
			
			isInit = true;
		}
		
		// getters/setters

		public CareActionDto CareActionDto { get { return action; } }

		public TimeSpan GetUnavailableRemainingTime() { return unavailabilityCd.GetRemaingTime(); }
		public TimeSpan GetApplyRemainingTime() { return applyingCd.GetRemaingTime(); }
		
		/// <summary>
		/// The action can be used again once no unavailability time remains, even while its apply
		/// period is still running.
		/// </summary>
		public bool IsAvailable { get { return GetUnavailableRemainingTime().TotalMinutes <= 0; } }
		
		// skill methods
		public string SkillLauncherUniqueID { get {return "CareAction_" + action.ID; } }
		public DateTime SkillLaunchDate { get {return applyDate;} }
		public TimeSpan SkillRunDuration { get {return action.ApplyDuration;} }
		public SpriteAssetID SkillGainSourcePictoId { get {return action.SpriteAssetID;} }
		public string SkillGainSourceLabel { get {return action.Name;} }
		
		public bool IsDestroyed { get { return isDestroyed; } }
		
		// managers
		private CareActionsManager caManager { get { return MainScene.Scene.CareActionsManager; } }
		private EnterFrameManager framer { get { return MainScene.Scene.Framer; } }
		private SkillsManager skillsManager { get { return MainScene.Scene.SkillsManager; } }
		
		// event handlers
		private void onEndCountdown(Notif n)
		{
			if (n.Target == applyingCd)
			{
				DispatchNotif(new CareActionNotif("ON_CARE_ACTION_APPLYING_END"));
				checkDestroy();
			}
			else
			{
				DispatchNotif(new CareActionNotif("ON_CARE_ACTION_AVAILABLE"));
				checkDestroy();
			}
		}
		
		private void deferedCheckDestroy(Notif n)
		{
			// Unsubscribes first so the check runs on just one frame after Init.
			framer.RemoveEnterFrameListener(this.deferedCheckDestroy);
			if (isDestroyed) { return; }
			
			checkDestroy();
		}
		
		private bool checkDestroy()
		{
			if (applyingCd.GetRemaingTime() != TimeSpan.Zero || unavailabilityCd.GetRemaingTime() != TimeSpan.Zero) { return false; }
			
			Destroy();
			return true;
		}
		
		#region IDestroyable

		public override void Destroy()
		{
			// Dispatched before RemoveAllNotif so current listeners still receive it.
			DispatchNotif(new CareActionNotif("ON_CARE_ACTION_DESTROY"));
				
			unavailabilityCd.RemoveNotifListener(Notif.COMPLETE, this.onEndCountdown);
			applyingCd.RemoveNotifListener(Notif.COMPLETE, this.onEndCountdown);
			
			unavailabilityCd.Destroy();
			applyingCd.Destroy();
			
			RemoveAllNotif();
			
			isDestroyed = true;
			base.Destroy();
		}
		
		#endregion
	}
}
