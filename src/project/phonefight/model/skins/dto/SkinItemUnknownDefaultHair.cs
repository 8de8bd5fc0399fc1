/*
 * Skin item whose constructor sets its own id, the hair category and a big sprite, and marks the
 * item as not owned.
 */
namespace com.nordevo.project.phonefight.model.skins.dto {
	
	using com.nordevo.fw.unity.file;
	public class SkinItemUnknownDefaultHair : SkinItem {
		
		public SkinItemUnknownDefaultHair() {
			id = "SkinItemUnknownDefaultHair";
			categoryId = SkinItem.SKIN_CATEG_HAIR;
			spriteAssetIdBig = new SpriteAssetID("normal", "skin_hair_57_big");
			
			isOwned = false;
		}
	}
}
