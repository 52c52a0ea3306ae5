// Stand-in for the engine's WWW: real HTTP requests through System.Net.Http.HttpClient (and file:// reads).
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace UnityEngine
{
	public class WWW : CustomYieldInstruction, IDisposable
	{
		static readonly HttpClient s_Client = new HttpClient { Timeout = TimeSpan.FromSeconds(100) };

		internal static int s_Open;     // requests sent and not yet answered
		readonly string m_Url;
		volatile bool m_Done;
		byte[] m_Bytes = new byte[0];
		string m_Error;
		string m_Text;
		Dictionary<string, string> m_Headers = new Dictionary<string, string>();
		Texture2D m_Texture;
		readonly System.Threading.CancellationTokenSource m_Cancel = new System.Threading.CancellationTokenSource();

		public WWW(string url) { m_Url = url; Begin(null, null); }
		public WWW(string url, byte[] postData) { m_Url = url; Begin(postData ?? new byte[0], null); }

		/// <summary>
		/// Both constructors pass null headers, so the header loop in Send never runs; Unity's WWW
		/// also has a constructor that takes request headers, which this stub lacks.
		/// </summary>
		void Begin(byte[] post, Dictionary<string, string> headers)
		{
			if (m_Url != null && m_Url.StartsWith("file://", StringComparison.OrdinalIgnoreCase))
			{
				try { m_Bytes = File.ReadAllBytes(new Uri(m_Url).LocalPath); }
				catch (Exception e) { m_Error = "Couldn't open file " + m_Url + ": " + e.Message; }
				m_Done = true;
				return;
			}
			System.Threading.Interlocked.Increment(ref s_Open);
			Task.Run(() => Send(post, headers));
		}

		async Task Send(byte[] post, Dictionary<string, string> headers)
		{
			try
			{
				HttpRequestMessage req = new HttpRequestMessage(post != null ? HttpMethod.Post : HttpMethod.Get, m_Url);
				string contentType = "application/x-www-form-urlencoded";
				if (post != null) req.Content = new ByteArrayContent(post);
				if (headers != null)
					foreach (var kv in headers)
					{
						if (string.Equals(kv.Key, "Content-Type", StringComparison.OrdinalIgnoreCase)) { contentType = kv.Value; continue; }
						if (string.Equals(kv.Key, "Expect", StringComparison.OrdinalIgnoreCase) && string.IsNullOrEmpty(kv.Value)) { req.Headers.ExpectContinue = false; continue; }
						if (!req.Headers.TryAddWithoutValidation(kv.Key, kv.Value) && req.Content != null) req.Content.Headers.TryAddWithoutValidation(kv.Key, kv.Value);
					}
				if (req.Content != null) req.Content.Headers.TryAddWithoutValidation("Content-Type", contentType);
				using (HttpResponseMessage resp = await s_Client.SendAsync(req, m_Cancel.Token).ConfigureAwait(false))
				{
					byte[] body = await resp.Content.ReadAsByteArrayAsync().ConfigureAwait(false);
					Dictionary<string, string> h = new Dictionary<string, string>();
					h["STATUS"] = "HTTP/" + resp.Version.ToString(2) + " " + (int)resp.StatusCode + " " + resp.ReasonPhrase;
					foreach (var kv in resp.Headers) h[kv.Key.ToUpperInvariant()] = string.Join(", ", kv.Value);
					foreach (var kv in resp.Content.Headers) h[kv.Key.ToUpperInvariant()] = string.Join(", ", kv.Value);
					m_Headers = h;
					m_Bytes = body;
					if (!resp.IsSuccessStatusCode) m_Error = (int)resp.StatusCode + " " + resp.ReasonPhrase;
				}
			}
			catch (OperationCanceledException) { m_Error = m_Cancel.IsCancellationRequested ? "Aborted" : "Request timeout"; }
			catch (Exception e) { m_Error = e.InnerException != null ? e.InnerException.Message : e.Message; }
			finally { m_Done = true; System.Threading.Interlocked.Decrement(ref s_Open); }
		}

		public override bool keepWaiting { get { return !m_Done; } }
		/// <summary>
		/// Unity's WWW also has public bytes, progress and uploadProgress; here the body reaches
		/// callers only through text or texture.
		/// </summary>
		public bool isDone { get { return m_Done; } }
		public string url { get { return m_Url; } }
		public string error { get { return m_Done ? m_Error : null; } }
		public string text
		{
			get
			{
				if (!m_Done) return "";
				if (m_Text == null)
				{
					int skip = m_Bytes.Length >= 3 && m_Bytes[0] == 0xEF && m_Bytes[1] == 0xBB && m_Bytes[2] == 0xBF ? 3 : 0;
					m_Text = Encoding.UTF8.GetString(m_Bytes, skip, m_Bytes.Length - skip);
				}
				return m_Text;
			}
		}
		public Dictionary<string, string> responseHeaders { get { return m_Done ? m_Headers : new Dictionary<string, string>(); } }
		public Texture2D texture
		{
			get
			{
				if (m_Texture == null) { m_Texture = new Texture2D(2, 2); if (m_Done) m_Texture.LoadImage(m_Bytes); }
				return m_Texture;
			}
		}

		public void Dispose() { if (!m_Done) m_Cancel.Cancel(); }
		public static string UnEscapeURL(string s) { return UnEscapeURL(s, Encoding.UTF8); }
		public static string UnEscapeURL(string s, Encoding e)
		{
			if (s == null) return null;
			if (s.IndexOf('%') < 0 && s.IndexOf('+') < 0) return s;
			List<byte> bytes = new List<byte>();
			for (int i = 0; i < s.Length; i++)
			{
				char c = s[i];
				if (c == '+') bytes.Add((byte)' ');
				else if (c == '%' && i + 2 < s.Length && Uri.IsHexDigit(s[i + 1]) && Uri.IsHexDigit(s[i + 2])) { bytes.Add(Convert.ToByte(s.Substring(i + 1, 2), 16)); i += 2; }
				else bytes.AddRange(e.GetBytes(c.ToString()));
			}
			return e.GetString(bytes.ToArray());
		}
	}
}
