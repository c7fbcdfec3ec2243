// Stand-in for the Unity engine's WWW and WWWForm: real HTTP through the .NET client.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace UnityEngine
{
	public class WWWForm
	{
		readonly List<KeyValuePair<string, string>> m_fields = new List<KeyValuePair<string, string>>();
		readonly List<Tuple<string, byte[], string, string>> m_files = new List<Tuple<string, byte[], string, string>>();
		const string Boundary = "----WWWFormBoundary7f3a";

		public void AddField(string fieldName, string value) { m_fields.Add(new KeyValuePair<string, string>(fieldName, value)); }
		public void AddField(string fieldName, int i) { AddField(fieldName, i.ToString()); }
		public void AddBinaryData(string fieldName, byte[] contents)
		{
			m_files.Add(Tuple.Create(fieldName, contents, fieldName + ".dat", "application/octet-stream"));
		}

		public Dictionary<string, string> headers
		{
			get
			{
				return new Dictionary<string, string> { { "Content-Type", m_files.Count > 0 ? "multipart/form-data; boundary=\"" + Boundary + "\"" : "application/x-www-form-urlencoded" } };
			}
		}

		public byte[] data
		{
			get
			{
				if (m_files.Count == 0)
					return Encoding.UTF8.GetBytes(string.Join("&", m_fields.Select(f => WWW.EscapeURL(f.Key) + "=" + WWW.EscapeURL(f.Value))));
				var body = new List<byte>();
				Action<string> text = s => body.AddRange(Encoding.UTF8.GetBytes(s));
				foreach (var f in m_fields)
					text("--" + Boundary + "\r\nContent-Disposition: form-data; name=\"" + f.Key + "\"\r\nContent-Type: text/plain; charset=utf-8\r\n\r\n" + f.Value + "\r\n");
				foreach (var f in m_files)
				{
					text("--" + Boundary + "\r\nContent-Disposition: form-data; name=\"" + f.Item1 + "\"; filename=\"" + f.Item3 + "\"\r\nContent-Type: " + f.Item4 + "\r\n\r\n");
					body.AddRange(f.Item2);
					text("\r\n");
				}
				text("--" + Boundary + "--\r\n");
				return body.ToArray();
			}
		}
	}

	// A request runs in the background from its creation; reading its result waits for it, so a frame sees it done.
	public class WWW
	{
		static readonly HttpClient s_client = new HttpClient(new HttpClientHandler { UseCookies = false }) { Timeout = TimeSpan.FromSeconds(30) };
		readonly Task m_task;
		string m_error;
		byte[] m_bytes = new byte[0];
		Dictionary<string, string> m_headers = new Dictionary<string, string>();

		public WWW(string url) : this(url, null, null) { }
		public WWW(string url, byte[] postData, Dictionary<string, string> headers)
		{
			var req = new HttpRequestMessage(postData == null ? HttpMethod.Get : HttpMethod.Post, url);
			if (postData != null) req.Content = new ByteArrayContent(postData);
			foreach (var h in headers ?? new Dictionary<string, string>())
				if (h.Key.Equals("Content-Type", StringComparison.OrdinalIgnoreCase))
				{
					if (req.Content != null) req.Content.Headers.TryAddWithoutValidation(h.Key, h.Value);
				}
				else req.Headers.TryAddWithoutValidation(h.Key, h.Value);
			m_task = Send(req);
		}

		async Task Send(HttpRequestMessage req)
		{
			try
			{
				using (var res = await s_client.SendAsync(req).ConfigureAwait(false))
				{
					m_bytes = await res.Content.ReadAsByteArrayAsync().ConfigureAwait(false);
					foreach (var h in res.Headers.Concat(res.Content.Headers))
						m_headers[h.Key.ToUpperInvariant()] = string.Join(", ", h.Value);
					m_headers["STATUS"] = "HTTP/1.1 " + (int)res.StatusCode + " " + res.ReasonPhrase;
					if (!res.IsSuccessStatusCode) m_error = (int)res.StatusCode + " " + res.ReasonPhrase;
				}
			}
			catch (Exception e)
			{
				m_error = e is TaskCanceledException ? "Request timeout" : "Cannot connect to destination host";
			}
		}

		void Wait() { m_task.Wait(); }
		/// <summary>
		/// Waits for the request to end and then always gives true, unlike Unity's isDone, which
		/// returns at once and is false while the request runs.
		/// </summary>
		public bool isDone { get { Wait(); return true; } }
		public string error { get { Wait(); return m_error; } }
		public byte[] bytes { get { Wait(); return m_bytes; } }
		public string text { get { Wait(); return Encoding.UTF8.GetString(m_bytes); } }
		public Dictionary<string, string> responseHeaders { get { Wait(); return m_headers; } }
		public Texture2D texture
		{
			get
			{
				var t = new Texture2D(2, 2);
				t.LoadImage(bytes);
				return t;
			}
		}

		public static string EscapeURL(string s) { return Uri.EscapeDataString(s ?? "").Replace("%20", "+"); }
	}
}
