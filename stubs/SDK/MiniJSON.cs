// Stand-in for the Facebook SDK's Facebook.MiniJSON: Json.Serialize / Json.Deserialize, parsing and writing handed on to LitJson.
using System.Collections;
using System.Collections.Generic;
using LitJson;

namespace Facebook.MiniJSON
{
	public static class Json
	{
		// Objects become Dictionary<string, object>, arrays List<object>, numbers long or double; bad text gives null.
		public static object Deserialize(string json)
		{
			if (json == null) return null;
			try { return ToPlain(JsonMapper.ToObject(json)); }
			catch (System.Exception) { return null; }
		}

		internal static object ToPlain(JsonData d)
		{
			if (d == null || d.GetJsonType() == JsonType.None) return null;
			if (d.IsObject)
			{
				var dict = new Dictionary<string, object>();
				foreach (string key in d.Keys) dict[key] = ToPlain(d[key]);
				return dict;
			}
			if (d.IsArray)
			{
				var list = new List<object>();
				foreach (JsonData item in d) list.Add(ToPlain(item));
				return list;
			}
			if (d.IsString) return (string)d;
			if (d.IsBoolean) return (bool)d;
			if (d.IsDouble) return (double)d;
			// Integers within int range come back as int here, where MiniJSON returns long for
			// every integer.
			return d.IsInt ? (int)d : (long)d;
		}

		public static string Serialize(object obj)
		{
			var writer = new JsonWriter();
			Write(writer, obj);
			return writer.ToString();
		}

		static void Write(JsonWriter w, object o)
		{
			if (o == null) w.Write(null);
			else if (o is string s) w.Write(s);
			else if (o is bool b) w.Write(b);
			else if (o is IDictionary dict)
			{
				w.WriteObjectStart();
				foreach (DictionaryEntry e in dict) { w.WritePropertyName(e.Key.ToString()); Write(w, e.Value); }
				w.WriteObjectEnd();
			}
			else if (o is IEnumerable list)
			{
				w.WriteArrayStart();
				foreach (object item in list) Write(w, item);
				w.WriteArrayEnd();
			}
			else if (o is float || o is double || o is decimal) w.Write(System.Convert.ToDouble(o));
			else if (o is ulong u) w.Write(u);
			else if (o is char || o is System.Enum) w.Write(o.ToString());
			else if (o is System.IConvertible) w.Write(System.Convert.ToInt64(o));
			else w.Write(o.ToString());
		}
	}
}
