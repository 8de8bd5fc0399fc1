using System;
using System.IO;
using System.IO.Compression;
using System.Text;
using System.Text.RegularExpressions;

namespace com.nordevo.fw.unity.utils
{
	/// <summary>
	/// Static string helpers: splitting, base64, compression, random strings and variables.
	/// </summary>
	public static class StringUtils
	{
		private const string RAND_CHARS = "abcdefghijklmnopqrstuvwxyzABCDEFGHIJKLMNOPQRSTUVWXYZ0123456789";
		private static readonly Random random = new Random();
		// A runtime variable: "{NAME}" or "{NAME:arg:arg}", never holding quotes, spaces or braces,
		// so JSON objects in the text are not taken for variables.
		private static readonly Regex runtimeVariable = new Regex(@"\{[A-Za-z0-9_:.\-]+\}");

		/// <summary>
		/// Splits on the separator and trims each part; empty parts are kept.
		/// </summary>
		public static string[] TrimSplit(string s, string separator)
		{
			string[] parts = s.Split(new string[] { separator }, StringSplitOptions.None);
			for (int i = 0; i < parts.Length; i++)
			{
				parts[i] = parts[i].Trim();
			}
			return parts;
		}

		public static string ToBase64(string s)
		{
			return Convert.ToBase64String(Encoding.UTF8.GetBytes(s));
		}

		public static string FromBase64(string s)
		{
			return Encoding.UTF8.GetString(Convert.FromBase64String(s));
		}

		/// <summary>
		/// UTF-8 text, gzipped, then base64.
		/// </summary>
		public static string Compress(string s)
		{
			byte[] data = Encoding.UTF8.GetBytes(s);
			using (MemoryStream output = new MemoryStream())
			{
				using (GZipStream gzip = new GZipStream(output, CompressionMode.Compress))
				{
					gzip.Write(data, 0, data.Length);
				}
				return Convert.ToBase64String(output.ToArray());
			}
		}

		/// <summary>
		/// The reverse of Compress: base64, then gunzip, then UTF-8 text.
		/// </summary>
		public static string Uncompress(string s)
		{
			using (MemoryStream input = new MemoryStream(Convert.FromBase64String(s)))
			using (GZipStream gzip = new GZipStream(input, CompressionMode.Decompress))
			using (StreamReader reader = new StreamReader(gzip, Encoding.UTF8))
			{
				return reader.ReadToEnd();
			}
		}

		/// <summary>
		/// length random letters and digits.
		/// </summary>
		public static string Rand(int length)
		{
			StringBuilder sb = new StringBuilder(length);
			lock (random)
			{
				for (int i = 0; i < length; i++)
				{
					sb.Append(RAND_CHARS[random.Next(RAND_CHARS.Length)]);
				}
			}
			return sb.ToString();
		}

		/// <summary>
		/// Replaces "{0}", "{1}"... with the variable of that index. Other braces stay as they are.
		/// </summary>
		public static string InjectVars(string s, string[] vars)
		{
			if (s == null || vars == null) return s;
			for (int i = 0; i < vars.Length; i++)
			{
				s = s.Replace("{" + i + "}", vars[i]);
			}
			return s;
		}

		/// <summary>
		/// Hands each "{...}" variable found in s, in order, to the evaluator, which returns the
		/// text with that variable replaced (or unchanged when it does not know it).
		/// </summary>
		public static string MatchRuntimeVariable(string s, IStringRuntimeEvaluator evaluator)
		{
			if (s == null) return s;
			MatchCollection matches = runtimeVariable.Matches(s);
			foreach (Match m in matches)
			{
				s = evaluator.MatchRuntimeVariable(s, m.Value);
			}
			return s;
		}

		public static string FirstCharToUpper(string s)
		{
			if (string.IsNullOrEmpty(s)) return s;
			return char.ToUpper(s[0]) + s.Substring(1);
		}
	}
}
