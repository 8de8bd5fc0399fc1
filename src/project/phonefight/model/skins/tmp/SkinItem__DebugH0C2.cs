/*
 * Owned hair skin item "hairs0couronne2" with big and medium sprites from the "hair_2" group; the
 * medium asset name stays "hair_medium_1".
 */
using com.nordevo.fw.unity.file;
using com.nordevo.project.phonefight.model.skins.dto;

namespace com.nordevo.project.phonefight.model.skins.tmp {
	public class SkinItem__DebugH0C2 : SkinItem {
		
		public SkinItem__DebugH0C2() {
			id = "hairs0couronne2";	
			categoryId = SKIN_CATEG_HAIR;
			spriteAssetIdBig = new SpriteAssetID("hair_2", "hair_2_big");
			spriteAssetIdMedium = new SpriteAssetID("hair_2", "hair_medium_1");
			
			isOwned = true;
		}
	}
}
