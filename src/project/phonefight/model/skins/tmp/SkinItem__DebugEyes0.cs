/*
 * Eye skin item with id "eyes0" whose only sprite is the big "eyes_test_anim" asset from the
 * "normal" group.
 */
using com.nordevo.fw.unity.file;
using com.nordevo.project.phonefight.model.skins.dto;

namespace com.nordevo.project.phonefight.model.skins.tmp {
	public class SkinItem__DebugEyes0 : SkinItem {
		
		public SkinItem__DebugEyes0() {
			id = "eyes0";
			categoryId = SKIN_CATEG_EYE;
			spriteAssetIdBig = new SpriteAssetID("normal", "eyes_test_anim");
		}
	}
}
