/*
 * Reads a JSON sprite sheet description into frame data grouped by animation. The decoded JSON
 * root is kept in this instance and also shared through the scene's AssetsManager under the asset
 * id, so the text is decoded at most once per id. Parse, GetMetaData and GetSize all read from
 * that root. Frames are grouped by the part of their file name before the first dot.
 */
using System.Collections.Generic;
using System.Collections;
using com.nordevo.fw.unity.view.display.data.spritesheet;
using com.nordevo.fw.unity.utils.parsing;
using com.nordevo.fw.unity.geom;
using com.nordevo.fw.unity.model;
using UnityEngine;

namespace com.nordevo.fw.unity.view.display.data.spritesheet.parser
{

	public class AssetParser : IParser
	{
		private Hashtable _root;
		private string assetId;
	
		public AssetParser (string assetId)
		{
			this.assetId = assetId;
		}
	
		/// <summary>
		/// Looks first in this instance, then in the AssetsManager cache, and only then decodes
		/// data. Once a root is found, later data arguments are ignored.
		/// </summary>
		private Hashtable root(string data) {		
			if(_root != null) return _root;	

		    AssetsManager am = Scene.DefaultScene.AssetsManager;
		
			_root = am.GetCachedParsedJson(assetId);
			if(_root != null) return _root;
			
			_root = StringToObjectFactory.DefaultJsonParser.DecodeToHashtable(data);
			
			am.CacheParsedJson(assetId, _root);
			return _root;
		}
	
		public Rectangle GetSize(string data) {
			// Reads meta.size.w and meta.size.h. JSON numbers arrive as doubles and are truncated
			// to whole values, so 256.9 gives 256.
			return new Rectangle(0, 0, (float)(int)(double)((root(data)["meta"] as Hashtable)["size"] as Hashtable)["w"], (float)(int)(double)((root(data)["meta"] as Hashtable)["size"] as Hashtable)["h"]);
		}
	
		public Hashtable GetMetaData(string data) {
			return root(data)["meta"] as Hashtable;
		}
	
		public Dictionary<string, List<FrameData>> Parse (string data)
		{
			Hashtable root = this.root (data);
			ArrayList framesList = root["frames"] as ArrayList;
		
			// données à récupérer
			Hashtable frame;
			string rawFrameName;	
			string frameName;
			int index;
			Rect rect, spriteSourceRect;
			Dictionary<string, List<FrameData>> sprites = new Dictionary<string, List<FrameData>>();
			List<FrameData> spriteData;
		
			int fl = framesList.Count;
			for (int frameIndex = 0; frameIndex < fl; ++frameIndex) {
				// From here, root points to the current frame entry rather than the whole
				// document.
				root = framesList [frameIndex] as Hashtable;
			
				
				/////       récupération du nom de l'animation et du numéro de frame        /////
				rawFrameName = root ["filename"] as string;

                // The animation name ends at the first dot: "run.0001.png" gives "run", and a name
                // with no dot is used whole.
                index = rawFrameName.IndexOf ("."); 
                if(index < 0) {
                    frameName = rawFrameName;
                } else {
                    frameName = rawFrameName.Substring(0, index);
                }

				// Frames join their animation list in the order they appear in the frames array.
				if (!sprites.TryGetValue(frameName, out spriteData)) {
					sprites.Add (frameName, spriteData = new List<FrameData>());
				}
			
			
			        /////       récupération des coordonnées de la frame        /////
			        frame = root ["frame"] as Hashtable;
                    rect = new Rect ((float)(int)(double)frame ["x"], (float)(int)(double)frame ["y"], (float)(int)(double)frame ["w"], (float)(int)(double)frame ["h"]);
		
		
			        /////       récupération et trim des coordonnées de la frame trimmée        /////
			        frame = root ["spriteSourceSize"] as Hashtable;	
                    spriteSourceRect = new Rect ((float)(int)(double)frame ["x"], (float)(int)(double)frame ["y"], (float)(int)(double)frame ["w"], (float)(int)(double)frame ["h"]);
				
			
				    // The full file name is kept as the frame id, and the frame rectangle is
				    // passed for both rectangle arguments.
				    spriteData.Add (new FrameData(rawFrameName, rect, rect, spriteSourceRect));
			
            }	
			return sprites;
		}
	}
}
