/*
 * Wraps a display object in a pooled container, centres the object on the container's origin and
 * offsets the container up and to the left by MobiDisplay-scaled amounts. The container starts
 * fully transparent, so a subclass's Play has to fade it in. Changing Delay recomputes Duration
 * through the overridable updateDuration. The constructor also calls updateDuration once, so
 * Duration is set before any Play.
 */
using com.nordevo.fw.unity.notif;
using com.nordevo.fw.unity.tween;
using com.nordevo.fw.unity.tween.commands;
using com.nordevo.fw.unity.tween.easing;
using com.nordevo.fw.unity.utils;
using com.nordevo.fw.unity.view.display;
using ICSharpCode.SharpZipLib.Zip;
using UnityEngine;
using com.nordevo.project.phonefight.utils;
using com.nordevo.fw.unity.collections.pools;

namespace com.nordevo.project.phonefight.view.ui.mobis.faces.anims {
	public class UseAnim : Anim {
		public DisplayObject objectToAnimate;
		protected Container cnt;
		
		protected string useAnimSoundId;
		
		public UseAnim(DisplayObject objectToAnimate) {
			this.objectToAnimate = objectToAnimate;
			
			cnt = Pools.Container.Create();
			// Negative half-size offsets put the object's centre on the container origin, so
			// rotating cnt spins the object about its middle; a width of 80 gives X = -40.
			objectToAnimate.X = -(int)(objectToAnimate.Width * 0.5f);
			objectToAnimate.Y = -(int)(objectToAnimate.Height * 0.5f);
			cnt.AddChild(objectToAnimate);
			cnt.X = -MobiDisplay.Get(100);
			cnt.Y = -MobiDisplay.Get(120);
			AddChild(cnt);
			
			cnt.Alpha = 0;
			
			// This is a virtual call, so a subclass override runs here before the subclass
			// constructor body.
			updateDuration();
		}

		/*********************************** PROPERTY ACCESSORS ************************************/
		public string UseAnimSoundId {
			get { return useAnimSoundId; }
			set { useAnimSoundId = value; }
		}
		
		public virtual float Delay {
			get { return delay; }
			set {
				delay = value;
				updateDuration();
			}
		}
	}
}
