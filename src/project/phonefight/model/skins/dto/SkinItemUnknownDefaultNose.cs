/*
 * Skin item whose constructor sets its own id, the nose category and a big sprite from the
 * "normal" group.
 */
namespace com.nordevo.project.phonefight.model.skins.dto {
	
	using com.nordevo.fw.unity.file;
	public class SkinItemUnknownDefaultNose : SkinItem {
		
		public SkinItemUnknownDefaultNose() {
			id = "SkinItemUnknownDefaultNose";
			categoryId = SkinItem.SKIN_CATEG_NOSE;
			spriteAssetIdBig = new SpriteAssetID("normal", "skin_nose_52_big");
		}
	}
}
