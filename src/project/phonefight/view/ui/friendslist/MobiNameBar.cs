/*
 * A name label for the friends list: a pooled background shape with a single-line text field over
 * it, whose text and vertical position are refreshed each time MobiName is set.
 */
using UnityEngine;
using com.nordevo.fw.unity.view.display;
using com.nordevo.project.phonefight.model;
using com.nordevo.fw.unity.collections.pools;

using com.nordevo.project.phonefight.utils;

namespace com.nordevo.project.phonefight.view.ui.friendslist
{
	public class MobiNameBar : Container
	{
		private string mobiName;
		private Shape bg;
		private TextField tfName;
		/// <summary>
		/// Setting the name re-runs update, which relies on the children the constructor has
		/// already built.
		/// </summary>
		public string MobiName{
			get {return mobiName;}
			set{
				mobiName=value;
				update ();
			}
		}
		public MobiNameBar ()
		{
			init();
		}
		private void init(){

			bg = Pools.Shape.Create("friendlist_bgname");
			AddChild (bg);

			tfName = Pools.TextField.Create("font_tekton_25");
			tfName.Multiline = false;
			tfName.ForcedWidth=(int)(bg.Width-MobiDisplay.Get(14f));
			tfName.X = MobiDisplay.Get(6);
			tfName.ForcedZValue=-900;
			AddChild (tfName);
		}
		private void update(){
			tfName.Text = mobiName;
			// Centres the text vertically on the background, then adds a small offset; for
			// example, a 40-high background and 30-high text give 5 plus that offset.
			tfName.Y=(bg.Height-tfName.Height)*0.5f+MobiDisplay.Get(4);
		}
	}
}
