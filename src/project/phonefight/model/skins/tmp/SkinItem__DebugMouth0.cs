/*
 * Mouth skin item "mouths0" whose big sprite comes from the "closed" group, not "normal" as in the
 * eye and nose items here.
 */
using com.nordevo.fw.unity.file;
using com.nordevo.project.phonefight.model.skins.dto;

namespace com.nordevo.project.phonefight.model.skins.tmp {
	public class SkinItem__DebugMouth0 : SkinItem {
		
		public SkinItem__DebugMouth0() {
			id = "mouths0";
			categoryId = SKIN_CATEG_MOUTH;
			spriteAssetIdBig = new SpriteAssetID("closed", "mouth_test_anim");
		}
	}
}
