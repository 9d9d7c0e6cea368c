// Part of the Unity engine stand-in: WWW, which does its whole request when it is made (file:// from disk, http(s) by HttpClient).
using System;
using System.Collections;
using System.IO;
using System.Net.Http;
using System.Text;

namespace UnityEngine
{
	public sealed class WWW : IDisposable
	{
		private static readonly HttpClient s_Client = new HttpClient { Timeout = TimeSpan.FromSeconds(10) };

		private string m_Url;
		private byte[] m_Bytes = new byte[0];
		private string m_Error;
		private AssetBundle m_Bundle;

		public WWW(string url)
		{
			m_Url = url;
			Fetch(null, null);
		}

		/// A POST of postData with the given request headers.
		public WWW(string url, byte[] postData, Hashtable headers)
		{
			m_Url = url;
			Fetch(postData, headers);
		}

		public string url { get { return m_Url; } }
		/// <summary>
		/// This is fixed at true because the constructor blocks until the request ends, for up to
		/// the client's 10-second timeout. In Unity the download runs in the background and isDone
		/// stays false until it completes.
		/// </summary>
		public bool isDone { get { return true; } }
		public string error { get { return m_Error; } }
		public byte[] bytes { get { return m_Bytes; } }

		public string text
		{
			get
			{
				string s = Encoding.UTF8.GetString(m_Bytes);
				return s.Length > 0 && s[0] == '\uFEFF' ? s.Substring(1) : s;
			}
		}

		/// The bundle read from the downloaded stand-in bundle file; null (and an error logged) if it is not one.
		public AssetBundle assetBundle
		{
			get
			{
				if (m_Bundle == null && m_Error == null)
				{
					m_Bundle = AssetBundle.Read(text, m_Url);
				}
				return m_Bundle;
			}
		}

		public void Dispose()
		{
		}

		private void Fetch(byte[] postData, Hashtable headers)
		{
			try
			{
				Uri uri;
				bool isUri = Uri.TryCreate(m_Url, UriKind.Absolute, out uri);
				if (isUri && (uri.Scheme == Uri.UriSchemeHttp || uri.Scheme == Uri.UriSchemeHttps))
				{
					FetchHttp(uri, postData, headers);
				}
				else
				{
					string path = isUri && uri.IsFile ? uri.LocalPath : m_Url;
					if (m_Url.StartsWith("file://", StringComparison.OrdinalIgnoreCase) && !isUri)
					{
						path = m_Url.Substring("file://".Length);
					}
					if (!File.Exists(path))
					{
						m_Error = "Couldn't open file " + path;
						return;
					}
					m_Bytes = File.ReadAllBytes(path);
				}
			}
			catch (Exception e)
			{
				m_Error = e.InnerException != null ? e.InnerException.Message : e.Message;
			}
		}

		private void FetchHttp(Uri uri, byte[] postData, Hashtable headers)
		{
			using (HttpRequestMessage request = new HttpRequestMessage(postData != null ? HttpMethod.Post : HttpMethod.Get, uri))
			{
				if (postData != null)
				{
					request.Content = new ByteArrayContent(postData);
					request.Content.Headers.TryAddWithoutValidation("Content-Type", "application/x-www-form-urlencoded");
				}
				if (headers != null)
				{
					foreach (DictionaryEntry h in headers)
					{
						string name = h.Key.ToString();
						string value = h.Value == null ? "" : h.Value.ToString();
						if (!request.Headers.TryAddWithoutValidation(name, value) && request.Content != null)
						{
							request.Content.Headers.Remove(name);
							request.Content.Headers.TryAddWithoutValidation(name, value);
						}
					}
				}
				using (HttpResponseMessage response = s_Client.SendAsync(request).GetAwaiter().GetResult())
				{
					m_Bytes = response.Content.ReadAsByteArrayAsync().GetAwaiter().GetResult();
					if (!response.IsSuccessStatusCode)
					{
						m_Error = (int)response.StatusCode + " " + response.ReasonPhrase;
					}
				}
			}
		}
	}
}
