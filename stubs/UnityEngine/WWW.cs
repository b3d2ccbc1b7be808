// Stand-in for the Unity engine: WWW (a real HTTP GET/POST on a worker thread; coroutines poll isDone; failures become error text).
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Text;
using System.Threading;

namespace UnityEngine
{
	public class WWW : IDisposable
	{
		volatile bool m_Done;
		byte[] m_Bytes = new byte[0];
		string m_Error;
		HttpWebRequest m_Request;

		public WWW(string url) : this(url, null, null) { }
		public WWW(string url, WWWForm form) : this(url, form.data, form.headers) { }
		public WWW(string url, byte[] postData) : this(url, postData, null) { }
		public WWW(string url, byte[] postData, Dictionary<string, string> headers)
		{
			this.url = url;
			ThreadPool.QueueUserWorkItem(_ => Fetch(postData, headers));
		}

		void Fetch(byte[] postData, Dictionary<string, string> headers)
		{
			try
			{
				m_Request = (HttpWebRequest)WebRequest.Create(url);
				m_Request.Timeout = 30000;
				if (headers != null) foreach (KeyValuePair<string, string> h in headers)
					if (h.Key == "Content-Type") m_Request.ContentType = h.Value; else m_Request.Headers[h.Key] = h.Value;
				if (postData != null)
				{
					m_Request.Method = "POST";
					if (m_Request.ContentType == null) m_Request.ContentType = "application/x-www-form-urlencoded";
					using (Stream s = m_Request.GetRequestStream()) s.Write(postData, 0, postData.Length);
				}
				using (HttpWebResponse resp = (HttpWebResponse)m_Request.GetResponse()) m_Bytes = Read(resp);
			}
			catch (WebException e)
			{
				HttpWebResponse r = e.Response as HttpWebResponse;
				m_Error = r != null ? (int)r.StatusCode + " " + r.StatusDescription : e.Message;
			}
			catch (Exception e) { m_Error = e.Message; }
			m_Done = true;
		}
		static byte[] Read(WebResponse resp)
		{
			using (Stream s = resp.GetResponseStream())
			using (MemoryStream m = new MemoryStream()) { s.CopyTo(m); return m.ToArray(); }
		}

		public string url { get; private set; }
		public bool isDone { get { return m_Done; } }
		/// <summary>
		/// Progress in this stub is only 0 or 1, whereas Unity's WWW reports the fraction of the
		/// download done so far.
		/// </summary>
		public float progress { get { return m_Done ? 1f : 0f; } }
		public string error { get { return m_Done ? m_Error : null; } }
		public byte[] bytes { get { return m_Done ? m_Bytes : new byte[0]; } }
		public string text { get { return m_Done ? Encoding.UTF8.GetString(m_Bytes) : ""; } }
		public Texture2D texture { get { return new Texture2D(2, 2); } }
		public void Dispose() { HttpWebRequest r = m_Request; if (r != null && !m_Done) r.Abort(); }
	}

	public class WWWForm
	{
		readonly List<KeyValuePair<string, byte[]>> m_Fields = new List<KeyValuePair<string, byte[]>>();
		readonly List<string[]> m_Files = new List<string[]>();
		readonly string m_Boundary = "unity-" + Guid.NewGuid().ToString("N");

		public void AddField(string fieldName, string value) { m_Fields.Add(new KeyValuePair<string, byte[]>(fieldName, Encoding.UTF8.GetBytes(value ?? ""))); m_Files.Add(null); }
		public void AddField(string fieldName, int i) { AddField(fieldName, i.ToString()); }
		public void AddBinaryData(string fieldName, byte[] contents) { AddBinaryData(fieldName, contents, "file.dat", "application/octet-stream"); }
		public void AddBinaryData(string fieldName, byte[] contents, string fileName, string mimeType)
		{
			m_Fields.Add(new KeyValuePair<string, byte[]>(fieldName, contents));
			m_Files.Add(new[] { fileName ?? "file.dat", mimeType ?? "application/octet-stream" });
		}
		bool Multipart { get { return m_Files.Exists(f => f != null); } }

		public Dictionary<string, string> headers
		{
			get { return new Dictionary<string, string> { { "Content-Type", Multipart ? "multipart/form-data; boundary=\"" + m_Boundary + "\"" : "application/x-www-form-urlencoded" } }; }
		}
		public byte[] data
		{
			get
			{
				MemoryStream m = new MemoryStream();
				for (int i = 0; i < m_Fields.Count; i++)
				{
					string name = m_Fields[i].Key;
					byte[] v = m_Fields[i].Value, head;
					if (!Multipart)
					{
						head = Encoding.UTF8.GetBytes((i > 0 ? "&" : "") + Uri.EscapeDataString(name) + "=" + Uri.EscapeDataString(Encoding.UTF8.GetString(v)));
						m.Write(head, 0, head.Length);
						continue;
					}
					string[] f = m_Files[i];
					head = Encoding.UTF8.GetBytes("--" + m_Boundary + "\r\nContent-Disposition: form-data; name=\"" + name + "\"" + (f != null ? "; filename=\"" + f[0] + "\"\r\nContent-Type: " + f[1] : "") + "\r\n\r\n");
					m.Write(head, 0, head.Length);
					m.Write(v, 0, v.Length);
					m.Write(new byte[] { 13, 10 }, 0, 2);
				}
				if (Multipart) { byte[] end = Encoding.UTF8.GetBytes("--" + m_Boundary + "--\r\n"); m.Write(end, 0, end.Length); }
				return m.ToArray();
			}
		}
	}
}
