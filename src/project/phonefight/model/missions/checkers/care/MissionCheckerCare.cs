/*
 * Tracks a care mission in one of two modes chosen by its data. In action mode (careActionId
 * non-empty and numTot > 0), it counts care actions whose ID is listed, optionally only while the
 * mobi's skin satisfies an MCConstraintCareSkin. In need-time mode (minutesToReach >= 0), it
 * compares a care need's remaining time with the target. The data round-trips through
 * FromHashtable and ToHashtable, CheckProgress consumes CareActionNotif events, and Progress
 * reports a value from 0 to 1.
 */
using System;
using System.Collections;
using com.nordevo.fw.unity.utils;
using static com.nordevo.project.phonefight.MainScene;
using com.nordevo.project.phonefight.model.care;
using com.nordevo.project.phonefight.notif;
using com.nordevo.project.phonefight.model.user;

namespace com.nordevo.project.phonefight.model.missions.checkers.care
{
    public class MissionCheckerCare : IJsonable, IMissionChecker
    {
        public int MinutesToReach = -1;
        public CareNeed.Type NeedType;

        public ArrayList CareActionIds;
        public int NumTot = -1;
        public int NumCurrent;


        private double progress;


        public MCConstraintCareSkin Skin;


        public MissionCheckerCare(string js)
        {
            FromJson(js);
        }
        public MissionCheckerCare(Hashtable js)
        {
            FromHashtable(js);
        }
        public MissionCheckerCare()
        {
        }

        public bool FromJson(string json)
        {
            return FromHashtable(Scene.JsonParser.DecodeToHashtable(json));
        }

        public bool FromHashtable(Hashtable ht)
        {
            // Numbers are unboxed as double, so the decoded table must hold JSON numbers as
            // double. A missing numTot or minutesToReach becomes -1, and a missing numCurrent
            // becomes 0.
            NumTot = ht["numTot"] == null ? -1 : Convert.ToInt32((double)ht["numTot"]);
            NumCurrent = ht["numCurrent"] == null ? 0 : Convert.ToInt32((double)ht["numCurrent"]);
            MinutesToReach = ht["minutesToReach"] == null ? -1 : Convert.ToInt32((double)ht["minutesToReach"]);

            CareActionIds = ht["careActionId"] != null && ((ArrayList)ht["careActionId"]).Count > 0 ?
                (ArrayList)ht["careActionId"] : null;



            // The needType string is matched case-insensitively against the enum names; a missing
            // or unknown value leaves FEEDING.
            NeedType = CareNeed.Type.FEEDING;//if none, feeding

            if (ht["needType"] != null)
            {
                foreach (CareNeed.Type toTest in Enum.GetValues(typeof(CareNeed.Type)))
                {
                    if ((((string)ht["needType"]).ToLower()) == toTest.ToString().ToLower())
                    {
                        NeedType = toTest;
                        break;
                    }
                }
            }

            Skin = ht["skin"] != null ? new MCConstraintCareSkin((Hashtable)ht["skin"]) : null;

            return true;
        }

        public string ToJson()
        {
            return Scene.JsonParser.EncodeHashtable(ToHashtable());
        }

        public Hashtable ToHashtable()
        {
            Hashtable ht = new Hashtable();

            ht.Add("checkerType", "MCT_CARE");
            
            // Values at their defaults are left out, and FromHashtable restores them as -1, 0 and
            // -1, so a round trip keeps the same mode. needType is written in lower case, which
            // the case-insensitive read accepts.
            if (NumTot > 0) ht.Add("numTot", NumTot);
            if (NumCurrent > 0) ht.Add("numCurrent", NumCurrent);
            if (MinutesToReach >= 0) ht.Add("minutesToReach", MinutesToReach);
            if (CareActionIds != null) ht.Add("careActionId", CareActionIds);
            ht.Add("needType", NeedType.ToString().ToLower());

            if (Skin != null) ht.Add("skin", Skin.ToHashtable());

            return ht;
        }


        private bool isCareActionMission { get { return CareActionIds != null && CareActionIds.Count > 0 && NumTot > 0; } }
        private bool isNeedTimeMission { get { return MinutesToReach >= 0; } }

        /// <summary>
        /// Returns false for a param that is not a CareActionNotif and for data that fits neither
        /// mode; otherwise returns true, even when nothing changed.
        /// </summary>
        public bool CheckProgress(System.Object param)
        {
            if (!(param is CareActionNotif))
            {
                return false;
            }
            CareActionDto cad = (param as CareActionNotif).CareActionDto;

            // Only a placeholder: when cad is null, the need-time branch below matches through cad
            // == null, not through this value.
            CareNeed.Type paramType = CareNeed.Type.AFFECTION;//prevent from null below
            if (cad != null) paramType = cad.NeedType;



            if (isCareActionMission)
            {
                // In action mode, a listed action that also passes the skin constraint adds one to
                // NumCurrent.
                if (cad == null || !CareActionIds.Contains(cad.ID)) return true;
                if (Skin != null && !Skin.CheckProgress(Scene.MobiManager.MobiState.Skin))
                {
                    return true;
                }

                NumCurrent++;
                return true;
            }
            //check needTime mission
            progress = 0;
            if (!isNeedTimeMission)
            {
                DebugUtils.WARN("CARE MISSION ERROR ! => mission incoherente !");
                return false;
            }
            MobiState ms = Scene.MobiManager.MobiState;

            // FEEDING, and any type other than AFFECTION or FUN, reads ms.Feeding.
            CareNeed cn = ms.Feeding;
            if (NeedType == CareNeed.Type.AFFECTION) cn = ms.Affection;
            else if (NeedType == CareNeed.Type.FUN) cn = ms.Fun;
            double needRemainingTime = cn.GetRealRemainingTime().TotalMinutes;
            
            double totalTime = Convert.ToDouble(MinutesToReach);

            // With MinutesToReach 0, the goal is an empty need (remaining time at or below 0).
            // Otherwise progress is remaining time over the target, capped at 1: 45 of 60 minutes
            // gives 0.75, and 90 gives 1.
            if (cad == null || paramType == NeedType)
            {
                if (totalTime <= 0)
                {
                    if (needRemainingTime <= 0)
                    {
                        progress = 1;
                    }
                    else
                    {
                        progress = 0;
                    }
                }
                else if (totalTime > 0)
                {
                    if (needRemainingTime >= totalTime)
                    {
                        progress = 1;
                    }
                    else
                    {
                        progress = needRemainingTime / totalTime;
                    }
                }
            }

            return true;
        }
        /// <summary>
        /// In action mode, progress is NumCurrent / NumTot clamped to [0, 1], so 5 of 4 reads as 1.
        /// The setter acts only in action mode and rounds with Convert.ToInt32, which sends halves
        /// to the even integer: 0.5 with NumTot 5 gives 2.5 and NumCurrent 2.
        /// </summary>
        public double Progress { get { if (isCareActionMission) return Math.Max(0.0, Math.Min(1.0, Convert.ToDouble(NumCurrent) / Convert.ToDouble(NumTot))); else return progress; } set { if (isCareActionMission) { double v = value * Convert.ToDouble(NumTot); NumCurrent = Convert.ToInt32(v); } } }
    }
}
