/*
 * Skin item whose constructor sets its own id, the eye category and a big sprite from the "normal"
 * group.
 */
namespace com.nordevo.project.phonefight.model.skins.dto {

	using com.nordevo.fw.unity.file;
	public class SkinItemUnknownDefaultEyes : SkinItem {
		
		public SkinItemUnknownDefaultEyes() {
			id = "SkinItemUnknownDefaultEyes";
			categoryId = SkinItem.SKIN_CATEG_EYE;
			spriteAssetIdBig = new SpriteAssetID("normal", "skin_eye_20_big");
		}
	}
}
