// Stand-in for SimpleJSON (JSON.Parse, JSONNode, JSONArray): nodes over LitJson's JsonData.
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using LitJson;

namespace SimpleJSON
{
	public static class JSON
	{
		// Bad text gives null.
		public static JSONNode Parse(string aJSON)
		{
			try { return JSONNode.Wrap(JsonMapper.ToObject(aJSON)); }
			catch (System.Exception) { return null; }
		}
	}

	// A missing key or a JSON null gives a node without data, which compares equal to null.
	public class JSONNode
	{
		internal JsonData m_Data;

		internal static JSONNode Wrap(JsonData d)
		{
			if (d != null && d.GetJsonType() == JsonType.None) d = null;
			return d != null && d.IsArray ? new JSONArray { m_Data = d } : new JSONNode { m_Data = d };
		}

		public JSONNode this[string aKey]
		{
			get { return Wrap(m_Data != null && m_Data.IsObject && m_Data.ContainsKey(aKey) ? m_Data[aKey] : null); }
		}

		public JSONNode this[int aIndex]
		{
			get { return Wrap(m_Data != null && m_Data.IsArray && aIndex >= 0 && aIndex < m_Data.Count ? m_Data[aIndex] : null); }
		}

		public int Count { get { return m_Data != null && (m_Data.IsArray || m_Data.IsObject) ? m_Data.Count : 0; } }

		public string Value
		{
			get
			{
				if (m_Data == null) return "";
				// An array or object gives its JSON text here, where SimpleJSON's Value gives an
				// empty string for them.
				return m_Data.IsString ? (string)m_Data : m_Data.ToJson();
			}
		}

		public int AsInt { get { double v; return double.TryParse(Value, NumberStyles.Float, CultureInfo.InvariantCulture, out v) ? (int)v : 0; } }
		public float AsFloat { get { float v; return float.TryParse(Value, NumberStyles.Float, CultureInfo.InvariantCulture, out v) ? v : 0f; } }
		public bool AsBool { get { bool v; return bool.TryParse(Value, out v) ? v : !string.IsNullOrEmpty(Value); } }
		public JSONArray AsArray { get { return this as JSONArray ?? (m_Data == null ? new JSONArray() : null); } }

		public override string ToString() { return m_Data == null ? "null" : m_Data.ToJson(); }

		public static bool operator ==(JSONNode a, object b)
		{
			if (b == null) return ReferenceEquals(a, null) || a.m_Data == null;
			return ReferenceEquals(a, b);
		}
		public static bool operator !=(JSONNode a, object b) { return !(a == b); }
		public override bool Equals(object obj) { return this == obj; }
		public override int GetHashCode() { return base.GetHashCode(); }
	}

	public class JSONArray : JSONNode, IEnumerable<JSONNode>
	{
		public IEnumerator<JSONNode> GetEnumerator()
		{
			for (int i = 0; i < Count; i++) yield return this[i];
		}
		IEnumerator IEnumerable.GetEnumerator() { return GetEnumerator(); }
	}
}
