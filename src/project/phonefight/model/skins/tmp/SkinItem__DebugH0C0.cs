/*
 * Hair skin item "hairs0couronne0", not owned, that sets both a big and a medium sprite; its
 * medium sprite is the same group and asset as in "hairs0couronne1".
 */
using com.nordevo.fw.unity.file;
using com.nordevo.project.phonefight.model.skins.dto;

namespace com.nordevo.project.phonefight.model.skins.tmp {
	public class SkinItem__DebugH0C0 : SkinItem {
		
		public SkinItem__DebugH0C0() {
			id = "hairs0couronne0";	
			categoryId = SKIN_CATEG_HAIR;
			spriteAssetIdBig = new SpriteAssetID("normal", "hair_test_anim");
			spriteAssetIdMedium = new SpriteAssetID("hair_1", "hair_medium_1");
			
			isOwned = false;
		}
	}
}
