/*
 * Describes a character skin as item ids per face anchor, with the background stored under
 * AnchorId.Skin. Each anchor maps to a list where slot 0 is the skin item and slot 1 the
 * accessory. It serialises to a compact JSON form and reads it back. Hashtable, clone and
 * JSON-string paths all run through that same form. Setters dispatch a SkinModelNotif and clear
 * the cached built thumbnail name. Items and thumbnail URLs are resolved through the scene's
 * SkinManager and Config.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using com.nordevo.fw.unity;
using com.nordevo.fw.unity.notif;
using com.nordevo.fw.unity.utils;
using com.nordevo.fw.unity.utils.parsing;
using com.nordevo.project.phonefight.notif;
using com.nordevo.project.phonefight.view.ui.mobis.faces.skeletons.anchors;

namespace com.nordevo.project.phonefight.model.skins
{


	public class SkinDescription : NotifDispatcher, IJsonable
	{

		private string sBgSkinItemId;
		/// <summary>
		/// Per-anchor item ids: index 0 is the skin item, index 1 the accessory; an anchor missing
		/// from the map has no items.
		/// </summary>
		private Dictionary<AnchorId, List<string>> d;
		private string thumbName;
		/// <summary>
		/// Cached hash of the current item ids for BuildAndGetThumbURI; set to null whenever ids
		/// change so it is recomputed.
		/// </summary>
		private string builtThumbName;
		
		public SkinDescription()
		{
			
		}
		
		public SkinDescription(string json)
		{
			FromJson(json);
		}
		
		public SkinDescription(System.Collections.Hashtable ht)
		{
			FromHashtable(ht);
		}

		private IStringToObject jsonParser
		{
			get
			{
				return StringToObjectFactory.DefaultJsonParser;
			}
		}
		
		/// <summary>
		/// Null ids are written as empty strings, so a round trip turns them into "" rather than
		/// null; GetSkinItem treats "" as no item. Only the Hair, Eyes, EyeL, EyeR, Nose and Mouth
		/// anchors and the background are written.
		/// </summary>
		public string ToJson()
		{
			string s = "" +
				"{\t"+
					(HasThumb? "\"thumb\":\""+thumbName+"\"," : string.Empty) +
					"\"bg\":\"" + (BgSkinItemID != null ? BgSkinItemID:string.Empty) + "\"," +
					"\"h\":{" +
						"\"s\":\"" + (GetSkinItemID(AnchorId.Hair) != null ? GetSkinItemID(AnchorId.Hair) :string.Empty) + "\"," +
						" \"a\":\"" + (GetSkinItemID(ItemType.Accessory, AnchorId.Hair) != null ? GetSkinItemID(ItemType.Accessory, AnchorId.Hair) :string.Empty) + "\"" +
					"}," +
					"\"e\":{" +
						"\"s\":\"" + (GetSkinItemID(AnchorId.Eyes) != null ? GetSkinItemID(AnchorId.Eyes) :string.Empty) + "\"," +
						" \"a\":\"" + (GetSkinItemID(ItemType.Accessory, AnchorId.Eyes) != null ? GetSkinItemID(ItemType.Accessory, AnchorId.Eyes) :string.Empty) + "\"" +
					"}," +
					"\"el\":{" +
						"\"s\":\"" + (GetSkinItemID(AnchorId.EyeL)       != null ? GetSkinItemID(AnchorId.EyeL)       :string.Empty) + "\"," +
						" \"a\":\"" + (GetSkinItemID(ItemType.Accessory, AnchorId.EyeL)       != null ? GetSkinItemID(ItemType.Accessory, AnchorId.EyeL)       :string.Empty) + "\"" +
					"}," +
					"\"er\":{" +
						"\"s\":\"" + (GetSkinItemID(AnchorId.EyeR)       != null ? GetSkinItemID(AnchorId.EyeR)       :string.Empty) + "\"," +
						" \"a\":\"" + (GetSkinItemID(ItemType.Accessory, AnchorId.EyeR)       != null ? GetSkinItemID(ItemType.Accessory, AnchorId.EyeR)       :string.Empty) + "\"" +
					"}," +
					"\"n\":{" +
						"\"s\":\"" + (GetSkinItemID(AnchorId.Nose)       != null ? GetSkinItemID(AnchorId.Nose)       :string.Empty) + "\"," +
						" \"a\":\"" + (GetSkinItemID(ItemType.Accessory, AnchorId.Nose)       != null ? GetSkinItemID(ItemType.Accessory, AnchorId.Nose)       :string.Empty) + "\"" +
					"}," +
					"\"m\":{" +
						"\"s\":\"" + (GetSkinItemID(AnchorId.Mouth)      != null ? GetSkinItemID(AnchorId.Mouth) :string.Empty) + "\"," +
						" \"a\":\"" + (GetSkinItemID(ItemType.Accessory, AnchorId.Mouth)      != null ? GetSkinItemID(ItemType.Accessory, AnchorId.Mouth)      :string.Empty) + "\"" +
					"}" +
				"}";
			
			
			return s;
		}
		
		public bool FromJson(string json)
		{
			InitWithJsonHashtable(jsonParser.DecodeToHashtable(json));
			return true;
		}
		
		public string ToServerJson()
		{
			return ToJson ();
		}
		
		public string ToStringJson()
		{
			return ToJsonString();
		}
		
		/// <summary>
		/// Converts the hashtable to JSON and parses it again, so it accepts exactly what FromJson
		/// accepts.
		/// </summary>
		public bool FromHashtable(System.Collections.Hashtable ht)
		{
			FromJson(jsonParser.EncodeHashtable(ht));
			return true;
		}
		
		public System.Collections.Hashtable ToHashtable()
		{
			return jsonParser.DecodeToHashtable(ToJson());
		}

		public void InitWithJsonString(string js)
		{
			InitWithJsonHashtable( MainScene.Scene.JsonParser.DecodeToHashtable(js));
		}

		public void InitWithJsonHashtable(System.Collections.Hashtable js)
		{
			// A null table leaves the current state untouched and sends no notification.
			if(js == null) return;

			thumbName = (string)js["thumb"];
			
			sBgSkinItemId = (string) js["bg"];
			// Rebuilds the anchor map from scratch, so anchors absent from the input end up with
			// no items.
			d = new Dictionary<AnchorId, List<string>>();
			d.Add(AnchorId.Skin, new List<string>{sBgSkinItemId});
			
			parseAnchorFromHashtable(js, "h", AnchorId.Hair);
			parseAnchorFromHashtable(js, "e", AnchorId.Eyes);
			parseAnchorFromHashtable(js, "el", AnchorId.EyeL);
			parseAnchorFromHashtable(js, "er", AnchorId.EyeR);
			parseAnchorFromHashtable(js, "n", AnchorId.Nose);
			parseAnchorFromHashtable(js, "m", AnchorId.Mouth);
			
			builtThumbName = null;
			
			
			// A single "notifChangeAll" is sent instead of one notif per anchor.
			DispatchNotif( new SkinModelNotif( "notifChangeAll", this ));
		}
		
		public string ToJsonString()
		{
			return ToJson();
		}

		public string _________ThumbName
		{
			set
			{
				thumbName = value;
			}
		}
		
		/// <summary>
		/// Copies through the JSON form, so the clone shares no lists with this object and gets its
		/// own listeners.
		/// </summary>
		public SkinDescription Clone()
		{
			SkinDescription cloneSD = new SkinDescription();
			cloneSD.InitWithJsonHashtable( ToHashtable() );
			return cloneSD;
		}
		
		
		
		/************************************************************************************************************/
		
		private void parseAnchorFromHashtable(System.Collections.Hashtable js, string jsKey, AnchorId anchor)
		{
			System.Collections.Hashtable h = (System.Collections.Hashtable) js[jsKey];
			// A missing anchor key adds nothing, leaving that anchor absent from the map.
			if(h == null) return;

			List<string> l = new List<string>();
			d.Add(anchor, l);
				
			object itemId = h["s"];
			if(itemId != null && itemId.GetType() == typeof(string))
			{
				l.Add((string)itemId);
			}
			
			itemId = h["a"];
			if(itemId != null && itemId.GetType() == typeof(string))
			{
				// Pads slot 0 so the accessory always sits at index 1: {"a":"x"} with no "s"
				// becomes ["", "x"].
				if(l.Count == 0) l.Add(string.Empty);
				l.Add((string)itemId);
			}
		}


		/// <summary>
		/// Collects the distinct big sprite asset ids of the background and of the skin items on
		/// EyeL, Hair, Mouth and Nose, in that order; accessories and the other anchors are not
		/// included.
		/// </summary>
		public List<string> GetAllSkinItemsAssetsIdsBigUnique()
		{
			List<string> output = new List<string>();
			this.addUniqueAssetId(ref output, this.BgSkinItem);
			this.addUniqueAssetId(ref output, this.GetSkinItem(ItemType.Skin, AnchorId.EyeL));
			this.addUniqueAssetId(ref output, this.GetSkinItem(ItemType.Skin, AnchorId.Hair));
			this.addUniqueAssetId(ref output, this.GetSkinItem(ItemType.Skin, AnchorId.Mouth));
			this.addUniqueAssetId(ref output, this.GetSkinItem(ItemType.Skin, AnchorId.Nose));
			return output;
		}

		/// <summary>
		/// Skips items with no big sprite or no asset id, and ids that are already in the list.
		/// </summary>
		private void addUniqueAssetId(ref List<string> input, SkinItem item)
		{
			if(item == null) return;
			if(item.SpriteAssetIdBig == null) return;
			if(item.SpriteAssetIdBig.AssetID == null) return;
			if(input.Contains(item.SpriteAssetIdBig.AssetID)) return;
			input.Add(item.SpriteAssetIdBig.AssetID);
		} 

		/// <summary>
		/// "old" lists ids only this skin uses, and "new" lists ids only the other skin uses: mine
		/// {A,B} and others {B,C} give new [C] and old [A].
		/// </summary>
		public Dictionary<string, object> CompareAssetsIdsWith(SkinDescription otherSkin)
		{
			List<string> mine = this.GetAllSkinItemsAssetsIdsBigUnique();
			List<string> others = otherSkin.GetAllSkinItemsAssetsIdsBigUnique();
			List<string> diffNew = new List<string>();
			List<string> diffOld = new List<string>();
			foreach(string s in mine)
			{
				if(others.Contains(s)) continue;
				diffOld.Add(s);
			}
			foreach( string s in others)
			{
				if(mine.Contains(s)) continue;
				diffNew.Add(s);
			}
			Dictionary<string, object> result = new Dictionary<string, object>();
			result.Add("new", diffNew);
			result.Add("old", diffOld);
			return result;
		}


		#region Skin items properties

		public string BgSkinItemID
		{
			get
			{
				return sBgSkinItemId;
			}
			set
			{
				// An unchanged value sends no notification.
				if(value == sBgSkinItemId) return;
				
				sBgSkinItemId = value;				
				if(d == null) d = new Dictionary<AnchorId, List<string>>();
				List<string> bgList;
				if(!d.TryGetValue(AnchorId.Skin, out bgList))
				{
					bgList = new List<string>();
					d.Add(AnchorId.Skin, bgList);
				}
				// Keeps slot 0 of the Skin anchor in step with the background id, so
				// GetSkinItemID(AnchorId.Skin) returns it.
				if(bgList.Count < 1) bgList.Add(value);
				else bgList[0] = value;
				SkinModelNotif n = new SkinModelNotif( "notifChange", this );
				n.ItemType = ItemType.Background;
				n.AnchoId = AnchorId.Skin;
				builtThumbName = null;
				DispatchNotif( n );
			}
		}

		public string GetSkinItemID(AnchorId anchor)
		{
			return GetSkinItemID(ItemType.Skin, anchor);
		}

		/// <summary>
		/// Any type other than Accessory, Background included, reads slot 0.
		/// </summary>
		public string GetSkinItemID(ItemType type, AnchorId anchor)
		{
			if(d==null) return null;
			
			List<string> l = null;
			if(!d.TryGetValue(anchor, out l)) return null;
			
			if(type == ItemType.Accessory)
			{
				if(l.Count < 2) return null;
				return l[1];
			}
			else
			{
				if(l.Count < 1) return null;
				return l[0];
			}
		}
		
		public void SetSkinItemID(AnchorId anchor, string itemId)
		{
			SetSkinItemID(ItemType.Skin, anchor, itemId);
		}
		
		public void SetSkinItemID(ItemType type, AnchorId anchor, string itemId)
		{
			
			//set item as non-new
			SkinItem skinItem = skinManager.GetSkinItem(itemId);
			// Selecting an item clears its "new" flag, even when the slot already holds it.
			if (skinItem != null && skinItem.IsNew) skinItem.IsNew = false;

			//bg item is special
			if(anchor == AnchorId.Skin)
			{
				// The setter writes the id into slot 0 of the Skin list, so for a Skin-type call
				// the equality check below usually returns before a second notif is sent.
				BgSkinItemID = itemId;
			}
			
			List<string> l;
			if(!d.TryGetValue(anchor, out l))
			{
				l = new List<string>();
				d.Add(anchor, l);
			}
			
			if(type == ItemType.Accessory)
			{
				// Pads with empty strings so index 1 exists; setting an accessory on an empty
				// anchor gives ["", id].
				if(l.Count > 1 && l[1] == itemId) return;
				while(l.Count < 2) l.Add(string.Empty);
				l[1] = itemId;
			}
			else
			{
				if(l.Count > 0 && l[0] == itemId) return;
				if(l.Count < 1) l.Add(string.Empty);
				l[0] = itemId;
			}
			
			SkinModelNotif n = new SkinModelNotif( "notifChange", this );
			n.ItemType = type;
			n.AnchoId = anchor;
			builtThumbName = null;
			DispatchNotif( n );
			
		}

			/************************************************************************************************************/
		//BG skin item
		public SkinItem BgSkinItem
		{
			get
			{
				if(sBgSkinItemId == null) return null;
				// Looked up with AnchorId.Skin, the same anchor under which the background id is
				// stored.
				return skinManager.GetSkinItem(sBgSkinItemId, AnchorId.Skin);
			}

			set
			{
				if(value == null)
				{
					BgSkinItemID = null;
					return;
				}
				BgSkinItemID = value.Id;
			}
		}

		public SkinItem GetSkinItem(AnchorId anchor)
		{
			return GetSkinItem(ItemType.Skin, anchor);
		}

		public SkinItem GetSkinItem(ItemType type, AnchorId anchor)
		{
			string itemId = GetSkinItemID(type, anchor);
			if(itemId == null) return null;
			// An empty id is the placeholder left by padding or by serialisation, and it means no
			// item.
			if(itemId.Length < 1) return null;
			return skinManager.GetSkinItem(itemId, anchor);
		}
		
		public void SetSkinItem(AnchorId anchor, SkinItem item)
		{
			SetSkinItem(ItemType.Skin, anchor, item);
		}
		
		public void SetSkinItem(ItemType type, AnchorId anchor, SkinItem item)
		{
			if(item == null)
			{
				SetSkinItemID(type, anchor, (string)null);
				return;
			}
			SetSkinItemID(type, anchor, item.Id);
		}
		#endregion


		public bool HasThumb {
			get {
				return thumbName != null;
			}
		}
		
		/// <summary>
		/// With thumbName "abc" and HD prompting on, this gives
		/// "&lt;ServerUrlAssets&gt;/min/abc_HD.png"; otherwise it ends in "_LD.png".
		/// </summary>
		public string GetThumbURI()
		{
			if(!HasThumb) return null;
			bool isHD = MainScene.Scene.Config.ShouldPromptHdAssets;
			return MainScene.Scene.Config.GetVar("ServerUrlAssets") + "/min/"+thumbName+"_" + (isHD? "HD" : "LD" ) + ".png";
		}
		
		public string BuildAndGetThumbURI()
		{
			if(HasThumb)
			{
				return GetThumbURI();
			}
			
			if(builtThumbName == null)
			{
				// Null ids add nothing to the concatenation, so the key is the semicolon-joined
				// ids of Hair, Nose, Mouth, background and EyeL.
				string toBuild = 
					this.GetSkinItemID(AnchorId.Hair) + ";" +
						this.GetSkinItemID(AnchorId.Nose) + ";" +
						this.GetSkinItemID(AnchorId.Mouth) + ";" +
						this.GetSkinItemID(AnchorId.Skin) + ";" +
						this.GetSkinItemID(AnchorId.EyeL)
					;

				System.Security.Cryptography.MD5 md5 = System.Security.Cryptography.MD5.Create();
				byte[] inputBytes = System.Text.Encoding.UTF8.GetBytes(toBuild);
				byte[] hash = md5.ComputeHash(inputBytes);
				System.Text.StringBuilder sb = new System.Text.StringBuilder();
				for (int i = 0; i < hash.Length; i++)
				{
				    sb.Append(hash[i].ToString("X2"));
				}
				// The MD5 hash as lowercase hex is used as the thumbnail file name.
				builtThumbName = sb.ToString().ToLower();
				md5.Clear();
				// Recurses once: builtThumbName is now set, so the call reaches the final return.
				return this.BuildAndGetThumbURI();				
			}
			
			// A built thumbnail always uses the HD suffix, whatever the config says.
			return MainScene.Scene.Config.GetVar("ServerUrlAssets") + "/min/"+ builtThumbName +"_HD.png";
		}

		public AnchorModel GetAnchorModel(AnchorId anchorId)
		{
			AnchorModel am = null;
			SkinItem si1 = this.GetSkinItem(anchorId);
			SkinItem si2 = this.GetSkinItem(ItemType.Accessory, anchorId);
			// Either item may be null when its slot is empty or unset.
			am = new AnchorModel(anchorId, si1, si2);
			return am;
		}



		
		/************************************************************************************************************/
		
		private SkinManager skinManager{
			get{
				return MainScene.Scene.SkinManager;
			}
		}

		public override void Destroy ()
		{
			// Drops the anchor map, so the getters return null afterwards.
			d = null;
			base.Destroy ();
		}

		#region friend types

		public enum ItemType
		{
			Skin,
			Accessory,
			Background,
			None
		}
		
		#endregion
	}
}
