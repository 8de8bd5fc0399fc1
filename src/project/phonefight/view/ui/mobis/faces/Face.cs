/*
 * Draws a mobi face as a skeleton of anchors over a transparent full-scene background and plays
 * named behaviors on that skeleton. The anchors' models come from a linked SkinDescription: one
 * notif type updates a single anchor, the other updates every anchor. PlayBehavior runs a
 * registered behavior, then tweens a delay of its duration on the face. That delay's command
 * either replays the behavior, for a loop, or calls OnBehaviorComplete, which falls back to the
 * basic behavior chosen with SetBasicBehavior. PlayAnim adds a centred anim that removes itself
 * and raises END_ANIM when it completes.
 */
using com.nordevo.fw.unity.collections.pools;
using com.nordevo.fw.unity.notif;
using com.nordevo.fw.unity.view.display;
using com.nordevo.fw.unity.view.display.materials;
using com.nordevo.project.phonefight.enums;
using com.nordevo.project.phonefight.model.skins;
using com.nordevo.project.phonefight.notif;
using com.nordevo.project.phonefight.utils;
using com.nordevo.project.phonefight.view.ui.mobis.faces.anims;
using com.nordevo.project.phonefight.view.ui.mobis.faces.behaviors;
using com.nordevo.project.phonefight.view.ui.mobis.faces.skeletons;
using com.nordevo.project.phonefight.view.ui.mobis.faces.skeletons.anchors;
using System;
using System.Collections.Generic;
using com.nordevo.fw.unity.tween;
using com.nordevo.project.phonefight.view.ui.mobis.faces.behaviors.types;

namespace com.nordevo.project.phonefight.view.ui.mobis.faces
{
	public class Face : Container
	{
		/// <summary>
		/// Notif name the face dispatches once an anim started by PlayAnim has completed and been
		/// destroyed.
		/// </summary>
		public const string END_ANIM = "onEndFaceAnim";

		#region Vars

		private SkinDescription skin;
		/// <summary>
		/// Keyed by Behavior.Id, so registering a second behavior with the same id replaces the
		/// first.
		/// </summary>
		private Dictionary<string, Behavior> behaviorsById;

		private Shape background;
		private Skeleton skeleton;

		private string currentBehaviorId;
		/// <summary>
		/// Behavior the face returns to after a non-looping behavior ends; null means the face then
		/// stays still.
		/// </summary>
		private string basicBehaviorId;
		private bool basicBehaviorLoop;
		/// <summary>
		/// True from the start of PlayBehavior until a non-looping behavior's delay completes; a
		/// looping behavior keeps it true.
		/// </summary>
		private bool playingBehavior;

		protected float forcedWidth;
		protected float forcedHeight;
		protected float forcedScaleX;
		protected float forcedScaleY;

		#region behaviors

		public const string BEHAVIOR_ANGRY = "angry";
		public const string BEHAVIOR_LAUGH = "laugh";
		public const string BEHAVIOR_DINGO = "dingo";
		public const string BEHAVIOR_ATTACK = "attack";
		public const string BEHAVIOR_DEFENSE = "defense";
		public const string BEHAVIOR_SAD = "sad";
		public const string BEHAVIOR_SAD_START = "sadStart";
		public const string BEHAVIOR_SAD_END = "sadEnd";
		public const string BEHAVIOR_SMILE1 = "smile1";
		public const string BEHAVIOR_SMILE1_SAD = "smile1Sad";
		public const string BEHAVIOR_SMILE1_START = "smile1Start";
		public const string BEHAVIOR_SMILE1_END = "smile1End";
		public const string BEHAVIOR_SMILE2 = "smile2";
		public const string BEHAVIOR_SMILE2_START = "smile2Start";
		public const string BEHAVIOR_SMILE2_END = "smile2End";
		public const string BEHAVIOR_WINK = "wink";
		public const string BEHAVIOR_WINK_UNIQUE = "winkUnique";
		public const string BEHAVIOR_SLEEP = "sleep";
		public const string BEHAVIOR_SLEEP_START = "sleepStart";
		public const string BEHAVIOR_SLEEP_REPEAT = "sleepRepeat";
		public const string BEHAVIOR_SLEEP_END = "sleepEnd";
		public const string BEHAVIOR_BREATHING = "breathing";
		public const string BEHAVIOR_BREATHING_SAD = "breathingSad";

		#endregion

		/// <summary>
		/// When set, anims played afterwards get ScaleX -1 and are flipped horizontally.
		/// </summary>
		public bool MirrorAnim = false;

		#endregion

		#region Constructor

		public Face(float width, float height) : this(null, width, height)
		{
		}

		public Face(SkinDescription skin, float width, float height)
		{
			forcedWidth = width;
			forcedHeight = height;
			// Children are laid out in full scene coordinates and the whole face is scaled, e.g.
			// width 320 on a 640-wide scene gives ScaleX 0.5.
			ScaleX = forcedScaleX = width / MainScene.WIDTH;
			ScaleY = forcedScaleY = height / MainScene.HEIGHT;
			
			// The order matters: the dictionary must exist before initBehaviors, and the skeleton
			// before LinkTo, because updateSkin walks its anchors.
			behaviorsById = new Dictionary<string, Behavior>();
			initBackground();
			initSkeleton();
			initBehaviors();

			if (skin != null)
			{
				LinkTo(skin);
			}
		}

		#endregion

		#region Life cycle

		private void skinChangedHandler(Notif n)
		{
			SkinModelNotif skinNotif = (SkinModelNotif) n;

			// Only the anchor named in the notif gets a new model; the other anchors keep theirs.
			skeleton.GetAnchor(skinNotif.AnchoId).Model = skinNotif.Skin.GetAnchorModel(skinNotif.AnchoId);
		}

		private void skinChangedAllHandler(Notif n)
		{
			updateSkin();
		}

		private void animCompleteHandler(Notif n)
		{
			Anim anim = (Anim) n.CurrentTarget;
			// The listener is removed before the anim is destroyed, and END_ANIM is dispatched
			// only after the anim has left the display list.
			anim.RemoveNotifListener(Notif.COMPLETE, animCompleteHandler);

			this.RemoveChild(anim);
			anim.Destroy();

			DispatchNotif(new Notif(END_ANIM));
		}

		#endregion

		#region Init

		private void initBackground()
		{
			
			var w = MainScene.WIDTH;
			var h = MainScene.HEIGHT;
			// The transparent shape covers the whole scene so that touches anywhere on it reach
			// the face; Interactive is forwarded to it.
			background = Pools.Shape.Create(ColorMaterialManager.GetInstance().GetMaterial(ColorEnum.ALPHA_ZERO), w, h);
			AddChild(background);
		}

		private void initSkeleton()
		{
			skeleton = new Skeleton();
			AddChild(skeleton);

			// Positions are in MobiDisplay units, except the skin anchor at the scene centre; the
			// hair anchor gets no position.
			skeleton.CreateAnchor(AnchorId.Skin).setPosition(MainScene.WIDTH / 2, MainScene.HEIGHT / 2);
			skeleton.CreateAnchor(AnchorId.Mouth).setPosition(MobiDisplay.Get(318), MobiDisplay.Get(365));
			skeleton.CreateAnchor(AnchorId.EyeL).setPosition(MobiDisplay.Get(176), MobiDisplay.Get(569));
			skeleton.CreateAnchor(AnchorId.EyeR).setPosition(MobiDisplay.Get(463), MobiDisplay.Get(569));
			skeleton.CreateAnchor(AnchorId.Nose).setPosition(MobiDisplay.Get(321), MobiDisplay.Get(530));
			skeleton.CreateAnchor(AnchorId.Hair);
		}

		private void initBehaviors()
		{
			RegisterBehavior(new AngryBehavior());
			RegisterBehavior(new LaughBehavior());
			RegisterBehavior(new DingoBehavior());
			RegisterBehavior(new AttackBehavior());
			RegisterBehavior(new DefenseBehavior());
			RegisterBehavior(new SadBehavior());
			RegisterBehavior(new SadStartBehavior());
			RegisterBehavior(new SadEndBehavior());
			RegisterBehavior(new Smile1Behavior());
			RegisterBehavior(new Smile1SadBehavior());
			RegisterBehavior(new Smile1StartBehavior());
			RegisterBehavior(new Smile1EndBehavior());
			RegisterBehavior(new Smile2Behavior());
			RegisterBehavior(new Smile2StartBehavior());
			RegisterBehavior(new Smile2EndBehavior());
			RegisterBehavior(new WinkBehavior());
			RegisterBehavior(new WinkUniqueBehavior());
			RegisterBehavior(new SleepBehavior());
			RegisterBehavior(new SleepStartBehavior());
			RegisterBehavior(new SleepRepeatBehavior());
			RegisterBehavior(new SleepEndBehavior());
			RegisterBehavior(new BreathingBehavior());
			RegisterBehavior(new BreathingSadBehavior());
		}

		public Anchor GetAnchor(AnchorId id)
		{
			return skeleton.GetAnchor(id);
		}

		public void RegisterBehavior(Behavior behavior)
		{
			behaviorsById[behavior.Id] = behavior;
		}

		#endregion

		#region Executions

		/// <summary>
		/// Replays the basic behavior with its loop flag and returns its duration, or returns 0
		/// when none is set.
		/// </summary>
		public float PlayBehavior()
		{
			if (basicBehaviorId == null) return 0.0f;

			return PlayBehavior(basicBehaviorId, basicBehaviorLoop);
		}

		public void UnRegisterBehaviors()
		{
			MainAlsarex.DebugPool("UnRegisterBehaviors : " + behaviorsById.Count);

			// Each behavior is destroyed, but the entries stay in the dictionary.
			foreach (KeyValuePair<string, Behavior> kvp in behaviorsById)
			{
				kvp.Value.Destroy();
			}
		}

		public float PlayBehavior(string id)
		{
			return PlayBehavior(id, false);
		}

		public float PlayBehavior(string id, bool loop)
		{
			currentBehaviorId = id;
			
			// Killing the face's tweens drops the pending completion or loop delay of the previous
			// behavior, so only the newest behavior schedules an end. This also stops a running
			// Shake, which tweens the same target.
			Tween.KillTweensOf(this);

			Behavior behavior = behaviorsById[id];
			if (behavior != null) behavior.Play(skeleton);

			// The behavior's duration is both the delay before the next step and the value
			// returned to the caller.
			float duration = behavior.Duration;

			if (loop)
			{
				// For a loop, PlayBehaviorLoopCommand dispatches COMPLETE after each cycle and
				// plays the same id again, so OnBehaviorComplete is never reached.
				Tween.Create(this).Delay(duration).Apply(TweenParams.Create().OnComplete(new PlayBehaviorLoopCommand(this, id)));	
			}
			else
			{
				Tween.Create(this).Delay(duration).Apply(TweenParams.Create().OnComplete(new BehaviorCompleteCommand(this)));	
			}

			playingBehavior = true;

			return duration;
		}

		public void SetBasicBehavior(string id)
		{
			SetBasicBehavior(id, false);
		}

		public void SetBasicBehavior(string id, bool loop)
		{
			basicBehaviorId = id;
			basicBehaviorLoop = loop;

			// If a behavior is playing, the new basic behavior waits for OnBehaviorComplete. So
			// once a looping behavior runs, a later basic behavior only starts after a one-shot
			// PlayBehavior ends. MobiFaceUI sets looping breathing on a fresh face, so it starts
			// at once.
			if (playingBehavior == false)
			{
				PlayBehavior(basicBehaviorId, basicBehaviorLoop);	
			}
		}

		public float GetBehaviorDuration(string id)
		{
			Behavior behavior = behaviorsById[id];
			if (behavior != null) return behavior.Duration;

			return 0.0f;
		}

		#endregion

		#region Skin

		/// <summary>
		/// Listeners on a previously linked skin are removed on each call; those on the last skin
		/// linked are removed in Destroy.
		/// </summary>
		public virtual void LinkTo(SkinDescription skin)
		{
			// Listeners are moved from the old skin to the new one, so only one skin drives the
			// anchors at a time.
			if (this.skin != null)
			{
				this.skin.RemoveNotifListener("notifChange", skinChangedHandler);
				this.skin.RemoveNotifListener("notifChangeAll", skinChangedAllHandler);
			}

			this.skin = skin;

			this.skin.AddNotifListener("notifChange", skinChangedHandler);
			this.skin.AddNotifListener("notifChangeAll", skinChangedAllHandler);

			updateSkin();
		}

		private void updateSkin()
		{
			// For each anchor in the skeleton, the skin supplies a model, and that model goes to
			// the anchor matching its own AnchorId.
			List<AnchorId> anchorIds = skeleton.AnchorIds;
			int len = anchorIds.Count;

			for (int i = 0; i < len; i++)
			{
				AnchorModel model = skin.GetAnchorModel(anchorIds[i]);
				skeleton.GetAnchor(model.AnchorId).Model = model;
			}
		}

		#endregion

		#region Anims

		public void PlayAnim(Anim anim)
		{
			// Anims are positioned at the scene centre, inside the face's scaled coordinates.
			anim.X = (int)(MainScene.WIDTH * 0.5f);
			anim.Y = (int)(MainScene.HEIGHT * 0.5f);

			if (MirrorAnim)
			{
				anim.ScaleX = -1;
			}

			anim.Play();
			anim.AddNotifListener(Notif.COMPLETE, animCompleteHandler);
			AddChild(anim);
		}

		#endregion

		#region Fans

		public void Shake()
		{
			// Seven steps of 0.04 s each, about 0.28 s in total. The offsets are taken from Y at
			// call time, so the face ends at the Y it started from.
			Tween.Create( this )
				.To(0.04f, TweenParams.Create().PositionY(Y - MobiDisplay.Get(10)))
				.To(0.04f, TweenParams.Create().PositionY(Y + MobiDisplay.Get(10)))
				.To(0.04f, TweenParams.Create().PositionY(Y - MobiDisplay.Get(8)))
				.To(0.04f, TweenParams.Create().PositionY(Y + MobiDisplay.Get(8)))
				.To(0.04f, TweenParams.Create().PositionY(Y + MobiDisplay.Get(5)))
				.To(0.04f, TweenParams.Create().PositionY(Y - MobiDisplay.Get(3)))
				.To(0.04f, TweenParams.Create().PositionY(Y));
		}

		#endregion

		#region Destroyer
		
		internal void OnBehaviorComplete()
		{
			// COMPLETE is dispatched before playingBehavior is cleared, so listeners still see a
			// behavior as playing.
			DispatchNotif(new Notif(Notif.COMPLETE));

			playingBehavior = false;
			if (basicBehaviorId == null) return;
			
			PlayBehavior(basicBehaviorId, basicBehaviorLoop);
		}

		public override void Destroy()
		{
			UnRegisterBehaviors();

			background.Destroy();

			if (skin != null)
			{
				skin.RemoveNotifListener("notifChange", skinChangedHandler);
				skin.RemoveNotifListener("notifChangeAll", skinChangedAllHandler);
			}
			
			base.Destroy();
		}

		#endregion

		#region Getters / Setters


		/// <summary>
		/// Interactivity lives on the background shape rather than on the container.
		/// </summary>
		public override bool Interactive
		{
			get { return background.Interactive; }
			set { background.Interactive = value; }
		}

		public float ForcedWidth
		{
			get { return forcedWidth; }
		}

		public float ForcedHeight
		{
			get { return forcedHeight; }
		}

		public float ForcedScaleX
		{
			get { return forcedScaleX; }
		}

		public float ForcedScaleY
		{
			get { return forcedScaleY; }
		}

		#endregion
	}

	/// <summary>
	/// Tween command that ends one cycle of a looping behavior. Replaying with loop true kills its
	/// own tween and schedules the next cycle.
	/// </summary>
	public class PlayBehaviorLoopCommand : TweenCommand
	{
		private Face face;
		private string id;

		public PlayBehaviorLoopCommand(Face face, string id)
		{
			this.face = face;
			this.id = id;
		}

		public override void Execute()
		{
			face.DispatchNotif(new Notif(Notif.COMPLETE));
			face.PlayBehavior(id, true);
		}

		public override void Destroy()
		{
			face = null;
		}
	}

	/// <summary>
	/// Tween command that ends a one-shot behavior by handing control back to the face.
	/// </summary>
	public class BehaviorCompleteCommand : TweenCommand
	{
		private Face face;

		public BehaviorCompleteCommand(Face face)
		{
			this.face = face;
		}

		public override void Execute()
		{
			face.OnBehaviorComplete();
		}

		public override void Dispose()
		{
			face = null;
		}
	}
}
