/*
 * Nose skin item with id "nose0big0" whose only sprite is the big "nose_test_anim" asset from the
 * "normal" group.
 */
using com.nordevo.fw.unity.file;
using com.nordevo.project.phonefight.model.skins.dto;

namespace com.nordevo.project.phonefight.model.skins.tmp {
	public class SkinItem__DebugNoze0 : SkinItem {
		
		public SkinItem__DebugNoze0() {
			id = "nose0big0";
			categoryId = SKIN_CATEG_NOSE;
			spriteAssetIdBig = new SpriteAssetID("normal", "nose_test_anim");
		}
	}
}
