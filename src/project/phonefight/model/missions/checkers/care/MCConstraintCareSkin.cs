/*
 * Checks that the mobi wears an accepted skin item on each listed anchor. SkinsToHave maps
 * AnchorId member names to lists of accepted skin item ids. CheckProgress takes a SkinDescription
 * and passes only when, for every key naming an AnchorId other than None, the item at that anchor
 * is in the key's list.
 */
using System;
using System.Collections;
using com.nordevo.fw.unity.utils;
using com.nordevo.project.phonefight.view.ui.mobis.faces.skeletons.anchors;
using com.nordevo.project.phonefight.model.skins;
using static com.nordevo.project.phonefight.MainScene;

namespace com.nordevo.project.phonefight.model.missions.checkers.care
{
    public class MCConstraintCareSkin : IJsonable, IMissionChecker
    {
        public Hashtable SkinsToHave;

        public MCConstraintCareSkin(string js)
        {
            FromJson(js);
        }
        public MCConstraintCareSkin(Hashtable js)
        {
            FromHashtable(js);
        }
        public MCConstraintCareSkin()
        {
        }

        public bool FromJson(string json)
        {
            return FromHashtable(Scene.JsonParser.DecodeToHashtable(json));
        }

        public bool FromHashtable(Hashtable ht)
        {
            // A null table becomes an empty one, which CheckProgress treats as no constraint.
            SkinsToHave = ht != null ? ht : new Hashtable();

            return true;
        }

        public string ToJson()
        {
            return Scene.JsonParser.EncodeHashtable(ToHashtable());
        }

        public Hashtable ToHashtable()
        {
            // Returns the stored table itself, not a copy.
            if (SkinsToHave != null) return SkinsToHave;
            else return new Hashtable();
        }


        public bool CheckProgress(object param)
        {
            // Anything other than a SkinDescription passes, and so does an empty table.
            if (!(param is SkinDescription)) return true;
            if (SkinsToHave.Count == 0) return true;

            SkinDescription sd = param as SkinDescription;

            AnchorId ai;
            bool hasSkin;
            bool toRet = true;

            foreach (DictionaryEntry entry in SkinsToHave)
            {
                string key = (string)entry.Key;

                //parse enum
                ai = AnchorId.None;
                foreach (AnchorId toTest in Enum.GetValues(typeof(AnchorId)))
                {
                    if (key == toTest.ToString())
                    {
                        ai = toTest;
                        break;
                    }
                }
                // Keys that match no AnchorId, or that name None, are ignored rather than failing
                // the check.
                if (ai == AnchorId.None)
                {
                    continue;
                }


                hasSkin = false;
                // Each value must be an ArrayList of strings. Example: a key whose list is ["a",
                // "b"] passes if the anchor's item id is "b". One failing anchor makes the whole
                // result false.
                ArrayList ais = (ArrayList)entry.Value;
                foreach (string skin in ais)
                {
                    if (sd.GetSkinItemID(ai) == skin)
                    {
                        hasSkin = true;
                        break;
                    }
                }
                toRet &= hasSkin;
            }


          
            return toRet;
        }
        /// <summary>
        /// This constraint has no partial progress; the setter is ignored.
        /// </summary>
        public double Progress { get { return 1; } set { } }
    }
}
