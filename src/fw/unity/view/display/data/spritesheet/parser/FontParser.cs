/*
 * Turns an XML bitmap font description into one single-frame sprite per character, plus font
 * metadata and the texture size. The XML is loaded on the first call to GetSize, GetMetaData or
 * Parse and reused afterwards, so later data arguments are ignored. Numeric attributes go through
 * a scaling coefficient with a chosen rounding mode. With a coefficient of 1 they are parsed as
 * plain integers.
 */
using System;
using System.Xml;
using System.Collections;
using System.Collections.Generic;
using com.nordevo.fw.unity.view.display.data.spritesheet;
using com.nordevo.fw.unity.utils.parsing;
using com.nordevo.fw.unity.geom;
using UnityEngine;

namespace com.nordevo.fw.unity.view.display.data.spritesheet.parser
{

	public class FontParser : IParser
	{
		private XmlDocument xml;
		private double valuesCoeff;
	
		public FontParser (bool isHdAsset)
		{
		    // Either value of isHdAsset yields a coefficient of 1.0.
		    valuesCoeff = isHdAsset ? 1.0f : 1.0f;
		}
	
		public Rectangle GetSize(string data) {
			if(xml == null) {
				xml = new XmlDocument();
				xml.LoadXml(data);
			}
			XmlNode commonNode = xml.SelectNodes("font/common")[0];
			// Width and height come from the scaleW and scaleH attributes of the first font/common
			// node.
			return new Rectangle(0, 0, (float) checkAndGetIntValue(commonNode.Attributes["scaleW"].Value, IntRoundType.Round), (float) checkAndGetIntValue(commonNode.Attributes["scaleH"].Value, IntRoundType.Round));
		}
	
		public Hashtable GetMetaData(string data) {
			if(xml == null) {
				xml = new XmlDocument();
				xml.LoadXml(data);
			}
			
			Hashtable result = new Hashtable();
			
			XmlNode infoNode = xml.SelectNodes("font/info")[0];
			// Attributes of info and common land in one table, and a name present in both makes
			// Hashtable.Add throw.
			foreach(XmlAttribute a in infoNode.Attributes) {
				result.Add (a.Name, getCoeffEntry(a.Name, a.Value));
			}
			
			XmlNode commonNode = xml.SelectNodes("font/common")[0];
			foreach(XmlAttribute a in commonNode.Attributes) {
				result.Add (a.Name, getCoeffEntry(a.Name, a.Value));
			}
			
			return result;
		}
		
		private string getCoeffEntry(string key, string initialValue) {
			if(valuesCoeff == 1.0f) return initialValue;
			
			// Only these four metrics are rescaled, and every other attribute keeps its original
			// string.
			if(key == "lineHeight" || key == "base" || key == "scaleW" || key == "scaleH")
				return applyCoeffToString(initialValue, IntRoundType.Round);
			
			return initialValue;
		}
		
		private string applyCoeffToString(string sIn, IntRoundType roundType) {
			return Convert.ToString(getIntValue(sIn, roundType));
		}
		
		private string checkAndApplyCoeffToString(string sIn, IntRoundType roundType) {
			if(valuesCoeff == 1.0f) return sIn;
		
			return applyCoeffToString(sIn, roundType);
		}
		
		private int getIntValue(string sIn, IntRoundType roundType) {
			double coeffedValueDb = Convert.ToDouble(sIn) * valuesCoeff;
			// Math.Round rounds halves to even: with a coefficient of 0.5, "5" gives 2.5, which
			// becomes 2 for Round, 2 for Floor and 3 for Ceil.
			double finalValueDb = (roundType == IntRoundType.Round ? Math.Round(coeffedValueDb) : (roundType == IntRoundType.Floor ? Math.Floor(coeffedValueDb) : Math.Ceiling(coeffedValueDb)));
			return Convert.ToInt32(finalValueDb);
		}
		
		private int checkAndGetIntValue(string sIn, IntRoundType roundType) {
			// At coefficient 1 the text must be a plain integer, since int.Parse rejects values
			// such as "3.5".
			if(valuesCoeff == 1.0f) return int.Parse(sIn);
			
			return getIntValue(sIn, roundType);
		}
		
		enum IntRoundType {
			Round,
			Floor,
			Ceil
		}
	
		public Dictionary<string, List<FrameData>> Parse (string data)
		{
			Dictionary<string, List<FrameData>> sprites = new Dictionary<string, List<FrameData>>();
		
			if(xml == null) {
				xml = new XmlDocument();
				xml.LoadXml(data);
			}
		
			Rect rect, origin, offset;
			List<FrameData> spriteData;
		
			string fontId = xml.SelectNodes("font/info")[0].Attributes["face"].Value + "_";
		
			XmlNode charNode;
			XmlNodeList nodeList = xml.SelectNodes("font/chars/char");
			int l = nodeList.Count;
			for(int i=0; i<l; ++i) {
				charNode = nodeList[i];
			
				spriteData = new List<FrameData>();
			
                // Position is floored and size is ceiled, so the right and bottom edges of a
                // scaled glyph rectangle never fall short of the unrounded ones.
                rect = new Rect((float)checkAndGetIntValue(charNode.Attributes["x"].Value, IntRoundType.Floor),
		                          (float)checkAndGetIntValue(charNode.Attributes["y"].Value, IntRoundType.Floor),
		                          (float)checkAndGetIntValue(charNode.Attributes["width"].Value, IntRoundType.Ceil),
		                          (float)checkAndGetIntValue(charNode.Attributes["height"].Value, IntRoundType.Ceil));
		
                origin = new Rect(rect.x, rect.y, rect.width, rect.height);

                // The offset rect carries xoffset and yoffset as its position and the glyph size
                // as its size.
                offset = new Rect (checkAndGetIntValue (charNode.Attributes ["xoffset"].Value, IntRoundType.Floor), checkAndGetIntValue (charNode.Attributes ["yoffset"].Value, IntRoundType.Floor),
			                           rect.width, rect.height);
			
                spriteData.Add (new FrameData (charNode.Attributes ["letter"].Value, rect, origin, offset, checkAndGetIntValue (charNode.Attributes ["xadvance"].Value, IntRoundType.Round)));
			
                // The key is the face name, an underscore and the letter, so face "Title" and
                // letter "A" give "Title_A". A repeated letter replaces the earlier entry.
                sprites [fontId+charNode.Attributes["letter"].Value] = spriteData;
            }
		
            return sprites;
        }
	}
}
