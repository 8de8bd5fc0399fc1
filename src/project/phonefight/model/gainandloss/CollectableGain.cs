/*
 * Wraps one GainLoss as a reward the player can collect, along with its display labels,
 * pictograms, extra actions and a cumulation id. Collect runs the gain and then the automatic
 * extra action, and then dispatches a collected notification. CheckCareBonus scales the gain once
 * by the current care bonus multiplier and records that multiplier. The reward round-trips through
 * a Hashtable, or JSON via the scene's parser, and the stored multiplier tells a reloaded instance
 * whether the bonus was already applied.
 */
using System;
using com.nordevo.project.phonefight.model.gainandloss;
using com.nordevo.fw.unity.notif;
using System.Collections.Generic;
using System.Collections;
using com.nordevo.fw.unity.utils.parsing;
using com.nordevo.fw.unity.file;
using com.nordevo.project.phonefight.notif;
using com.nordevo.project.phonefight.model.common.action;
using com.nordevo.project.phonefight.model.user;

namespace com.nordevo.project.phonefight.model.gainandloss
{
    public class CollectableGain : NotifDispatcher, com.nordevo.fw.unity.utils.IDestroyable, com.nordevo.fw.unity.utils.IJsonable
    {
        private GainLoss gain;
        private string sourceLabel;
        private SpriteAssetID sourcePicto;
        private string gainLabel;
        private SpriteAssetID gainPicto;
        private SimpleAction autoExtraAction;
        private List<SimpleAction> extraActions;
        private string cumulId;
        /// <summary>
        /// A value of -1 means no multiplier has been recorded. After a reload, it keeps
        /// CheckCareBonus able to apply the bonus.
        /// </summary>
        private int careBonusMultiplier = -1;

        /// <summary>
        /// Keeps the multiplier from being applied twice. For example, a 10-coin gain with
        /// multiplier 2 gives 20, and a second unguarded call would give 40.
        /// </summary>
        private bool isCareBonusChecked;

        public CollectableGain ()
        {

        }

        public CollectableGain (string json)
        {
            FromJson (json);
        }

        public CollectableGain (Hashtable ht)
        {
            FromHashtable (ht);
        }

        public int CareBonusMultiplier {
            get {
                return careBonusMultiplier;
            }

            set {
                careBonusMultiplier = value;
            }
        }

        public GainLoss Gain {
            get {
                return gain;
            }

            set {
                gain = value;
            }
        }

        /// <summary>
        /// An explicit label wins, then the gain's own label. The result is null only when neither
        /// exists.
        /// </summary>
        public string GainLabel {
            get {
                if (gainLabel != null)
                {
                    return gainLabel;
                }
                else if (gain == null)
                {
                    return null;
                }
                else
                {
                    return gain.Label;
                }
            }

            set {
                gainLabel = value;
            }
        }

        public SpriteAssetID GainPicto {
            get {
                if (gainPicto != null)
                {
                    return gainPicto;
                }
                else
                {
                    return GainLossUtilities.GetGainPicto (gain);
                }
            }

            set {
                gainPicto = value;
            }
        }

        public string SourceLabel {
            get {
                return sourceLabel;
            }

            set {
                sourceLabel = value;
            }
        }

        public SpriteAssetID SourcePicto {
            get {
                return sourcePicto;
            }

            set {
                sourcePicto = value;
            }
        }

        /// <summary>
        /// The list is created on first add, so ExtraActions stays null until then.
        /// </summary>
        public void AddExtraAction (SimpleAction action)
        {
            if (extraActions == null)
            {
                extraActions = new List<SimpleAction> ();
            }
            extraActions.Add (action);
        }

        public List<SimpleAction> ExtraActions {
            get {
                return extraActions;
            }

            set {
                extraActions = value;
            }
        }

        public SimpleAction AutoExtraAction {
            get {
                return autoExtraAction;
            }

            set {
                autoExtraAction = value;
            }
        }

        public string CumulId {
            get {
                return cumulId;
            }

            set {
                cumulId = value;
            }
        }

        #region public methods

        /// <summary>
        /// The order is gain, then auto action, then notification. Neither Execute result is
        /// checked, so the notification is dispatched in every case.
        /// </summary>
        public void Collect ()
        {
            if (gain != null)
            {
                gain.Execute (null);
            }

            if (AutoExtraAction != null)
            {
                AutoExtraAction.Execute (null);
            }

            DispatchNotif (new notif.CollectableGainNotif ("ON_GAIN_COLLECTED"));
        }


        /// <summary>
        /// Leaving early on a null Gain does not set the flag, so a later call after Gain is
        /// assigned still applies the bonus. A gain that is not care-bonus aware is marked checked
        /// but keeps multiplier -1.
        /// </summary>
        public void CheckCareBonus ()
        {
            if (isCareBonusChecked)
            {
                return;
            }
            if (Gain == null)
            {
                return;
            }
            if (Gain.IsCareBonusAware)
            {
                Gain.ApplyMultiplier (mobiState.CareBonusMultiplier);
                CareBonusMultiplier = mobiState.CareBonusMultiplier;
            }
            isCareBonusChecked = true;
        }

        private MobiState mobiState {
            get {
                return MainScene.Scene.MobiManager.MobiState;
            }
        }
        #endregion

        public override void Destroy ()
        {
            base.Destroy ();
        }

        private IStringToObject jsonParser {
            get {
                return MainScene.Scene.JsonParser;
            }
        }

        public string ToJson()
		{
			return jsonParser.EncodeHashtable (ToHashtable());
		}


		public bool FromJson(string json)
		{
			return FromHashtable (jsonParser.DecodeToHashtable(json));
		}


		/// <summary>
		/// Gain and pictograms are written only when present, while labels and cumulId are always
		/// written, even as null. The GainLabel and GainPicto getters write the resolved fallback,
		/// so after a reload it is stored as an explicit value.
		/// </summary>
		public Hashtable ToHashtable()
		{
			Hashtable ret = new Hashtable();
			if (Gain != null)
			{
				ret.Add ("gain", Gain.ToHashtable ());
			}
			ret.Add ("careBonusMultiplier", CareBonusMultiplier);
			ret.Add ("sourceLabel", SourceLabel);
			if (SourcePicto != null)
			{
				ret.Add ("sourcePicto", SourcePicto.ToHashtable ());
			}
			ret.Add ("gainLabel", GainLabel);
			if (GainPicto != null)
			{
				ret.Add ("gainPicto", GainPicto.ToHashtable ());
			}
			ret.Add ("cumulId", CumulId);
			return ret;
		}


		/// <summary>
		/// Keys that are absent leave the matching fields as they were, except for labels and
		/// cumulId, which become null.
		/// </summary>
		public bool FromHashtable(Hashtable ht)
		{
			if (ht == null)
			{
				return false;
			}


			if (ht ["gain"] != null)
			{
				Gain = new gainandloss.GainLoss ((System.Collections.Hashtable)ht ["gain"]);
			}

			// Convert.ToInt32 of a missing value gives 0. A stored 2 gives multiplier 2 and marks
			// the bonus checked. A stored -1, or a missing key, leaves it unchecked.
			CareBonusMultiplier = System.Convert.ToInt32 (ht ["careBonusMultiplier"]);
			isCareBonusChecked = ht ["careBonusMultiplier"] != null && CareBonusMultiplier != -1;

			SourceLabel = (string)ht ["sourceLabel"];


			if (ht ["sourcePicto"] != null)
			{
				SourcePicto = new SpriteAssetID ((System.Collections.Hashtable)ht ["sourcePicto"]);
			}

			GainLabel = (string)ht ["gainLabel"];

			if (ht ["gainPicto"] != null)
			{
				GainPicto = new SpriteAssetID ((System.Collections.Hashtable)ht ["gainPicto"]);
			}

			CumulId = (string)ht ["cumulId"];

			return true;
		}
	}
}
