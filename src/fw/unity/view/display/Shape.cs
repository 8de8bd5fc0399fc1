using System;
using System.Collections.Generic;
using UnityEngine;
using com.nordevo.fw.unity.collections.pools;
using com.nordevo.fw.unity.file;
using com.nordevo.fw.unity.model;
using com.nordevo.fw.unity.view.display.data.spritesheet;
using com.nordevo.fw.unity.view.display.materials;

namespace com.nordevo.fw.unity.view.display
{
	/// <summary>
	/// Textured quad: the first frame of a sprite of a sprite sheet (size = frame size, material
	/// from the assets manager), or a plain colour or material rectangle of a given size.
	/// </summary>
	public class Shape : ContentObject
	{
		private string spriteID;
		private string assetID;
		/// <summary>
		/// Left/bottom UVs in x/y, right/top UVs in width/height.
		/// </summary>
		private Rect uvs;
		private bool alwaysInteractive;

		public Shape() : base()
		{
			uvs = new Rect(0f, 0f, 1f, 1f);
		}

		/// <summary>
		/// Pool set up. Accepted forms: (), (spriteId), (spriteId, assetId),
		/// (ColorMaterial or Material, width, height), (width, height, Color).
		/// </summary>
		public override void Setup(params object[] objects)
		{
			base.Setup(objects);

			spriteID = null;
			assetID = null;
			material = null;
			uvs = new Rect(0f, 0f, 1f, 1f);
			alwaysInteractive = false;

			if (objects == null || objects.Length == 0) {
				return;
			}

			object first = objects[0];
			if (objects.Length >= 3 && objects[2] is Color) {
				InitWithColor(Convert.ToSingle(objects[0]), Convert.ToSingle(objects[1]), (Color)objects[2]);
			} else if (first is string) {
				SetSpriteIDAndAssetID((string)first, objects.Length > 1 ? objects[1] as string : null);
			} else if (first is ColorMaterial) {
				initWithMaterial(((ColorMaterial)first).Mat, Convert.ToSingle(objects[1]), Convert.ToSingle(objects[2]));
			} else {
				initWithMaterial(first as Material, Convert.ToSingle(objects[1]), Convert.ToSingle(objects[2]));
			}
		}

		//-------------------------------
		// public API
		//

		/// <summary>
		/// Sprite id shown by the shape (the asset holding it is looked up).
		/// </summary>
		public string AssetId {
			get { return spriteID; }
			set { SetSpriteIDAndAssetID(value, null); }
		}

		public SpriteAssetID SpriteAssetID {
			set { SetSpriteIDAndAssetID(value.SpriteID, value.AssetID); }
		}

		/// <summary>
		/// Shows the first frame of spriteID; a null assetID lets the assets manager find the
		/// sheet. An unknown sprite is logged and leaves the shape as it was.
		/// </summary>
		public void SetSpriteIDAndAssetID(string spriteID, string assetID)
		{
			this.spriteID = spriteID;
			this.assetID = assetID;

			SpriteData spData = Scene.DefaultScene.AssetsManager.GetSpriteData(spriteID, assetID);
			if (spData == null) {
				Debug.LogError("ERROR >> Le SpriteData lié au 'spriteID' " + spriteID + " n'a pas été trouvé.");
				return;
			}

			FrameData frame = spData.Frames[0];
			material = spData.Mat;
			updateMaterial();
			width = frame.Frame.width;
			height = frame.Frame.height;
			uvs = frame.UVs;
			buildMesh();
		}

		/// <summary>
		/// Plain colour rectangle of the given size.
		/// </summary>
		public void InitWithColor(float w, float h, Color color)
		{
			initWithMaterial(ColorMaterialManager.GetInstance().GetMaterial(color).Mat, w, h);
		}

		public Material Material {
			set {
				material = value;
				updateMaterial();
			}
		}

		/// <summary>
		/// An always interactive shape receives touch downs even under other interactive objects
		/// (the zone behind a scrolling list).
		/// </summary>
		public bool AlwaysInteractive {
			get { return alwaysInteractive; }
			set {
				alwaysInteractive = value;
				InteractiveManager.Instance.Dirty = true;
			}
		}

		//-------------------------------
		// internals
		//

		private void initWithMaterial(Material mat, float w, float h)
		{
			spriteID = null;
			assetID = null;
			material = mat;
			updateMaterial();
			width = w;
			height = h;
			uvs = new Rect(0f, 0f, 1f, 1f);
			buildMesh();
		}

		protected override void onSizeChanged()
		{
			buildMesh();
		}

		protected override void buildMesh()
		{
			List<Rect> rects = new List<Rect>(1);
			List<Rect> uvRects = new List<Rect>(1);
			if (width > 0f && height > 0f) {
				rects.Add(new Rect(0f, 0f, width, height));
				uvRects.Add(uvs);
			}
			setQuads(rects, uvRects);
		}

		protected override void releaseToPool()
		{
			Pools.Shape.Release(this);
		}
	}
}
