// Stand-in for Unity's WWW: real HTTP GET/POST through System.Net.Http.HttpClient, and file:// reads.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace UnityEngine
{
	public sealed class WWW : IDisposable
	{
		private static readonly HttpClient client = new HttpClient();

		private readonly CancellationTokenSource cancel = new CancellationTokenSource();
		private volatile bool done;
		private string errorText;
		private byte[] body;
		private Dictionary<string, string> headersIn = new Dictionary<string, string>();
		private Texture2D tex;

		public WWW(string url) : this(url, null, (IDictionary)null) { }

		public WWW(string url, byte[] postData) : this(url, postData, (IDictionary)null) { }

		public WWW(string url, byte[] postData, Hashtable headers) : this(url, postData, (IDictionary)headers) { }

		public WWW(string url, byte[] postData, Dictionary<string, string> headers) : this(url, postData, (IDictionary)headers) { }

		private WWW(string url, byte[] postData, IDictionary headers)
		{
			this.url = url;
			Task.Run(() => run(url, postData, headers));
		}

		public string url { get; private set; }

		public bool isDone { get { return done; } }

		/// <summary>
		/// Jumps straight from 0 to 1 in this stub, unlike Unity, which reports fractional download
		/// progress along the way.
		/// </summary>
		public float progress { get { return done ? 1f : 0f; } }

		// null on success.
		public string error { get { return done ? errorText : null; } }

		public byte[] bytes { get { return done && body != null ? body : new byte[0]; } }

		public string text { get { return done && body != null ? Encoding.UTF8.GetString(body) : ""; } }

		public Dictionary<string, string> responseHeaders { get { return done ? headersIn : new Dictionary<string, string>(); } }

		public Texture2D texture
		{
			get
			{
				if (tex == null)
				{
					tex = new Texture2D(2, 2);
					if (done && body != null) tex.LoadImage(body);
				}
				return tex;
			}
		}

		public void Dispose()
		{
			if (!done) cancel.Cancel();
		}

		// Decodes %XX (UTF-8) and '+' as a space.
		public static string UnEscapeURL(string s)
		{
			return System.Net.WebUtility.UrlDecode(s);
		}

		public static string EscapeURL(string s)
		{
			return System.Net.WebUtility.UrlEncode(s);
		}

		private async Task run(string url, byte[] postData, IDictionary headers)
		{
			try
			{
				if (url.StartsWith("file://", StringComparison.OrdinalIgnoreCase))
				{
					string path = new Uri(url).LocalPath;
					if (File.Exists(path)) body = await File.ReadAllBytesAsync(path, cancel.Token);
					else errorText = "Couldn't open file " + path;
					return;
				}

				HttpRequestMessage req = new HttpRequestMessage(postData == null ? HttpMethod.Get : HttpMethod.Post, url);
				if (postData != null)
				{
					req.Content = new ByteArrayContent(postData);
					req.Content.Headers.TryAddWithoutValidation("Content-Type", "application/x-www-form-urlencoded");
				}
				if (headers != null)
				{
					foreach (DictionaryEntry h in headers)
					{
						string name = h.Key.ToString();
						string value = h.Value == null ? "" : h.Value.ToString();
						if (!req.Headers.TryAddWithoutValidation(name, value) && req.Content != null)
						{
							req.Content.Headers.Remove(name);
							req.Content.Headers.TryAddWithoutValidation(name, value);
						}
					}
				}
				using (HttpResponseMessage resp = await client.SendAsync(req, cancel.Token))
				{
					body = await resp.Content.ReadAsByteArrayAsync(cancel.Token);
					foreach (var h in resp.Headers) headersIn[h.Key.ToUpperInvariant()] = string.Join(", ", h.Value);
					foreach (var h in resp.Content.Headers) headersIn[h.Key.ToUpperInvariant()] = string.Join(", ", h.Value);
					int code = (int)resp.StatusCode;
					if (code >= 400) errorText = code + " " + resp.ReasonPhrase;
				}
			}
			catch (OperationCanceledException)
			{
				errorText = "Request aborted";
			}
			catch (Exception e)
			{
				Exception inner = e;
				while (inner.InnerException != null) inner = inner.InnerException;
				errorText = inner.Message;
			}
			finally
			{
				done = true;
			}
		}
	}
}
