// Stand-in for the Unity engine: UnityEngine.Object (names, instance ids, destroy, instantiate, find, Unity's null semantics).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Object
	{
		static int s_NextId;
		internal string m_Name = "";
		internal bool m_Destroyed;
		internal bool m_DestroyPending;
		int m_InstanceId = --s_NextId;

		public virtual string name { get { return m_Name; } set { m_Name = value ?? ""; } }
		internal Object CloneShallow() { Object o = (Object)MemberwiseClone(); o.m_InstanceId = --s_NextId; return o; }
		public override int GetHashCode() { return m_InstanceId; }
		public override bool Equals(object other) { return (other == null || other is Object) && CompareBaseObjects(this, other as Object); }
		public override string ToString() { return (m_Destroyed ? "null" : name) + " (" + GetType().FullName + ")"; }

		static bool CompareBaseObjects(Object a, Object b)
		{
			bool aNull = (object)a == null || a.m_Destroyed, bNull = (object)b == null || b.m_Destroyed;
			if (aNull || bNull) return aNull && bNull;
			return ReferenceEquals(a, b);
		}
		public static bool operator ==(Object x, Object y) { return CompareBaseObjects(x, y); }
		public static bool operator !=(Object x, Object y) { return !CompareBaseObjects(x, y); }
		public static implicit operator bool(Object exists) { return (object)exists != null && !exists.m_Destroyed; }

		public static void Destroy(Object obj) { Destroy(obj, 0f); }
		public static void Destroy(Object obj, float t) { if ((object)obj != null && !obj.m_Destroyed) Engine.ScheduleDestroy(obj, t); }
		public static void DestroyImmediate(Object obj) { if ((object)obj != null && !obj.m_Destroyed) Engine.DestroyNow(obj); }
		public static void DestroyObject(Object obj) { Destroy(obj); }
		public static void DontDestroyOnLoad(Object target) { Engine.DontDestroyOnLoad(target); }

		public static Object Instantiate(Object original) { return Engine.Instantiate(original, null, false, Vector3.zero, Quaternion.identity, false); }
		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) { return Engine.Instantiate(original, null, true, position, rotation, false); }
		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation, Transform parent) { return Engine.Instantiate(original, parent, true, position, rotation, true); }
		public static Object Instantiate(Object original, Transform parent) { return Engine.Instantiate(original, parent, false, Vector3.zero, Quaternion.identity, false); }
		public static Object Instantiate(Object original, Transform parent, bool instantiateInWorldSpace) { return Engine.Instantiate(original, parent, false, Vector3.zero, Quaternion.identity, instantiateInWorldSpace); }
		public static T Instantiate<T>(T original) where T : Object { return (T)Instantiate((Object)original); }
		public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object { return (T)Instantiate((Object)original, position, rotation); }
		public static T Instantiate<T>(T original, Transform parent) where T : Object { return (T)Instantiate((Object)original, parent); }

		public static Object FindObjectOfType(Type type) { foreach (Object o in Engine.FindObjects(type)) return o; return null; }
		public static Object[] FindObjectsOfType(Type type) { return new List<Object>(Engine.FindObjects(type)).ToArray(); }
		public static T FindObjectOfType<T>() where T : Object { return (T)FindObjectOfType(typeof(T)); }
		public static T[] FindObjectsOfType<T>() where T : Object { List<T> l = new List<T>(); foreach (Object o in Engine.FindObjects(typeof(T))) l.Add((T)o); return l.ToArray(); }
	}
}
