using System;
using System.Collections.Generic;

namespace com.nordevo.fw.unity.utils.parsing
{
	/// <summary>
	/// Parsers registered by id, plus a default JSON parser that exists from the start.
	/// </summary>
	public static class StringToObjectFactory
	{
		private static Dictionary<string, IStringToObject> parsers = new Dictionary<string, IStringToObject>();
		private static IStringToObject defaultJsonParser;

		/// <summary>
		/// Creates an instance of type (an IStringToObject with a parameterless constructor) under
		/// id, replacing any parser already there.
		/// </summary>
		public static void CreateParser(string id, Type type)
		{
			parsers[id] = (IStringToObject)Activator.CreateInstance(type);
		}

		/// <summary>
		/// null when no parser was created under id.
		/// </summary>
		public static IStringToObject GetParser(string id)
		{
			IStringToObject parser;
			parsers.TryGetValue(id, out parser);
			return parser;
		}

		public static IStringToObject DefaultJsonParser
		{
			get
			{
				if (defaultJsonParser == null)
				{
					defaultJsonParser = new StringToObjectJsonProcurios();
				}
				return defaultJsonParser;
			}
		}
	}
}
