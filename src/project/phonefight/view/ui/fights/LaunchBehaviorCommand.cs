/*
 * Tween completion command that plays a named behavior on a face. The "attack" and "defense"
 * behaviors also play their sound effect. When given a next command, it starts a tween of its own
 * that runs that command, optionally after a delay, which lets behaviors be chained.
 */
using UnityEngine;
using com.nordevo.project.phonefight.view.ui.mobis.faces;
using com.nordevo.fw.unity.tween;
using com.nordevo.fw.unity.view.display;
using com.nordevo.project.phonefight.model.fights.dto;


namespace com.nordevo.project.phonefight.view.ui.fights
{
    public class LaunchBehaviorCommand : TweenCommand
    {
                private Face targetedFace;
                private string behaviorID;
                /// <summary>
                /// Optional follow-up command; null ends the chain after this behavior.
                /// </summary>
                private TweenCommand nextTweenCommand;
                private float delayForNextTweenCommand;
                private DisplayObject tweenHolder;

                /// <summary>
                /// The shorter constructors pass null and 0 on, so no follow-up runs and no delay
                /// is used.
                /// </summary>
                public LaunchBehaviorCommand(Face targetedFace, string behaviorID) : this(targetedFace, behaviorID, null, 0) {
                }

                public LaunchBehaviorCommand(Face targetedFace, string behaviorID, TweenCommand nextTweenCommand) : this(targetedFace, behaviorID, nextTweenCommand, 0) {
                }


                public LaunchBehaviorCommand(Face targetedFace, string behaviorID, TweenCommand nextTweenCommand, float delayForNextTweenCommand) {
                        this.targetedFace = targetedFace;
                        this.behaviorID = behaviorID;
                        this.nextTweenCommand = nextTweenCommand;
                        this.delayForNextTweenCommand = delayForNextTweenCommand;
                        // Each command gets its own tween target for the follow-up tween.
                        tweenHolder = new DisplayObject();
                    
                }

                public override void Execute ()
                {
                        targetedFace.PlayBehavior(behaviorID);
                        // Any other behavior ID plays no sound.
                        switch(behaviorID){
                                case "attack":
                                        MainScene.Scene.SoundManager.PlayFX("sound_fx_fight_mobi_attack");
                                        break;
                                case "defense":
                                        MainScene.Scene.SoundManager.PlayFX("sound_fx_fight_mobi_hurt");
                                        break;
                        }
                        
                        if(nextTweenCommand != null) {
                                
                                Tween tween = Tween.Create(tweenHolder);
                                
                                // A zero delay skips Delay, so the follow-up is applied through a
                                // tween with no wait.
                                if(delayForNextTweenCommand != 0) {
                                        tween = tween.Delay(delayForNextTweenCommand);
                                }
                                
                                tween.Apply(
                                        TweenParams.Create().OnComplete(nextTweenCommand)
                                );
                        }
                }
                
                public override void Dispose ()
                {
                        // Clears the face and the follow-up references.
                        targetedFace = null;
                        nextTweenCommand = null;
                }
    }
}
