/*
 * A small panel that draws a background shape with one white text field inset 8 units from its
 * corner; update swaps the text without touching the background or layout.
 */
using com.nordevo.fw.unity.view.display;
using com.nordevo.project.phonefight.utils;
using com.nordevo.fw.unity.view.display.materials;
using com.nordevo.project.phonefight.enums;
using com.nordevo.fw.unity.collections.pools;

namespace com.nordevo.project.phonefight.view.ui.friendslist
{
	public class MobisListEntryMobiInfoDisplayer : Container {

		public TextField tf;
        public Shape bg;

		public MobisListEntryMobiInfoDisplayer(string t) {
            bg = Pools.Shape.Create("friendlist_mobi_info_bg");
            AddChild(bg);
			
			tf = Pools.TextField.Create("font_tekton_25_white");
            tf.Text = t;

            tf.ForcedZValue = -700;
			tf.X = MobiDisplay.Get(8);
			tf.Y = MobiDisplay.Get(8);
			AddChild( tf );
		}
		
		public void update( string t ) { 
		    tf.Text = t;
		}
	}
}
