/*
 * Holds a list of candidates built from server data and hands them out one at a time.
 * setHorOrNotData replaces the list from an ArrayList of hashtables and then dispatches
 * ON_HOTORNOT_RESULT. Callers then pull entries through getNextCandidate, which advances a shared
 * index and remembers the returned entry in Candidate. clearCandidates resets the list, index and
 * count together, and AddCandidate keeps the count in step with the list, so the count bounds
 * getNextCandidate.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;

using UnityEngine;

using com.nordevo.fw.unity.model;
using com.nordevo.fw.unity.notif;

namespace com.nordevo.project.phonefight.model.hotornot {
    public class HotOrNotManager : AbstractModel {

		public const string HotOrNotManagerActorID = "HotOrNotManager";
        public const string ON_HOTORNOT_RESULT      = "onHotOrNotResult";
        public const string ON_HOTORNOT_ERROR      = "onHotOrNotError";
        public const string ON_HOTORNOT_NEW_CANDIDATE = "onHotOrNotNewCandidate";

		public HotOrNotManager(string sceneID)
			: base(HotOrNotManagerActorID, sceneID) {

        }
        private ServerCallsManager callsManager {
            get                                 { return Scene.ServerCaller; }
        }
        private List<HotOrNotCandidate> candidates;
        public List<HotOrNotCandidate> Candidates {
            get
            {
                if (candidates == null)
                {
                    candidates = new List<HotOrNotCandidate>();
                }                
                return candidates;
            }        
        }
        private HotOrNotCandidate candidate;
        /// <summary>
        /// Returns the entry last handed out by getNextCandidate, or null before the first call;
        /// clearCandidates does not reset it.
        /// </summary>
        public HotOrNotCandidate Candidate
        {
            get
            {
                if (candidate == null)
                {
                    return null;
                }
                return candidate;
            }
        }

        public void setHorOrNotData(ArrayList data)
        {
            clearCandidates();
            Hashtable t;
            // Walks the data from last to first, because i starts at Count and is decremented
            // before indexing: for three entries it reads 2, 1, 0, so the candidates end up in
            // reverse input order. Each entry must be a Hashtable whose "mid" and "thumburl"
            // values are strings, or the casts throw.
            for (int i=data.Count;i>0;)
            {
                 t = (Hashtable) data[--i]; 
                 AddCandidate((string)t["mid"],(string)t["thumburl"]);
            }
            DispatchNotif(new Notif(ON_HOTORNOT_RESULT));
        }

        public void AddCandidate(string id,string url)
        {
            Candidates.Add(new HotOrNotCandidate(id, url));
            // Keeps candidateCount equal to the list size, which getNextCandidate uses as its
            // bound.
            candidateCount = Candidates.Count();
        }
        int candidateIndex = 0;
        public void clearCandidates()
        {
            candidateIndex = 0;
            candidateCount = 0;
            Candidates.Clear(); 
        }
        void setNewCandidate(HotOrNotCandidate c)
        {           
            DispatchNotif(new Notif(ON_HOTORNOT_NEW_CANDIDATE));
        }
        int candidateCount = 0;
        public HotOrNotCandidate getNextCandidate() {
            // The index is read before it is incremented, so the first call yields element 0. Once
            // the index reaches the count, every later call returns null until clearCandidates
            // resets it.
            if (candidateIndex >= candidateCount)
            {
                return null;
            }
            candidate = Candidates[candidateIndex++];
            return candidate;
        }

    }
    public class HotOrNotCandidate
    {
        private string mid;
        private string thumbURL;
        private int score;
        public string Mid   {
            get { return this.mid; }
        }
        public string ThumbURL {
            get { return this.thumbURL; }
        }
        public int Score {
            get { return this.score;}
            set{ this.score = value; }
        }

        public HotOrNotCandidate(string id, string url)
        {
            this.mid = id;
            this.thumbURL = url;
            DebugUtils.LOG("new HotOrNotCandidate : " +id+ " : "+url);
        }
    }
}
