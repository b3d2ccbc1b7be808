// Stand-in for the Unity engine: JsonUtility.FromJsonOverwrite (serialized fields from JSON; parsing by LitJson).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using LitJson;

namespace UnityEngine
{
	public static class JsonUtility
	{
		static readonly HashSet<string> s_Logged = new HashSet<string>();

		public static void FromJsonOverwrite(string json, object objectToOverwrite)
		{
			Overwrite(JsonMapper.ToObject(json), objectToOverwrite);
		}

		static void Overwrite(JsonData d, object target)
		{
			if (!d.IsObject) { Error(target.GetType().Name + ": JSON object expected"); return; }
			FieldInfo[] fields = Engine.SerializedFields(target.GetType());
			foreach (string key in d.Keys)
			{
				FieldInfo f = Array.Find(fields, x => x.Name == key);
				// A key with no matching serialized field is logged once here, whereas Unity's
				// JsonUtility skips such keys silently.
				if (f == null) { Error(target.GetType().Name + ": no serialized field '" + key + "'"); continue; }
				object v = Value(d[key], f.FieldType, f.GetValue(target), target.GetType().Name + "." + key);
				if (v != null || !f.FieldType.IsValueType) f.SetValue(target, v);
			}
		}

		static object Value(JsonData d, Type t, object old, string where)
		{
			if (d == null) return null;
			Type e = t.IsArray ? t.GetElementType() : t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>) ? t.GetGenericArguments()[0] : null;
			if (e != null)
			{
				bool objs = typeof(Object).IsAssignableFrom(e);
				if (!d.IsArray && !(objs && d.IsInt)) { Error(where + ": JSON array expected"); return old; }
				int n = d.IsArray ? d.Count : (int)d;
				IList l = t.IsArray ? (IList)Array.CreateInstance(e, n) : (IList)Activator.CreateInstance(t);
				for (int i = 0; i < n; i++)
				{
					object v = d.IsArray ? Value(d[i], e, null, where) : Scenes.Make(e, false);
					if (t.IsArray) l[i] = v; else l.Add(v);
				}
				return l;
			}
			if (typeof(Object).IsAssignableFrom(t)) { Error(where + ": engine objects are not data"); return old; }
			if (t == typeof(string)) return d.IsString ? (string)d : d.ToString();
			if (t == typeof(bool)) return d.IsBoolean ? (bool)d : Number(d) != 0;
			// Enum names in strings are read here as well as numbers, whereas Unity's JsonUtility
			// reads enum fields only as numbers.
			if (t.IsEnum) return d.IsString ? Enum.Parse(t, (string)d) : Enum.ToObject(t, (long)Number(d));
			if (t.IsPrimitive) return Convert.ChangeType(Number(d), t, CultureInfo.InvariantCulture);
			if (!d.IsObject) { Error(where + ": JSON object expected"); return old; }
			object o = old ?? Engine.NewInstance(t);
			Overwrite(d, o);
			return o;
		}

		static double Number(JsonData d)
		{
			return d.IsDouble ? (double)d : d.IsInt ? (int)d : d.IsLong ? (long)d : d.IsString ? double.Parse((string)d, CultureInfo.InvariantCulture) : Convert.ToDouble((bool)d);
		}

		static void Error(string message) { if (s_Logged.Add(message)) Debug.LogError("JsonUtility: " + message); }
	}
}
