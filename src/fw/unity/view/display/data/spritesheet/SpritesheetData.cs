/*
 * Holds one sprite sheet's frames, grouped by animation name and filled by a pluggable parser. The
 * constructor parses at once and stores the sprite table and the sheet's metadata. It then
 * registers each animation name with the shared SpritesheetManager, so that name leads back to
 * this sheet. BuildUVs must be called afterwards with the texture size to give each frame its UVs.
 */
using System.Collections;
using System.Collections.Generic;
using com.nordevo.fw.unity.view.display.data.spritesheet.parser;

namespace com.nordevo.fw.unity.view.display.data.spritesheet
{
	public class SpritesheetData
	{
		private SpritesheetManager spritesheetManager;
		private IParser parser;
	
		private Hashtable metaData;
	
		public Dictionary<string, List<FrameData>> Sprites; // couple nom d'animation / données sur chaque frame
	
		public SpritesheetData (string data, IParser parser)
		{
			this.parser = parser;
			// The manager is fetched before ParseData because parsing registers each animation
			// with it.
			spritesheetManager = SpritesheetManager.Instance;
		
			ParseData (data);
		}
	
		public void ParseData (string data)
		{
			Sprites = this.parser.Parse (data);
			// A null result leaves Sprites and the metadata unset and registers nothing, so
			// BuildUVs then only logs an error.
			if (Sprites == null) {
				DebugFW.ERROR ("Aucune data n'a ete parse [parser: " + this.parser + " data: " + data + "]");
				return;
			}
		
			metaData = this.parser.GetMetaData (data);
		
			foreach (KeyValuePair<string, List<FrameData>> kvp in Sprites) {
				spritesheetManager.RegisterSprite (kvp.Key, this);
			}
		}
	
		public Hashtable MetaData {
			get { return metaData; }
		}

        /// <summary> Calcul les UVs de chaque frame par rapport a la taille de la feuille
        /// </summary>
        public void BuildUVs (float textureWidth, float textureHeight)
        {
            if (Sprites == null)
            {
                DebugFW.ERROR("Aucune data de sprite n'a ete trouvee");
                return;
            }
		
            List<FrameData> spriteData;
            int i;
            int l = Sprites.Count;
            foreach (KeyValuePair<string, List<FrameData>> kvp in Sprites) {
                spriteData = kvp.Value;
                l = spriteData.Count;
                for (i = 0; i < l; i++) {
                    spriteData[i].BuildUVs (textureWidth, textureHeight);
                }
            }
        }
	
		/// <summary>
		/// Returns null for an unknown animation name instead of throwing.
		/// </summary>
		public List<FrameData> GetSpriteData(string id) {
			if (!Sprites.ContainsKey(id)) {
				return null;
			}
			return Sprites[id];
		}
	
		public int Count {
			get {
				return Sprites.Count;
			}
		}
	}
}
