/*
 * Builds a button with a text caption under it. The caption is aligned to the button's bottom edge
 * and then moved a scaled 20 units on Y. Lock simply passes through to the button.
 */
using com.nordevo.fw.unity.view.display;
using com.nordevo.project.phonefight.view.components;
using com.nordevo.fw.unity.utils;
using com.nordevo.project.phonefight.utils;

namespace com.nordevo.project.phonefight.view.ui.searchfight
{
	public class SearchFightLinkBtn : Container
	{
		public MobiBt bt ;
		public MobiTextField tf ;

		public SearchFightLinkBtn(string assetId, string txt) : base()
		{
			bt = new MobiBt(assetId, true) ;

			AddChild(bt) ;

			tf = new MobiTextField("font_tekton_25") ;
			tf.Text = txt ;
			UDisplay.align(tf, bt, DisplayAlign.Bottom).Y += MobiDisplay.Get(20) ;

			AddChild(tf) ;
		}

		public void Lock(bool isLocked)
		{
			bt.Lock(isLocked) ;
		}
	}
}
