/*
 * Carries a mission-step event of fixed type ON_STEP_SPENT: a step id, a step-by-step mission
 * aware name and an optional mission id. It converts to and from JSON by way of FromHashtable and
 * ToHashtable and the scene's JsonParser, so the key names appear only in those two methods.
 */
using static com.nordevo.project.phonefight.MainScene;
using com.nordevo.fw.unity.notif;
using com.nordevo.fw.unity.utils;
using System.Collections;

namespace com.nordevo.project.phonefight.notif
{
    public class MissionStepNotif : Notif, IJsonable
    {
        public const string ON_STEP_SPENT = "ON_STEP_SPENT";
		
        public string StepId;
        public string StepByStepMissionAwareName;
        public string MissionId;
		
		/// <summary>
		/// Leaves MissionId null, and ToHashtable still writes that null under missionId.
		/// </summary>
		public MissionStepNotif(string stepId, string stepByStepMissionAwareName): this(stepId, stepByStepMissionAwareName, null)
		{}
		
		
		public MissionStepNotif(string jsInit) : base(ON_STEP_SPENT, true)
		{
			FromJson(jsInit);
		}
		
		public MissionStepNotif(Hashtable jsInit) : base(ON_STEP_SPENT, true)
		{
			FromHashtable(jsInit);
		}
		
		public MissionStepNotif (string stepId, string stepByStepMissionAwareName, string missionId) : base(ON_STEP_SPENT, true)
        {
			this.StepId = stepId;
			this.StepByStepMissionAwareName = stepByStepMissionAwareName;
            this.MissionId = missionId;
        }

        public override Notif Clone()
        {
            return new MissionStepNotif(this.StepId, this.StepByStepMissionAwareName, this.MissionId);
        }
		
		#region IJsonable
		
		public bool FromJson(string json)
		{
			// MainScene.Scene and its JsonParser must be set before the JSON constructor runs.
			return FromHashtable(MainScene.Scene.JsonParser.DecodeToHashtable(json));
		}
		
		public bool FromHashtable(Hashtable ht)
		{
            // A missing key reads back as null from the Hashtable indexer, while a non-string
            // value throws InvalidCastException, so the method never returns false.
            this.StepId = (string)ht["stepId"];
            this.StepByStepMissionAwareName = (string)ht["stepByStepMissionAwareName"];
            this.MissionId = (string)ht["missionId"];
			return true;
		}
		
		public string ToJson()
		{
			return Scene.JsonParser.EncodeHashtable( ToHashtable() );
		}
		
		public Hashtable ToHashtable()
		{
            Hashtable ht = new Hashtable();

            ht.Add("stepId", this.StepId);
            // Only this key is dropped when null; reading it back yields null anyway, so a round
            // trip keeps all three fields.
            if (this.StepByStepMissionAwareName != null)
            {
                ht.Add("stepByStepMissionAwareName", this.StepByStepMissionAwareName);
            }
            ht.Add("missionId", this.MissionId);
			return ht;
		}
		
		#endregion
    }
}
