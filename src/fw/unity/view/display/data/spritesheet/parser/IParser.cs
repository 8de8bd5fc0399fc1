/*
 * Spritesheet parser contract: from a data string, FrameData lists per string key, a Rectangle
 * size and a metadata Hashtable.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using com.nordevo.fw.unity.geom;

namespace com.nordevo.fw.unity.view.display.data.spritesheet.parser
{
	public interface IParser
	{
		Dictionary<String, List<FrameData>> Parse(String data);
		Rectangle GetSize(String data);
		Hashtable GetMetaData(String data);
	}
}
