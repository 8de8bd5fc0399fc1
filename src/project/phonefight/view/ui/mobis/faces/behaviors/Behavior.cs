/*
 * Holds a named facial behaviour as a set of tween recipes keyed by skeleton anchor. Subclasses
 * fill the recipes in their constructors with AddTweenModel. Play resolves each anchor on a given
 * skeleton, builds one tween per recipe and starts all of them at once. It keeps every tween it
 * generated so Destroy can tear those tweens down together with the recipes.
 */
using System.Collections.Generic;
using com.nordevo.fw.unity.tween;
using com.nordevo.fw.unity.tween.easing;
using com.nordevo.fw.unity.utils;
using com.nordevo.fw.unity.view.display;
using ICSharpCode.SharpZipLib.Zip;
using UnityEngine;
using com.nordevo.project.phonefight.utils;
using com.nordevo.project.phonefight.view.ui.mobis.faces.skeletons;
using com.nordevo.project.phonefight.view.ui.mobis.faces.skeletons.anchors;

namespace com.nordevo.project.phonefight.view.ui.mobis.faces.behaviors {
	public class Behavior {
		public const string Angry 			= "angry";
		public const string Attack 			= "attack";
		public const string Breathing 		= "breathing";
		public const string BreathingSad	= "breathing_sad";
		public const string Defense 		= "defense";
		public const string Dingo 			= "dingo";
		public const string Laugh 			= "laugh";
		public const string Sad 			= "sad";
		public const string SadStart 		= "sad_start";
		public const string SadEnd		 	= "sad_end";
		public const string Sleep 			= "sleep";
		public const string SleepStart 		= "sleep_start";
		public const string SleepEnd 		= "sleep_end";
		public const string SleepRepeat		= "sleep_repeat";
		public const string Smile1			= "smile1";
		public const string Smile1Sad		= "smile1_sad";
		public const string Smile1Start		= "smile1_start";
		public const string Smile1End 		= "smile1_end";
		public const string Smile2 			= "smile2";
		public const string Smile2Start		= "smile2_start";
		public const string Smile2End		= "smile2_end";
		public const string Wink			= "wink";
		public const string WinkUnique		= "wink_unique";
	
		/// <summary>
		/// An anchor can hold several models; they are all started together when Play runs.
		/// </summary>
		private Dictionary<AnchorId, List<TweenModel>> modelsByTargetId;
		
		/// <summary>
		/// Accumulates across Play calls, so each Play adds more tweens for Destroy to clean up.
		/// </summary>
		protected List<Tween> generatedTweens;
		
		
		public string Id;	//the behavior id (see consts above)
		public float Duration;
		
		
		public Behavior(string id) : this(id, 0) { }
		
		public Behavior(string id, float duration) {
			Id = id;
			Duration = duration;
			modelsByTargetId = new Dictionary<AnchorId, List<TweenModel>>();
			generatedTweens = new List<Tween>();
		}

		/************************************* PUBLIC METHODS *************************************/
		public Behavior AddTweenModel(AnchorId targetId, TweenModel model) {
			List<TweenModel> list;
			if (modelsByTargetId.ContainsKey(targetId)) {
				list = modelsByTargetId[targetId];
			} else {
				list = new List<TweenModel>();
				modelsByTargetId[targetId] = list;
			}
			list.Add(model);
			return this;
		}
		
		/// <summary>
		/// Tweens for different anchors are started one after another in dictionary order within a
		/// single call, so they begin together. The skeleton must supply an anchor for every key
		/// that was added.
		/// </summary>
		public void Play(Skeleton skeleton, int repeatCount) {
			foreach (KeyValuePair<AnchorId, List<TweenModel>> pair in modelsByTargetId) {
				Anchor target = skeleton.GetAnchor(pair.Key);
				for (int i = 0, j = pair.Value.Count; i < j; i++) {
					Tween t = pair.Value[i].GetTween(target);
					t.Start();
					generatedTweens.Add(t);
				}
			}
		}
		
		public void Play(Skeleton skeleton) {
			Play(skeleton, 1);
		}
		
		/// <summary>
		/// The null check guards the recipe loop; generatedTweens is created in the constructor and
		/// is not null-checked.
		/// </summary>
		public void Destroy() {
			if (modelsByTargetId != null) {
				foreach (KeyValuePair<AnchorId, List<TweenModel>> pair in modelsByTargetId) {
					foreach (TweenModel model in pair.Value) { model.Destroy(); }
				}
			}
			foreach (Tween generatedTween in generatedTweens) {
				generatedTween.Destroy();
			}
		}
	}
}
