/*
 * Requires a battler's skin to use one of the allowed skin part ids at each listed anchor. The
 * whole input hashtable is the requirement map: each key is an anchor name and each value an
 * ArrayList of part id strings. ToHashtable returns that same map, and Progress always reads 1 and
 * ignores writes.
 */
using System;
using System.Collections;

using com.nordevo.project.phonefight.model.skins;
using static com.nordevo.project.phonefight.MainScene;
using com.nordevo.fw.unity.utils;
using com.nordevo.project.phonefight.view.ui.mobis.faces.skeletons.anchors;

namespace com.nordevo.project.phonefight.model.missions.checkers.fight
{
	public class MCConstraintFightsSkin : IJsonable, IMissionChecker
	{
		public Hashtable SkinsToHave; // Type AnchorId / ArrayList<PartShopId>
		
		public MCConstraintFightsSkin(String js) {
			FromJson(js);
		}
		public MCConstraintFightsSkin(Hashtable js) {
			FromHashtable(js);
		}
		public MCConstraintFightsSkin() {}
		
		
		public bool FromJson (string json)
		{
			return FromHashtable(Scene.JsonParser.DecodeToHashtable(json));
		}

		public bool FromHashtable (Hashtable ht)
		{
			// A null input becomes an empty map, which CheckProgress treats as always passing.
			SkinsToHave = ht != null ? ht : new Hashtable();
			return true;
		}
		
		public String ToJson() {
			return Scene.JsonParser.EncodeHashtable(ToHashtable());
		}
		public Hashtable ToHashtable() {
			if (SkinsToHave != null) {
				return SkinsToHave;
			}
			return new Hashtable();
		}
		
		public bool CheckProgress(Object param) {
			// Any argument that is not a SkinDescription passes.
			if (!(param is SkinDescription)) {
				return true;
			}
			
			if (SkinsToHave.Count == 0) {
				return true;
			}
			
			SkinDescription battlerSkin = param as SkinDescription;
			
			AnchorId anchorId;
			String anchorIdRaw;
			ArrayList skinPartIds;
			bool valOk;
			bool ret = true;
			foreach (DictionaryEntry e in SkinsToHave) {
				anchorIdRaw = (String)e.Key;
				anchorId = AnchorId.None;
				// Keys are matched to AnchorId by exact name; unknown names and None are skipped
				// rather than failing.
				foreach (AnchorId val in Enum.GetValues(typeof(AnchorId))) {
					if (anchorIdRaw == val.ToString()) {
						anchorId = val;
						break;
					}
				}
				if (anchorId == AnchorId.None) {
					continue;
				}
				skinPartIds = (ArrayList)e.Value;
				
				valOk = false;
				foreach (String skinPartId in skinPartIds) {
					if (battlerSkin.GetSkinItemID(anchorId) == skinPartId) {
						valOk = true;
						break;
					}
				}
				// Every recognised anchor must match, so one miss makes the result false; for
				// example {A: ["p1","p2"]} passes when the skin's item at anchor A is "p2".
				ret &= valOk;
			}
			
			return ret;
		}

		public double Progress {
			get {
				return 1;
			}
			set {}
		}
	}
}
