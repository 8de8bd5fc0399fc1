/*
 * Skin item whose constructor sets its own id, the mouth category and a big sprite from the
 * "normal" group.
 */
namespace com.nordevo.project.phonefight.model.skins.dto {

	using com.nordevo.fw.unity.file;
	public class SkinItemUnknownDefaultMouth : SkinItem {
		
		public SkinItemUnknownDefaultMouth() {
			id = "SkinItemUnknownDefaultMouth";
			categoryId = SkinItem.SKIN_CATEG_MOUTH;
			spriteAssetIdBig = new SpriteAssetID("normal", "skin_mouth_2_big");
		}
	}
}
