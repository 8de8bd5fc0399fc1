/*
 * Owned hair skin item "hairs0couronne1" whose big and medium sprites both come from the "hair_1"
 * group; the medium asset is named "hair_medium_1".
 */
using com.nordevo.fw.unity.file;
using com.nordevo.project.phonefight.model.skins.dto;

namespace com.nordevo.project.phonefight.model.skins.tmp {
	public class SkinItem__DebugH0C1 : SkinItem {
		
		public SkinItem__DebugH0C1() {
			id = "hairs0couronne1";	
			categoryId = SKIN_CATEG_HAIR;
			spriteAssetIdBig = new SpriteAssetID("hair_1", "hair_1_big");
			spriteAssetIdMedium = new SpriteAssetID("hair_1", "hair_medium_1");
			
			isOwned = true;
		}
	}
}
