/*
 * Skin item whose constructor sets its own id, the background category and a big sprite from the
 * "normal" group.
 */
namespace com.nordevo.project.phonefight.model.skins.dto {
	
	using com.nordevo.fw.unity.file;
	public class SkinItemUnknownDefaultSkin : SkinItem {
		
		public SkinItemUnknownDefaultSkin() {
			id = "SkinItemUnknownDefaultSkin";
			categoryId = SkinItem.SKIN_CATEG_BG;
			spriteAssetIdBig = new SpriteAssetID("normal", "skin_bg_565656_big");
		}
	}
}
