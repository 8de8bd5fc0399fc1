/*
 * Shared base for the round views. The constructor looks up the attacker's and defender's faces
 * and models by the round's IDs in dictionaries shared with FightPlayer. Subclasses override Play
 * to run their animations and dispatch COMPLETE when done. Their timed steps hang off
 * tweenHandler, so they can be cancelled together. The two helpers turn an animation ID into a
 * fresh animation object.
 */
using UnityEngine;
using System.Collections.Generic;
using com.nordevo.fw.unity.notif;
using com.nordevo.project.phonefight.model.fights.dto;
using com.nordevo.project.phonefight.view.ui.mobis.faces;
using com.nordevo.project.phonefight.view.ui.mobis.faces.anims;
using com.nordevo.project.phonefight.view.ui.mobis.faces.anims.use;
using com.nordevo.project.phonefight.view.ui.mobis.faces.anims.impact;
using com.nordevo.fw.unity.tween;
using com.nordevo.fw.unity.view.display;
using com.nordevo.fw.unity.collections.pools;

namespace com.nordevo.project.phonefight.view.ui.fights
{
    public class FightRoundBase : NotifDispatcher {

        /// <summary>
        /// These hold the caller's dictionary instances, not copies.
        /// </summary>
        protected Dictionary<string,Face> facesByID;
        protected Dictionary<string,FightMobiModel> modelsByID;
        protected FightRound round;

        protected Face attackerFace;
        protected Face defenderFace;

        protected FightMobiModel attackerModel;
        protected FightMobiModel defenderModel;

        /// <summary>
        /// Exists only as a tween target, so a subclass's pending delays can be killed together
        /// with Tween.KillTweensOf.
        /// </summary>
        protected DisplayObject tweenHandler = new DisplayObject();


        public FightRoundBase(Dictionary<string,Face> facesByID, Dictionary<string,FightMobiModel> modelsByID, FightRound round)
        {
            this.facesByID = facesByID;
            this.modelsByID = modelsByID;
            this.round = round;

            // Both IDs must already be keys in both dictionaries; a missing key makes the
            // Dictionary indexer throw KeyNotFoundException.
            attackerFace = facesByID[round.AttackerID];
            defenderFace = facesByID[round.DefenderID];

            attackerModel = modelsByID[round.AttackerID];
            defenderModel = modelsByID[round.DefenderID];
        }

        /// <summary>
        /// Three IDs are recognized, each wrapping a shape taken from Pools.Shape; any other ID
        /// returns null, so callers must check the result.
        /// </summary>
        protected Anim getTempUseAnim(string animID)
        {
            Anim anim = null;

            switch(animID) {
                case "tranche":
                    anim = new TrancheUseAnim(Pools.Shape.Create("sword"));
                    break;
                case "tir":
                    anim = new TirUseAnim(Pools.Shape.Create("uzi"));
                    break;
                case "protection":
                    anim = new ProtectionUseAnim(Pools.Shape.Create("shield"));
                    break;
            }

            return anim;
        }

        /// <summary>
        /// Four IDs are recognized, with no pooled shape involved; any other ID returns null.
        /// </summary>
        protected Anim getTempImpactAnim(string animID)
        {
            Anim anim = null;

            switch(animID) {
                case "tranche":
                    anim = new TrancheImpactAnim();
                    break;
                case "tir":
                    anim = new TirImpactAnim();
                    break;
                case "flamme":
                    anim = new FlammeImpactAnim();
                    break;
                case "explosion":
                    anim = new ExplosionImpactAnim();
                    break;
            }

            return anim;
        }

        /// <summary>
        /// Does nothing here and dispatches no COMPLETE, so a round view that does not override
        /// Play never finishes.
        /// </summary>
        public virtual void Play() {

        } 

        #region public methods

        public Face AttackerFace {
            get {
                return attackerFace;
            }
        }

        public Face DefenderFace {
            get {
                return defenderFace;
            }
        }

        public FightMobiModel AttackerModel {
            get {
                return attackerModel;
            }
        }

        public FightMobiModel DefenderModel {
            get {
                return defenderModel;
            }
        }

        #endregion
    }
}
