/*
 * Draws one sprite frame as a four-vertex mesh cropped to a mask rectangle. Setting SpriteID or
 * calling SetSpriteIDAndAssetID fetches sprite data from the default scene's AssetsManager and
 * takes its material and first frame. It then allocates the vertex buffers and fits the mask to
 * that frame, which builds the mesh. Every later change to Mask, XMaskedObject, YMaskedObject or
 * the unlocked X/Y setters runs updateGeometry, which clips the size and shrinks the UV span to
 * match, applies any enlargement ratio and writes rounded corners to the mesh. From construction
 * until Destroy the instance listens for ON_MATERIAL_UPDATED and reloads itself when the notified
 * asset ID is its own.
 */
using System;
using com.nordevo.fw.unity.notif;
using com.nordevo.fw.unity.view.display;
using com.nordevo.fw.unity.view.display.data.spritesheet;
using UnityEngine;

namespace com.nordevo.fw.unity.view.display {

	public class MaskedShape : ContentObject {
		
		//-------------------------------
		// vars
		//

		private	String		spriteID;
		/// <summary>
		/// Null means the asset ID is resolved from spriteID through GetAssetIdWithSpriteId
		/// whenever it is needed; the SpriteID setter clears it, while SetSpriteIDAndAssetID sets
		/// it.
		/// </summary>
		private String		assetID;
		private Rect		spriteFrame;
		private float		spriteWidth;
		private float		spriteHeight;
		/// <summary>
		/// Taken from the first frame; x and y are the start of the UV range and width and height
		/// are read as its end coordinates, not as extents, as the formula in updateRect shows.
		/// </summary>
		private Rect		spriteUvs;
		
		private	Rect		rect;
		/// <summary>
		/// Same layout as spriteUvs: width and height hold the far U and V, not sizes.
		/// </summary>
		private	Rect		uvs;

		private Vector3[]	vertices;
		private Vector2[]	uv;
		/// <summary>
		/// Null until initWithSpriteID runs; updateGeometry returns early while vertices is null.
		/// </summary>
		private int[]		indices;

		private Rect		mask;
		private float		xMaskedObject;
		/// <summary>
		/// Offsets added to the quad position, and subtracted from the clipped size when the sprite
		/// is at least as large as the mask.
		/// </summary>
		private float		yMaskedObject;

		private bool		positionLocked;
		
		//-------------------------------
		// constructor
		//

		public MaskedShape() {
			Scene.DefaultScene.AssetsManager.AddNotifListener("ON_MATERIAL_UPDATED", onAssManMatUpdated);
			rect = new Rect(0,0,0,0);
			uvs = new Rect(0,0,0,0);
		}
		
		public MaskedShape(string spriteID) {
			Scene.DefaultScene.AssetsManager.AddNotifListener("ON_MATERIAL_UPDATED", onAssManMatUpdated);
			// The setter already builds the mesh; the two lines after it zero rect and uvs, which
			// updateRect recomputes on every geometry update, so the built mesh is unchanged.
			SpriteID = spriteID;
			rect = new Rect(0,0,0,0);
			uvs = new Rect(0,0,0,0);
		}

		//-------------------------------
		// public API
		//

		private void initWithSpriteID() {
			SpriteData spData		= Scene.DefaultScene.AssetsManager.GetSpriteData(spriteID, this.assetID);
			// On a failed lookup the shape keeps its previous material and geometry.
			if(spData==null) {
				Debug.LogError("ERROR >> Le SpriteData lié au 'spriteID' " + spriteID + " n'a pas été trouvé.");
				return;
			}

			this.material			= spData.Mat;

			updateMaterial();

			this.spriteFrame		= spData.Frames[0].Frame;
			this.spriteWidth		= spriteFrame.width;
			this.spriteHeight		= spriteFrame.height;
			this.spriteUvs			= spData.Frames[0].UVs;

			width 					= spriteFrame.width;
			height					= spriteFrame.height;
			// The buffers must exist before FitMaskToSprite, because the Mask setter leads to
			// updateGeometry, which does nothing while vertices is null.
			initBaseShape();
			FitMaskToSprite();

			Name					= "MaskedShape";
		}

		private void initBaseShape() {
			vertices				= new Vector3[] { new Vector3(0,0,0), new Vector3(0,0,0), new Vector3(0,0,0), new Vector3(0,0,0) };
			uv						= new Vector2[] { new Vector2(0,0), new Vector2(0,0), new Vector2(0,0), new Vector2(0,0) };
			// Two triangles over the corners (x0,y0), (x0,y1), (x1,y1), (x1,y0), sharing vertices
			// 0 and 2.
			indices					= new int[] { 0, 1, 2, 0, 2, 3 };
		}

		private void onMask() {
			updateGeometry();
		}
		
		private void updateGeometry() {
			if(vertices == null) {
				return;
			}
			updateRect();

			string assetId = this.assetID;
			if(assetId == null && this.spriteID != null) {
				assetId = Scene.DefaultScene.AssetsManager.GetAssetIdWithSpriteId(this.spriteID);
			}
			// Applied after updateRect, so the UV span comes from the unenlarged size: with width
			// 50 and ratio 2 the quad is 100 units wide but shows the same texels.
			if(Scene.DefaultScene.Config.ShouldEnlargeAsset(assetId)) {
				float ratio = Scene.DefaultScene.Config.EnlargementRatio;
				rect.width *= ratio;
				rect.height *= ratio;
			}
			
			mesh.Clear();
			
			float x0Pos				= objectPosition.x + xMaskedObject + offset.x;
			float y0Pos				= objectPosition.y + yMaskedObject + offset.y;
			float x1Pos				= (float)rect.width*objectScale.x;
			float y1Pos				= (float)rect.height*objectScale.y;
			// Each far edge is rounded from the unrounded start plus the size, and only then is
			// the start rounded: x0 10.4 and size 20.3 give x1 31 and x0 10, a width of 21.
			x1Pos					= (int)Mathf.Round(x0Pos + x1Pos);
			y1Pos					= (int)Mathf.Round(y0Pos + y1Pos);
			x0Pos					= (int)Mathf.Round(x0Pos);
			y0Pos					= (int)Mathf.Round(y0Pos);
			
			vertices[0].x			= x0Pos;
			vertices[0].y			= y0Pos;
			
			vertices[1].x			= x0Pos;
			vertices[1].y			= y1Pos;
			
			vertices[2].x			= x1Pos;
			vertices[2].y			= y1Pos;
			
			vertices[3].x			= x1Pos;
			vertices[3].y			= y0Pos;
			
			uv[0].x					= uvs.x;
			uv[0].y					= uvs.y;
			
			uv[1].x					= uvs.x;
			uv[1].y					= uvs.height;
			
			uv[2].x					= uvs.width;
			uv[2].y					= uvs.height;
			
			uv[3].x					= uvs.width;
			uv[3].y					= uvs.y;
			
			mesh.vertices			= vertices;
			mesh.uv					= uv;
			mesh.triangles			= indices;
			mesh.RecalculateNormals();
		}

		/// <summary>
		/// Clips the sprite frame against the mask. A sprite narrower than the mask keeps its full
		/// width; otherwise the width is the mask width minus the offset. So sprite 100, mask 80
		/// and offset 10 give 70, while sprite 60 in mask 80 gives 60 whatever the offset. Height
		/// follows the same rule.
		/// </summary>
		private void updateRect() {
			// x
			rect.x = xMaskedObject > mask.x ? xMaskedObject : mask.x;
			// y
			rect.y = yMaskedObject > mask.y ? yMaskedObject : mask.y;
			// width
			float spriteWidth = spriteFrame.width;
			float maskWidth = mask.width;
			if(spriteWidth < maskWidth) {
				rect.width = spriteWidth;
			} else {
				rect.width = maskWidth;
				rect.width -= xMaskedObject;
			}
			// height
			float spriteHeight = spriteFrame.height;
			float maskHeight = mask.height;
			if(spriteHeight < maskHeight) {
				rect.height = spriteHeight;
			} else {
				rect.height = maskHeight;
				rect.height -= yMaskedObject;
			}

			// uvs
			uvs.x = spriteUvs.x;
			uvs.y = spriteUvs.y;
			// The UV end moves by the visible fraction: UV 0.2 to 0.6 with 70 of 100 pixels shown
			// gives 0.2 + 0.4 × 0.7 = 0.48, so cropping trims the far side and keeps the start.
			uvs.width = spriteUvs.x + ((spriteUvs.width-spriteUvs.x)*(rect.width / spriteFrame.width));
			uvs.height = spriteUvs.y + ((spriteUvs.height-spriteUvs.y)*(rect.height / spriteFrame.height));
		}

		private void onAssManMatUpdated(Notif n) {
			// Only a StringNotif carries an asset ID; other notifications are ignored.
			if(!(n is StringNotif)) {
				return; 
			}

			string assetID = (n as StringNotif).TheString;
			string myAssetID = this.assetID;
			if(myAssetID == null && this.spriteID != null) {
				myAssetID = Scene.DefaultScene.AssetsManager.GetAssetIdWithSpriteId(this.spriteID);
			}

			if(assetID != myAssetID) {
				return;
			}

			DebugMM.BEN.LogError("MASKED SHAPE IS UPDATING MATERIAL => " + assetID);

			// Reloads the material and frame and refits the mask to the frame, so a custom Mask
			// set earlier is replaced.
			SetSpriteIDAndAssetID(this.spriteID, assetID);
		}
		
		/// <summary>
		/// Fit le mask sur le sprite du Shape. Sert à rien si le Mask n'est pas assigné ou modifié.
		/// </summary>
		public void FitMaskToSprite() {
			this.Mask = new Rect(spriteFrame.x, spriteFrame.y, spriteFrame.width, spriteFrame.height);
		}
		
		public void SetSpriteIDAndAssetID(string spriteID, string assetID) {
			this.spriteID = spriteID;
			this.assetID = assetID;
			initWithSpriteID();
		}
		
		//-------------------------------
		// clean up
		//

		/// <summary>
		/// Cette méthode doit être explicitement appelée pour bénéficier du recyclage de l'objet.
		/// </summary>
		public override void Destroy() {
			// Unregisters the handler added in the constructor; without this call it stays
			// registered with the assets manager.
			Scene.DefaultScene.AssetsManager.RemoveNotifListener("ON_MATERIAL_UPDATED", onAssManMatUpdated);
			base.Destroy();
		}
		
		
		//-------------------------------
		// getter / setter
		//

		/// <summary>
		/// Focntion accessible publiquement pour définir la spriteID permettant de récupérer le <code>Material</code> associé au Shape.
		/// </summary>
		public String SpriteID {
			get { return spriteID; }
			set {
				spriteID = value;
				// Clearing assetID makes initWithSpriteID and the material listener resolve it
				// from the new spriteID.
				assetID = null;
				initWithSpriteID();
			}
		}
		
		/// <summary>
		/// Masque donné au Shape. Le Shape se fera "cropper"par le Mask au niveau du rendu.
		/// </summary>
		public Rect Mask {
			get { return mask; }
			set {
				mask = value;
				onMask();
			}
		}
		
		public float XMaskedObject {
			get { return xMaskedObject; }
			set {
				xMaskedObject = value;
				onMask();
			}
		}

		public float YMaskedObject {
			get { return yMaskedObject; }
			set {
				yMaskedObject = value;
				onMask();
			}
		}

		/// <summary>
		/// With PositionLocked, X reads and writes XMaskedObject, which moves the sprite inside the
		/// mask while the base position stays put. Otherwise the base position changes and the mesh
		/// is rebuilt. Y, XFloat and YFloat follow the same pattern.
		/// </summary>
		public override float X {
			get { return positionLocked ? XMaskedObject : base.X; }
			set {
				if(positionLocked) {
					XMaskedObject = value;
				} else {
					base.X = value;
					onMask();
				}
			}
		}

		public override float  Y  {
			get { return positionLocked ? YMaskedObject : base.Y; }
			set {
				if(positionLocked) {
					YMaskedObject = value;
				} else {
					base.Y = value;
					onMask();
				}
			}
		}

		public override float XFloat {
			get { return positionLocked ? XMaskedObject : base.XFloat; }
			set {
				if (positionLocked) {
					XMaskedObject = value;
				} else {
					base.XFloat = value;
					onMask();
				}
			}
		}

		public override float  YFloat  {
			get { return positionLocked ? YMaskedObject : base.YFloat; }
			set {
				if(positionLocked) {
					YMaskedObject = value;
				} else {
					base.YFloat = value;
					onMask ();
				}
			}
		}

		public bool PositionLocked {
			get { return positionLocked; }
			// Changing the lock rebuilds nothing; it only changes where later X and Y values go.
			set { positionLocked = value; }
		}
	}
}
