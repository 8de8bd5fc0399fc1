using com.nordevo.project.phonefight.view.ui.mobis.faces.skeletons.anchors;
using com.nordevo.fw.unity.view.display;
using com.nordevo.project.phonefight.utils;

namespace com.nordevo.project.phonefight.view.ui.mobis.faces.skeletons.anchors

{
	/// <summary>
	/// Hair anchor: never mirrored. It draws into an unpooled MaskedShape whose mask is fitted to
	/// the sprite. Y reads and writes go to the skin itself, and YFloat is clamped.
	/// </summary>
	public class HairAnchor : Anchor
	{
		public HairAnchor() : base(false)
		{
		}
		
		protected override void onSkinChange()
		{
			if(skin == null)
			{
				skin = new MaskedShape();
				AddChild(skin, 0);
			}
			
			MaskedShape skinShape = skin as MaskedShape;
			skinShape.SetSpriteIDAndAssetID(skinChanged ? anchorModel.FeelingId : anchorModel.Skin.SpriteAssetIdBig.SpriteID, anchorModel.Skin.SpriteAssetIdBig.AssetID);
			skinShape.FitMaskToSprite();
			skinShape.PositionLocked = false;
			// The skin is first bottom-aligned to MainScene.HEIGHT while unlocked, then locked
			// before its Y is set to MobiDisplay.Get(5).
			skinShape.Y = MainScene.HEIGHT - skin.Height;
			skinShape.PositionLocked = true;
			skinShape.Y = (float)MobiDisplay.Get(5);
		}
		
		public override float Y
		{
			get
			{
				return skin.Y;
			}
			set
			{
				skin.Y = value;
			}
		}
		
		public override float YFloat
		{
			get
			{
				return skin.YFloat;
			}
			set
			{
				// Clamps to [-5, 5]: for example, 8 becomes 5 and -7 becomes -5.
				if(value < -5)
				{
					value = -5;
				}
				else if(value > 5)
				{
					value = 5;
				}
				skin.YFloat = value;
			}
		}
	}
}
