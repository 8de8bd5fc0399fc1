/*
 * Notif holding a JSON payload as text and as a Hashtable, kept in step through the default JSON
 * parser.
 */
using System.Collections;
using com.nordevo.fw.unity.utils.parsing;

namespace com.nordevo.fw.unity.notif
{
	public class JsonNotif : Notif
	{
		public string JsonData;
		public Hashtable HashData;
		public bool IsFromSmartFace;

		public JsonNotif(string type, bool bubbles) : base(type, bubbles)
		{
		}

		public JsonNotif(string type, bool bubbles, string json) : base(type, bubbles)
		{
			// The literal text "null" is treated as no payload: JsonData becomes null and decoding
			// is skipped, so HashData is null too.
			JsonData = json == "null" ? null : json;
			HashData = JsonData == null ? null : jsonParser.DecodeToHashtable(json);
		}

		public JsonNotif(string type, bool bubbles, Hashtable hashtable) : base(type, bubbles)
		{
			HashData = hashtable;
			JsonData = jsonParser.EncodeHashtable(HashData);
			// An encoded result of "null" clears both fields, the same way the string constructor
			// does.
			if (JsonData == "null")
			{
				JsonData = null;
				HashData = null;
			}
		}

		protected IStringToObject jsonParser
		{
			get { return StringToObjectFactory.DefaultJsonParser; }
		}

		public override Notif Clone()
		{
			// Rebuilds HashData by parsing JsonData again instead of copying the reference; no
			// constructor takes IsFromSmartFace, so it is copied on its own.
			JsonNotif clone = new JsonNotif(Type, Bubbles, JsonData);
			clone.IsFromSmartFace = IsFromSmartFace;
			return clone;
		}

		public override string ToString()
		{
			return "JsonNotif(type='" + Type + "', bubbles = " + Bubbles + ", jsonData = '" +
						(JsonData == null ? "null" : JsonData) + "')";
		}
	}
}
