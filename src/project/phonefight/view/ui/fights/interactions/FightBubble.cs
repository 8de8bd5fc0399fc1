/*
 * Tappable floating bubble shown over the fight. It bobs every frame, drifts along a move supplied
 * by FightBubbleMove, and destroys itself when a move, close or run-away tween ends.
 * GetFightBubble picks the subclass from the model's BubbleType; subclasses add their icon in
 * SetData and supply their own tap reaction. Start begins the frame animation and the movement.
 * Stop detaches touch, frame and tween handling, and the closing, exploding and clicked flags stop
 * later calls from restarting motion.
 */
using System;
using com.nordevo.fw.unity.notif;
using com.nordevo.fw.unity.tween;
using com.nordevo.fw.unity.view.display;
using com.nordevo.project.phonefight.model.fights.dto;
using com.nordevo.project.phonefight.utils;
using com.nordevo.project.phonefight.view.ui.fights.ui.anims;
using com.nordevo.project.phonefight.view.ui.fights.ui.elements;
using UnityEngine;

namespace com.nordevo.project.phonefight.view.ui.fights.interactions
{
    public class FightBubble : CenteredContent
    {

        /*
         * CONSTANTS
         */
        public enum FightBubbleTypes { Gainloss, Bomb };
        public const string CLEAR_BUBBLES = "FightBubble_CLEAR_BUBBLES";
        public const string EXPLODE_BUBBLES = "FightBubble_EXPLODE_BUBBLES";

        protected Shape bubble;
        protected Shape icon;
        /// <summary>
        /// Phase of the bobbing cosine. It starts at a random angle in [0, 2π) so bubbles spawned
        /// together don't pulse in step.
        /// </summary>
        protected float pitch;

        protected bool closing;
        protected bool exploding;
        protected bool clicked;

        protected FightBubbleModel data;

        protected MovieClip explosion;

        public bool Exploding { get { return exploding; } }

        public bool Closing { get { return closing; } }

        public FightBubble()
        {
            bubble = com.nordevo.fw.unity.collections.pools.Pools.Shape.Create("shared_bubble_gift");

            bubble.Interactive = true;
            AddChild(bubble);
            pitch = UnityEngine.Random.Range(0f, (float)System.Math.PI * 2f);
            // Move, up and down touches all count as a tap.
            bubble.AddNotifListener(TouchNotif.MOVE, this.onBubbleUp);
            bubble.AddNotifListener(TouchNotif.UP, this.onBubbleUp);
            bubble.AddNotifListener(TouchNotif.DOWN, this.onBubbleUp);
        }

        /// <summary>
        /// Chains to the parameterless constructor first, so the bubble shape already exists when a
        /// subclass's SetData adds its icon.
        /// </summary>
        public FightBubble(FightBubbleModel d) : this()
        {
            SetData(d);
        }

        public virtual void SetData(FightBubbleModel d) { data = d; }

        public static FightBubble GetFightBubble(FightBubbleModel d)
        {
            if (d.BubbleType == FightBubbleType.Bomb)
                return new FightBubbleBomb(d);
            else if (d.BubbleType == FightBubbleType.Gainloss)
                return new FightBubbleGainLoss(d);
            // Any other type gets a plain bubble with no icon.
            return new FightBubble(d);
        }

        /// <summary>
        /// Marks the tap, stops all motion and plays the pop; subclasses run their own effect
        /// before calling this.
        /// </summary>
        protected virtual void onBubbleUp(Notif n)
        {
            clicked = true;
            Stop();
            MainScene.Scene.SoundManager.PlayFX("sound_fx_bubble_pop");
        }

        protected virtual void Animate()
        {
            if (clicked || exploding)
                return;

            // Adding 0.18 each frame with a 0.1 amplitude makes the scale swing between 0.9 and
            // 1.1, one cycle about every 35 frames (2π / 0.18).
            pitch += 0.18f;
            if (bubble != null)
            {
                bubble.Scale = 1f + Mathf.Cos(pitch) * 0.1f;
                // Offset by half the current size each frame, so the shape stays centred on the
                // bubble's origin while it scales.
                bubble.X = -bubble.Width * 0.5f;
                bubble.Y = -bubble.Height * 0.5f;
            }
            if (!closing && icon != null)
            {
                // The icon lags the bubble by 0.15 rad and freezes once closing begins.
                icon.Scale = 1f + Mathf.Cos(pitch + 0.15f) * 0.1f;
                icon.X = -icon.Width * 0.5f;
                icon.Y = -icon.Height * 0.5f;
            }
        }

        public void RunAway()
        {
            // Ignored when already closing. Otherwise the bubble leaves on an exit move with no
            // delay and is destroyed on arrival, like any move.
            if (!closing)
            {
                closing = true;
                FightBubbleMove m = FightBubbleMove.GetExitMove(X, Y);
                MoveTo(m, 0f);
            }
        }

        public void MoveTo(FightBubbleMove m, float delay)
        {
            // After the delay the scale snaps to 1, then the position tweens over the model's
            // MoveDuration, and the command destroys the bubble when it arrives.
            Tween.Create(this).
                Delay(delay).
                Apply(TweenParams.Create().Scale(1f)).
                To(this.data.MoveDuration, TweenParams.Create().PositionX(m.X).PositionY(m.Y).OnComplete(new FightBubbleCloseEndAnimationCmd(this)));
        }

        public override void Destroy()
        {
            Stop();
            if (bubble != null)
            {
                bubble.Destroy();
                bubble = null;
            }
            if (icon != null)
            {
                icon.Destroy();
                icon = null;
            }
            base.Destroy();
        }

        public virtual void Explode()
        {
            // Stop runs even when the bubble is already closing, so a closing bubble just freezes.
            Stop();

            if (!closing)
            {
                exploding = true;
                closing = true;
                Interactive = false;

                if (icon != null)
                {
                    // The shapes are only detached here; Destroy still releases them.
                    this.RemoveChild(icon);
                }

                if (bubble != null)
                {
                    this.RemoveChild(bubble);
                }


                // Frames 1 to 5 of the explosion play once and the clip removes itself; the bubble
                // itself is not destroyed here.
                explosion = new MovieClip("shared_bomb_", 1, 5);
                explosion.Scale = 1.5f;
                explosion.Loop = false;
                explosion.Exposition = 7;
                explosion.AutoDestroy = true;
                explosion.AddNotifListener(Notif.COMPLETE, this.onExplosionComplete);
                AddChild(explosion);
                explosion.Play();

                MainScene.Scene.SoundManager.PlayFX("sound_fx_fight_impact_explosion");
            }
        }

        private void onExplosionComplete(Notif n)
        {
        }

        public virtual void Close()
        {
            closing = true;

            // Shrinks and fades over 0.4 s, then destroys the bubble.
            Tween.Create(this)
                .To(0.4f, TweenParams
                    .Create()
                        .Scale(0f)
                        .Alpha(0f)
                        .OnComplete(new FightBubbleCloseEndAnimationCmd(this))
                );

            Interactive = false;
        }

        public virtual void Start(float delay)
        {
            // Starts at scale 0; MoveTo snaps it to 1 once the delay passes.
            Scale = 0f;

            MainScene.Scene.Framer.AddEnterFrameListener(this.onEnterFrame);
            MoveTo(FightBubbleMove.GetRandomMove(X, Y), delay);
        }

        public virtual void Stop()
        {
            if (bubble != null)
            {
                bubble.RemoveNotifListener(TouchNotif.MOVE, this.onBubbleUp);
                bubble.RemoveNotifListener(TouchNotif.UP, this.onBubbleUp);
                bubble.RemoveNotifListener(TouchNotif.DOWN, this.onBubbleUp);
            }
            MainScene.Scene.Framer.RemoveEnterFrameListener(this.onEnterFrame);
            // Also kills a pending move or close tween on this bubble.
            Tween.KillTweensOf(this);
        }

        protected virtual void onEnterFrame(Notif n)
        {
            this.Animate();
        }
    }
}
