/*
 * Animates one attack round. Play picks a use animation, either the attacker item's or a default
 * ChocUseAnim, and plays it on the attacker face. After a 0.55 delay a WaiterCommand completes and
 * launchAttackHandler schedules two things: the "attack" behavior for item attacks, and
 * LaunchEffect once the use animation's duration has passed. LaunchEffect applies life changes
 * with SHAKE notifs, shows the defender's protection item if there is one, plays the impact and
 * the "defense" behavior on the target, then dispatches COMPLETE through RoundCompleteCommand.
 * Every delay is tweened on tweenHandler, so Destroy can cancel whatever is still pending.
 */
using UnityEngine;
using System.Collections.Generic;
using com.nordevo.fw.unity.notif;
using com.nordevo.project.phonefight.view.ui.mobis.faces;
using com.nordevo.project.phonefight.view.ui.mobis.faces.anims;
using com.nordevo.project.phonefight.view.ui.mobis.faces.anims.use;
using com.nordevo.project.phonefight.view.ui.mobis.faces.anims.impact;
using com.nordevo.project.phonefight.model.fights.dto;
using com.nordevo.fw.unity.tween;
using com.nordevo.fw.unity.tween.commands;
using com.nordevo.project.phonefight.model.item.dto;
using com.nordevo.project.phonefight.view.fights.notifs;
using com.nordevo.fw.unity.collections.pools;

namespace com.nordevo.project.phonefight.view.ui.fights
{
    public class FightRoundAttack : FightRoundBase
    {
        /// <summary>
        /// Null when the attacker used no item; set in Play and read later by launchAttackHandler
        /// and LaunchEffect.
        /// </summary>
        private ItemDto itemUsed;

        /// <summary>
        /// Duration of the use animation chosen in Play, reused as the wait before LaunchEffect.
        /// </summary>
        private float animUseDuration;
        private AnimManager animManager = AnimManager.Instance;

        /// <summary>
        /// Kept so Destroy can unsubscribe launchAttackHandler from it.
        /// </summary>
        private WaiterCommand wc;


        public FightRoundAttack(Dictionary<string,Face> facesByID, Dictionary<string,FightMobiModel> modelsByID, FightRound round) : base(facesByID, modelsByID, round)
        {
            
        }

        /// <summary>
        /// Both delays count from the waiter's completion, which is 0.55 after Play. Example: a use
        /// animation lasting 1.2 starts LaunchEffect about 1.75 after Play, and an item attack's
        /// behavior about 1.15 after Play.
        /// </summary>
        private void launchAttackHandler(Notif n) {
            LaunchBehaviorCommand lbc = new LaunchBehaviorCommand(attackerFace, "attack");

            // Without an item, Play has already started the "attack" behavior and its sound; with
            // an item, LaunchBehaviorCommand plays both later.
            if(itemUsed != null) {
                Tween.Create(tweenHandler).Delay(0.6f, false).Apply(
                    TweenParams.Create().OnComplete(lbc), false
                );
            }

            LaunchEffectCommand lec = new LaunchEffectCommand(this);

            Tween.Create(tweenHandler).Delay(animUseDuration, false).Apply(
                TweenParams.Create().OnComplete(lec), false
            );
        }

        /// <summary>
        /// A zero change on either side skips both the life update and the shake; each non-zero
        /// side dispatches its own SHAKE carrying that model's Id.
        /// </summary>
        private void applyGainLoss() {
            if(round.AttackerLifeAdd != 0) {
                attackerModel.LifePoints += round.AttackerLifeAdd;

                FightRoundNotif n = new FightRoundNotif(FightRoundNotif.SHAKE);
                n.TargetID = attackerModel.Id;
                this.DispatchNotif(n);
            }

            if(round.DefenderLifeAdd != 0) {
                defenderModel.LifePoints += round.DefenderLifeAdd;
                FightRoundNotif n = new FightRoundNotif(FightRoundNotif.SHAKE);
                n.TargetID = defenderModel.Id;
                this.DispatchNotif(n);
            }
        }

        public override void Play () {
            string atkItemID = round.AttackerItemID;

            Anim useAnim;

            // A non-null ID looks the item up and builds its use animation from the item's
            // UseAnimId and its big sprite.
            if(atkItemID != null) {
                itemUsed = MainScene.Scene.ItemsManager.GetItem(atkItemID);

                useAnim = animManager.GetUseAnim(
                        animManager.GetUseAnimEnum(itemUsed.UseAnimId),
                        itemUsed.SpriteAssetIdBig.SpriteID
                        );
            } else {
                //default anim: CHOC 
                useAnim = new ChocUseAnim();
            }

            attackerFace.PlayAnim(useAnim);
            animUseDuration = useAnim.Duration;
            // Only the default attack plays its behavior and sound right away, because item
            // attacks defer them to launchAttackHandler.
            if(atkItemID == null) {
                attackerFace.PlayBehavior("attack");
                MainScene.Scene.SoundManager.PlayFX("sound_fx_fight_mobi_attack");
            }

            // The waiter is the first step of the chain; nothing else happens until its COMPLETE
            // arrives.
            wc = new WaiterCommand();
            wc.AddNotifListener(Notif.COMPLETE, this.launchAttackHandler);
            Tween.Create(tweenHandler).Delay(0.55f).Apply(
                    TweenParams.Create().OnComplete(wc)
            );
        }

        /// <summary>
        /// Run by LaunchEffectCommand. Life points change before any animation here, so the SHAKE
        /// notifs go out as the effect begins.
        /// </summary>
        public void LaunchEffect() {
            applyGainLoss();

            string itemID = round.DefenderItemID;

            Anim anim;

            // A null or empty defender item ID both mean the defender shows no protection.
            bool defenderItem = (round.DefenderItemID != null && round.DefenderItemID != string.Empty);

            if(defenderItem) {
                ItemDto item = MainScene.Scene.ItemsManager.GetItem(itemID);

                // Dispatched before the protection animation, with the defender's Id and the item.
                FightRoundNotif n = new FightRoundNotif(FightRoundNotif.USE_ITEM);
                n.TargetID = defenderModel.Id;
                n.Item = item;
                this.DispatchNotif(n);

                // The defender's animation is always the "protection" use animation, whatever the
                // item's own UseAnimId is.
                anim = animManager.GetUseAnim(
                        animManager.GetUseAnimEnum("protection"),
                        item.SpriteAssetIdBig.SpriteID
                        );

                defenderFace.PlayAnim(anim);
            }

            Face targetFace;

            // A self-targeted item's impact lands on the attacker; any other item, and the default
            // attack, hit the defender.
            if(itemUsed != null) {
                if(!itemUsed.IsSelfTargeted) {
                    targetFace = defenderFace;
                } else {
                    targetFace = attackerFace;
                }

                anim = animManager.GetImpactAnim(
                        animManager.GetImpactAnimEnum(
                            itemUsed.ImpactAnimId 
                            )
                        );
            } else {
                anim = new ChocImpactAnim();
                targetFace = defenderFace;
            }

            targetFace.PlayAnim(anim);
            // The duration is read before PlayBehavior and then sets the wait before COMPLETE.
            float defenseAnimDuration = targetFace.GetBehaviorDuration("defense"); 
            targetFace.PlayBehavior("defense");

            MainScene.Scene.SoundManager.PlayFX("sound_fx_fight_mobi_hurt");

            // With a defender item the wait is fixed at 1.6; otherwise it is the defense duration
            // plus 0.1, so a 0.8 defense gives 0.9.
            Tween.Create(tweenHandler).Delay(defenderItem ? 1.6f : defenseAnimDuration + 0.1f).Apply(
                    TweenParams.Create().OnComplete(new RoundCompleteCommand(this))
            );
        }

        public override void Destroy() {
            // Killing the tweens first stops a pending LaunchEffect or COMPLETE from firing on a
            // destroyed round.
            Tween.KillTweensOf(tweenHandler);
            tweenHandler.Destroy();
            tweenHandler = null;

            if(wc != null) {
                wc.RemoveNotifListener(Notif.COMPLETE, this.launchAttackHandler);
                wc.Destroy();
                wc = null;
            }

            base.Destroy();
        }
    }
}
