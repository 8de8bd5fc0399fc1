/*
 * Owned hair skin item "hairs0couronne3" with big and medium sprites from the "hair_3" group; the
 * medium asset name stays "hair_medium_1".
 */
using com.nordevo.fw.unity.file;
using com.nordevo.project.phonefight.model.skins.dto;

namespace com.nordevo.project.phonefight.model.skins.tmp {
	public class SkinItem__DebugH0C3 : SkinItem {
		
		public SkinItem__DebugH0C3() {
			id = "hairs0couronne3";	
			categoryId = SKIN_CATEG_HAIR;
			spriteAssetIdBig = new SpriteAssetID("hair_3", "hair_3_big");
			spriteAssetIdMedium = new SpriteAssetID("hair_3", "hair_medium_1");
			
			isOwned = true;
		}
	}
}
