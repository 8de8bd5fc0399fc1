/*
 * Owned hair skin item "hairs0couronne6" with big and medium sprites from the "hair_6" group; the
 * medium asset name stays "hair_medium_1".
 */
using com.nordevo.fw.unity.file;
using com.nordevo.project.phonefight.model.skins.dto;

namespace com.nordevo.project.phonefight.model.skins.tmp {
	public class SkinItem__DebugH0C6 : SkinItem {
		
		public SkinItem__DebugH0C6() {
			id = "hairs0couronne6";	
			categoryId = SKIN_CATEG_HAIR;
			spriteAssetIdBig = new SpriteAssetID("hair_6", "hair_6_big");
			spriteAssetIdMedium = new SpriteAssetID("hair_6", "hair_medium_1");
			
			isOwned = true;
		}
	}
}
