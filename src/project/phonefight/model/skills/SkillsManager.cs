/*
 * Keeps a lazily loaded cache of skill definitions from the database and tracks the skills
 * currently running, keyed per launcher. Skill lookups first load the cache, and a later database
 * notification for skills reloads it in place and re-announces it through ON_DB_UPDATE.
 * RegisterSkillLauncher creates or reuses a running-skill entry, and the entry is dropped when it
 * reports its own destruction.
 */
using System;
using System.Collections.Generic;
using com.nordevo.fw.unity.model;
using com.nordevo.fw.unity.notif;
using com.nordevo.project.phonefight.model.db;
using com.nordevo.project.phonefight.model.user;

namespace com.nordevo.project.phonefight.model.skills
{
	public class SkillsManager : AbstractModel
	{
		public const string SkillsManagerActorID = "SkillsManager";

		#region Notifs

		public const string ON_DB_UPDATE = "ON_DB_UPDATE";

		#endregion

		#region Object properties

		/// <summary>
		/// Holds the same DTO instances as dSkillsById, so a reload that updates an entry shows
		/// through both collections.
		/// </summary>
		private List<SkillDto> aAllSkills;
		private Dictionary<string, SkillDto> dSkillsById;
		private bool isDataInit;

		/// <summary>
		/// Running skills keyed by skill id plus launcher id; an entry is removed when its
		/// SkillRunning dispatches ON_SKILL_DESTROY.
		/// </summary>
		private Dictionary<string, SkillRunning> dRunningSkills;
        
		#endregion



		/// <summary>
		/// Subscribes to the database manager at construction, so MainScene.Scene.DbManager must
		/// already exist when this is built.
		/// </summary>
		public SkillsManager( string sceneID ) : base(SkillsManagerActorID, sceneID)
		{
			dRunningSkills = new Dictionary<string, SkillRunning>();
			dbManager.AddNotifListener("onDbTypeUpdate", onDbUpdate);
		}

		public List<SkillDto> GetAllSkillsDto()
		{
			initData();
			return aAllSkills;
		}

		/// <summary>
		/// The dictionary indexer throws KeyNotFoundException for an id that the database did not
		/// return.
		/// </summary>
		public SkillDto GetSkillDto(string id)
		{
			initData();
			return dSkillsById[id];
		}


		/*
		 * Registers a launcher for a skill which has just been applied
		 */
		public void RegisterSkillLauncher(string skillId, ISkillLauncher launcher)
		{
			// A skill "X" launched by a launcher whose id is "SkinLab_hats" gives the key
			// "X_SkinLab_hats", so one skill can run once per launcher.
			string runningSkillId = skillId + "_" + launcher.SkillLauncherUniqueID;
			SkillRunning sr;
			
			if(!dRunningSkills.TryGetValue(runningSkillId, out sr))
			{
				sr = new SkillRunning(runningSkillId, GetSkillDto(skillId), launcher );
				dRunningSkills.Add(runningSkillId, sr);
			}
			else
			{
				// Re-registering an existing entry resets its stored perform count to zero before
				// re-initialising it with the new launcher.
				mobiManager.MobiState.SetRunningSkillPerformCounts(runningSkillId, 0);
				sr.Init(launcher);
			}

			// A launcher that is already destroyed gets its entry removed at once, because no
			// destroy notification will arrive for it.
			if(sr.IsDestroyed)
			{
				onDestroyRunningSkill(sr);
			}
			else
			{
				sr.AddNotifListener("ON_SKILL_DESTROY", onDestroyRunningSkill);
			}
		}

		private void onDestroyRunningSkill(Notif ntf)
		{
			onDestroyRunningSkill((SkillRunning)ntf.Target);
		}
		
		/// <summary>
		/// Unsubscribes before removing, so a destroyed entry holds no listener back into this
		/// manager.
		/// </summary>
		private void onDestroyRunningSkill(SkillRunning sr)
		{
			sr.RemoveNotifListener("ON_SKILL_DESTROY", onDestroyRunningSkill);
			dRunningSkills.Remove(sr.RunningSkillId);
		}
        
		private void initData()
		{
			initData(false);
		}
        
		private void initData(bool forceReload)
		{
			// Loads once; only a forced reload goes back to the database.
			if(isDataInit && !forceReload)	return;
			
			List<SkillDto> newSkills = dbManager.GetAllSkills();
			if(aAllSkills == null)
			{
				aAllSkills = new List<SkillDto>();
				dSkillsById = new Dictionary<string, SkillDto>();
			}

			// Merges instead of replacing: known ids are updated in place so references held
			// elsewhere stay valid, new ids are appended, and ids missing from the new data stay
			// cached.
			foreach(SkillDto nsk in newSkills)
			{
				if(!dSkillsById.ContainsKey(nsk.ID))
				{
					dSkillsById.Add(nsk.ID, nsk);
					aAllSkills.Add(nsk);
				}
				else
				{
					SkillDto c = dSkillsById[nsk.ID];
					c.UpdateWithSkill(nsk);
				}
			}
			isDataInit = true;
		}

		private void onDbUpdate(Notif n)
		{
			// Any other database update, or a notif that is not a StringNotif, is ignored.
			if(!(n is StringNotif) || (n as StringNotif).TheString != "dbVersionSkills")
			{
			    return;
			}
			initData(true);
			DispatchNotif(new Notif(SkillsManager.ON_DB_UPDATE));
		}

        
		private DbManager dbManager{
			get{
				return MainScene.Scene.DbManager;
			}
		}

		private MobiManager mobiManager
		{
			get
			{
				return MainScene.Scene.MobiManager;
			}
		}
	}
}
