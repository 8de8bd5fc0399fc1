/*
 * Keeps the list of collectable gains waiting on the field. The list is loaded lazily from
 * MobiState.Gains on first use and written back there at most once per frame. StackGain is the
 * entry point for new gains: it drops empty ones and folds the new gain together with stored gains
 * sharing its CumulId when GainLoss.Cumulate can combine them. It then adds the new gain and
 * removes the merged ones. Each stored gain is listened to for ON_GAIN_COLLECTED; when one fires,
 * the gain is re-announced and deleted, and a persisted flag records that a collection has
 * happened. addGain and deleteGain keep allGains and dGainsByCumulId changing together.
 */
using System;
using System.Collections.Generic;
using com.nordevo.fw.unity.model;
using com.nordevo.fw.unity.notif;
using com.nordevo.project.phonefight;
using com.nordevo.project.phonefight.model.user;
using com.nordevo.project.phonefight.model.geoloc;
using com.nordevo.project.phonefight.notif;

namespace com.nordevo.project.phonefight.model.gainandloss
{
	public class GainsFieldManager : AbstractModel
	{
		public const String GainsFieldManagerActorID = "GainsFieldManager";
		
		#region Constructor
		
		public GainsFieldManager(String sceneID)
            : base("GainsFieldManager", sceneID)
		{
			// The collected flag survives restarts through PPHelper; it is 1 once any gain has
			// been collected.
			bHasGainBeenCollected = Scene.PPHelper.GetInt("MM_GainsFieldManager", 0) == 1;
		}
		
		#endregion
		
		#region data init
		
		/// <summary>
		/// allGains and dGainsByCumulId are null until initData runs, so every public entry calls
		/// initData first.
		/// </summary>
		private Boolean isDataInit;
		private bool bHasGainBeenCollected;
		private List<CollectableGain> allGains;
		/// <summary>
		/// Index of stored gains by CumulId, used to find merge candidates; only gains with both a
		/// Gain and a CumulId are put in it.
		/// </summary>
		private Dictionary<String, List<CollectableGain>> dGainsByCumulId;
		
		public List<CollectableGain> GetAllGains()
		{
			initData();
			return allGains;
		}

        /// <summary>
        /// True only while no gain has ever been collected and at least one gain is stored; reading
        /// it triggers the lazy load.
        /// </summary>
        public bool HasStackedGainsForTheFirstTime
        {
            get
            {
                if (bHasGainBeenCollected) return false;
                return GetAllGains().Count > 0;
            }
        }

		
		#endregion
		
		#region Code (not notifications)
		
        public void StackGain(CollectableGain gain)
        {
            initData();
			
			List<CollectableGain> gainsToMerge = new List<CollectableGain>();

            // Update gain for careBonusFound
            gain.CheckCareBonus();
			
			// A gain with no GainLoss is dropped without being stored or saved.
			if(gain.Gain == null) return;
			
			if(gain.Gain.GainValue is int && gain.Gain.GainValueToInt==0) return; // no need for a gain with no value.

            if (gain.CumulId != null)
            {
                // search for gains with the same cumulId
                List<CollectableGain> gainsWithSameCumulId = null;
                // Creates the list here so the loop below has one to walk even for the first gain
                // of this CumulId.
                if (!dGainsByCumulId.TryGetValue(gain.CumulId, out gainsWithSameCumulId))
                {
                    // create the List
                    dGainsByCumulId.Add(gain.CumulId, gainsWithSameCumulId = new List<CollectableGain>());
                }

                // search for gains with the same reward ID
                GainLoss cumulGain = (GainLoss)gain.Gain.Clone();
                List<GainLoss> cumulArr;
                // A stored gain that Cumulate returns as one GainLoss together with the running
                // total has been folded in. The total replaces gain.Gain, the stored gain is
                // queued for deletion, and the higher care bonus multiplier is kept. Deletion
                // waits until after the loop because deleteGain removes entries from this same
                // list, which would break the enumeration.
                foreach (CollectableGain checkGain in gainsWithSameCumulId)
                {
                    cumulArr = GainLoss.Cumulate(new List<GainLoss>(new[] { cumulGain, checkGain.Gain }));
                    // More than one result means the two could not be combined; that stored gain
                    // is left alone.
                    if (cumulArr.Count > 1) continue;

                    cumulGain = cumulArr[0];
                    gainsToMerge.Add(checkGain);

                    gain.Gain = cumulGain; // Grab the gain to add
                    gain.CareBonusMultiplier = Math.Max(gain.CareBonusMultiplier, checkGain.CareBonusMultiplier);
                }
            }
			
			// add the new gain. He is the reference in term of position...
			addGain(gain);
			
			// delete old gains
			foreach(CollectableGain g in gainsToMerge)
			{
				deleteGain(g);
			}

            // Save gains
            saveGains();
        }
		
		private void addGain(CollectableGain gain)
		{
			// Listening starts here, so each stored gain, including those loaded in initData,
			// reports its own collection.
			gain.AddNotifListener("ON_GAIN_COLLECTED", onGainCollected);
						
			if(gain.Gain != null && gain.CumulId != null)
			{	// keep track of gains with the cumulId
				List<CollectableGain> gainsWithSameCumulId = null;
				if(!dGainsByCumulId.TryGetValue(gain.CumulId, out gainsWithSameCumulId))
				{
					// create the List
					dGainsByCumulId.Add(gain.CumulId, gainsWithSameCumulId = new List<CollectableGain>());
				}
				
				// Contains checks keep a gain added twice from being indexed or announced twice.
				if(!gainsWithSameCumulId.Contains(gain))
					gainsWithSameCumulId.Add(gain);
			}
			
			if(!allGains.Contains(gain))
			{
				allGains.Add(gain);
				DispatchNotif(new CollectableGainNotif("ON_GAIN_ADDED", gain));
			}
			saveGains();
		}
		
		/// <summary>
		/// Undoes addGain: stops listening and unindexes, then destroys the gain before
		/// ON_GAIN_REMOVED is sent with it.
		/// </summary>
		private void deleteGain(CollectableGain gain)
		{
			gain.RemoveNotifListener("ON_GAIN_COLLECTED", onGainCollected);

            // Remove from dico
            if (gain.Gain != null && gain.CumulId != null)
            {
                dGainsByCumulId[gain.CumulId].Remove(gain);
            }

            allGains.Remove(gain);
			
			gain.Destroy();
			
			DispatchNotif(new CollectableGainNotif("ON_GAIN_REMOVED", gain));
			saveGains();
		}
		
        #endregion

        #region Notifications

        /// <summary>
        /// Cancelling before deferring leaves at most one pending save, so many adds and deletes in
        /// one frame produce a single write and a single ON_FIELD_CHANGED.
        /// </summary>
        private void saveGains()
        {
            // To gain performance.
            // Data are saved only once per frame.
            framer.CancelDeferedCall(saveGainsDelayed);
            framer.DeferCallForNextFrame(saveGainsDelayed);
        }
        /// <summary>
        /// Hands the allGains list to MobiState.Gains, then announces the change.
        /// </summary>
        private void saveGainsDelayed(Notif n)
        {
            framer.CancelDeferedCall(saveGainsDelayed);

            // save
            mobiState.Gains = allGains;
			
			DispatchNotif(new CollectableGainNotif("ON_FIELD_CHANGED"));
        }

        /// <summary>
        /// The flag is persisted before the gain is re-dispatched and deleted, so
        /// HasStackedGainsForTheFirstTime is false from this point on.
        /// </summary>
        private void onGainCollected(Notif n)
        {
			bHasGainBeenCollected = true;
			Scene.PPHelper.SetInt("MM_GainsFieldManager", 1);
			Scene.PPHelper.Save();
			
			CollectableGain gain = (CollectableGain)n.Target;
			DispatchNotif(new CollectableGainNotif("ON_GAIN_COLLECTED", gain));

            deleteGain(gain);
        }

        #endregion

        #region Privates

		/// <summary>
		/// Runs once: it rebuilds both collections from the gains stored on MobiState, passing each
		/// through addGain so each gets a listener and an index entry. isDataInit is set only after
		/// the loop.
		/// </summary>
		private void initData()
		{
			if(isDataInit) return;
			
			// init data
			allGains = new List<CollectableGain>();
			dGainsByCumulId = new Dictionary<String, List<CollectableGain>>();
			
			foreach(CollectableGain g in mobiState.Gains)
			{
				addGain(g);
			}
						
			isDataInit = true;
		}

        /// <summary>
        /// Both are looked up on the scene on each access rather than held.
        /// </summary>
        private MobiState mobiState { get { return MainScene.Scene.MobiManager.MobiState; } }
		private EnterFrameManager framer { get { return MainScene.Scene.Framer; } }

        #endregion

	}
}
