/*
 * Owned hair skin item "hairs0couronne5" with big and medium sprites from the "hair_5" group; the
 * medium asset name stays "hair_medium_1".
 */
using com.nordevo.fw.unity.file;
using com.nordevo.project.phonefight.model.skins.dto;

namespace com.nordevo.project.phonefight.model.skins.tmp {
	public class SkinItem__DebugH0C5 : SkinItem {
		
		public SkinItem__DebugH0C5() {
			id = "hairs0couronne5";	
			categoryId = SKIN_CATEG_HAIR;
			spriteAssetIdBig = new SpriteAssetID("hair_5", "hair_5_big");
			spriteAssetIdMedium = new SpriteAssetID("hair_5", "hair_medium_1");
			
			isOwned = true;
		}
	}
}
