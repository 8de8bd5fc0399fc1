/*
 * A tween command that, when run, switches the target anchor's model to a fixed feeling id.
 * Behaviours attach it to tween steps to swap face skins at a chosen moment.
 */
using com.nordevo.fw.unity.tween;
using com.nordevo.fw.unity.tween.easing;
using com.nordevo.fw.unity.utils;
using com.nordevo.fw.unity.view.display;
using ICSharpCode.SharpZipLib.Zip;
using UnityEngine;
using com.nordevo.project.phonefight.view.ui.mobis.faces.skeletons.anchors;

namespace com.nordevo.project.phonefight.view.ui.mobis.faces.behaviors {
	public class SkinCommand : TweenCommand {
		private string feelingId;
		
		
		public SkinCommand(string feelingId) {
			this.feelingId = feelingId;
		}

		public override void Execute() {
			// Any target that is not an Anchor is ignored, so the command does nothing on other
			// objects.
			if (!(target is Anchor)) {return;}
			Anchor anchor = (Anchor)target;
			anchor.Model.FeelingId = feelingId;
		}
	}
}
