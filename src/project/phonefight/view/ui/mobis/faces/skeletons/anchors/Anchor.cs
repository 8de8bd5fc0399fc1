/*
 * A positioned face part that draws a skin sprite taken from an AnchorModel. Assigning Model draws
 * the skin right away and subscribes to the model's SKIN_CHANGE notification, which redraws it;
 * replacing the model first unsubscribes from the old one. The skin shape is created lazily and
 * centred on the anchor's origin. Positions are kept in coords as whole numbers.
 */
using com.nordevo.project.phonefight.view.ui.mobis.faces.skeletons;
using com.nordevo.fw.unity.notif;
using UnityEngine;
using com.nordevo.fw.unity.view.display;
using com.nordevo.fw.unity.collections.pools;

namespace com.nordevo.project.phonefight.view.ui.mobis.faces.skeletons.anchors

{
	public class Anchor : Container
	{
		protected bool invertScaleX;
		protected Vector2 coords;
		public ContentObject skin;
		protected Shape accessory;
		protected AnchorModel anchorModel;
		internal Skeleton skeleton;
		/// <summary>
		/// Stays false until the first SKIN_CHANGE notification and then stays true, switching the
		/// sprite source to FeelingId.
		/// </summary>
		protected bool skinChanged;
		
		public Anchor(bool invertScaleX)
		{
			this.invertScaleX = invertScaleX;
			coords = new Vector2(0, 0);
		}
		
		private void skinChangeHandler(Notif n)
		{
			skinChanged = true;
			onSkinChange();
		}
		
		private void updateCoords()
		{
			X = coords.x;
			Y = coords.y;
		}
		
		private void onModelUpdate()
		{
			onSkinChange();
			anchorModel.AddNotifListener(AnchorNotif.SKIN_CHANGE, skinChangeHandler);
		}
		
		protected virtual void onSkinChange()
		{
			if(anchorModel.Skin == null)
			{
				return;
			}
			
			if(skin == null)
			{
				// The skin is taken from the shape pool and put at child index 0, behind any later
				// children.
				skin = Pools.Shape.Create();
				
				if(invertScaleX)
				{
					skin.ScaleX = -1;
				}
				
				AddChild(skin, 0);
			}
			
			Shape skinShape = skin as Shape;
			skinShape.SetSpriteIDAndAssetID(skinChanged ? anchorModel.FeelingId : anchorModel.Skin.SpriteAssetIdBig.SpriteID, anchorModel.Skin.SpriteAssetIdBig.AssetID);
			// This centres the sprite. For example, with width 40, X becomes -20; a mirrored skin
			// draws leftward from X, so 40 is added back and X becomes 20.
			skin.X = -skin.Width*0.5f;
			if(skin.ScaleX == -1)
			{
				skin.X += skin.Width;
			}
			skin.Y = -skin.Height*0.5f;
		}
		
		public Anchor setX(float val)
		{
			// The cast truncates toward zero, so 12.7 becomes 12 and -3.6 becomes -3.
			coords.x = (int)val;
			X = coords.x;
			return this;
		}
		
		public Anchor setY(float val)
		{
			coords.y = (int)val;
			Y = coords.y;
			return this;
		}
		
		public Anchor setPosition(float valX, float valY)
		{
			coords.x = (int)valX;
			coords.y = (int)valY;
			updateCoords();
			return this;
		}

		public override void Destroy()
		{
			anchorModel.RemoveNotifListener(AnchorNotif.SKIN_CHANGE, skinChangeHandler);
			base.Destroy();
		}
		
		public Vector2 Coords
		{
			get
			{
				// Vector2 is a struct, so callers get a copy and cannot move the anchor through
				// it.
				return coords;
			}
		}
		
		public AnchorModel Model
		{
			get
			{
				return anchorModel;
			}
			set
			{
				if(anchorModel != null)
				{
					anchorModel.RemoveNotifListener(AnchorNotif.SKIN_CHANGE, skinChangeHandler);
				}
				anchorModel = value;
				onModelUpdate();
			}
		}
	}
}
