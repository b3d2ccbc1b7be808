// Stand-in for the Unity engine: the runtime behind the objects (registry, messages, frames, coroutines, Invoke, destroy, scenes, placeholders, Instantiate).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.Serialization;

namespace UnityEngine
{
	internal static class Engine
	{
		internal static readonly List<GameObject> Objects = new List<GameObject>();
		static readonly List<MonoBehaviour> s_Behaviours = new List<MonoBehaviour>();
		static readonly List<Coroutine> s_Coroutines = new List<Coroutine>();
		static readonly List<InvokeEntry> s_Invokes = new List<InvokeEntry>();
		static readonly List<KeyValuePair<Object, float>> s_Destroys = new List<KeyValuePair<Object, float>>();
		static readonly HashSet<GameObject> s_DontDestroy = new HashSet<GameObject>();
		static readonly Dictionary<Type, FieldInfo[]> s_Fields = new Dictionary<Type, FieldInfo[]>();
		[ThreadStatic] internal static GameObject s_Constructing;
		internal static bool InFrame;

		internal static void Register(GameObject go) { Objects.Add(go); }
		internal static bool IsDontDestroy(GameObject go) { return s_DontDestroy.Contains(go); }

		// ---- reflection caches ----
		class Msg { public MethodInfo m_Method; public Type m_Param; }
		static readonly Dictionary<Type, Dictionary<string, Msg[]>> s_Methods = new Dictionary<Type, Dictionary<string, Msg[]>>();

		static Msg[] Methods(Type t, string name)
		{
			Dictionary<string, Msg[]> d;
			if (!s_Methods.TryGetValue(t, out d)) s_Methods[t] = d = new Dictionary<string, Msg[]>();
			Msg[] r;
			if (d.TryGetValue(name, out r)) return r;
			List<Msg> l = new List<Msg>();
			for (Type b = t; b != null && b != typeof(MonoBehaviour); b = b.BaseType)
				foreach (MethodInfo m in b.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					ParameterInfo[] ps = m.GetParameters();
					if (m.Name == name && ps.Length <= 1 && !m.IsGenericMethodDefinition && !l.Exists(x => x.m_Method.GetBaseDefinition() == m.GetBaseDefinition()))
						l.Add(new Msg { m_Method = m, m_Param = ps.Length == 0 ? null : ps[0].ParameterType });
				}
			return d[name] = l.ToArray();
		}
		static Msg Pick(Msg[] ms, bool withArg)
		{
			if (ms.Length == 0) return null;
			foreach (Msg m in ms) if ((m.m_Param != null) == withArg) return m;
			return ms[0];
		}

		// Calls a script message; exceptions are logged. Returns false when there is no such method.
		internal static bool Call(Component c, string name, object arg = null, bool withArg = false)
		{
			Msg m = Pick(Methods(c.GetType(), name), withArg || arg != null);
			if (m == null) return false;
			object[] args = m.m_Param == null ? null : new object[] { arg ?? (m.m_Param.IsValueType ? Activator.CreateInstance(m.m_Param) : null) };
			try
			{
				IEnumerator e = m.m_Method.Invoke(c, args) as IEnumerator;
				if (e != null && c is MonoBehaviour) StartCoroutine((MonoBehaviour)c, e, name);
			}
			catch (TargetInvocationException ex) { Debug.LogException(ex.InnerException ?? ex, c); }
			catch (ArgumentException ex) { Debug.LogException(ex, c); }
			return true;
		}

		internal static bool SendMessage(GameObject go, string name, object value)
		{
			if (!go.activeInHierarchy) return false;
			bool any = false;
			foreach (Component c in go.m_Components.ToArray())
				if (c is MonoBehaviour && !c.m_Destroyed) any |= Call(c, name, value, value != null);
			return any;
		}

		// ---- components and activation ----
		internal static Component AddComponent(GameObject go, Type type, bool awake)
		{
			if (type == null || !typeof(Component).IsAssignableFrom(type) || type.IsAbstract || type == typeof(Transform))
			{
				Debug.LogError("AddComponent: cannot add " + (type == null ? "a missing type" : type.Name));
				return null;
			}
			if (go.m_Destroyed) return null;
			foreach (RequireComponent rc in type.GetCustomAttributes(typeof(RequireComponent), true))
				foreach (Type t in new[] { rc.m_Type0, rc.m_Type1, rc.m_Type2 })
					if (t != null && go.Own(t) == null) AddComponent(go, t, awake);
			GameObject prev = s_Constructing;
			s_Constructing = go;
			Component c;
			try { c = (Component)Activator.CreateInstance(type, true); }
			catch (TargetInvocationException ex) { Debug.LogException(ex.InnerException ?? ex); return null; }
			finally { s_Constructing = prev; }
			c.m_GameObject = go;
			go.m_Components.Add(c);
			if (c is MonoBehaviour) s_Behaviours.Add((MonoBehaviour)c);
			if (awake) Activate(c);
			return c;
		}

		internal static void Activate(Component c)
		{
			MonoBehaviour mb = c as MonoBehaviour;
			if (mb == null || mb.m_Destroyed || !mb.m_GameObject.activeInHierarchy) return;
			if (!mb.m_Awoken) { mb.m_Awoken = true; Call(mb, "Awake"); }
			if (mb.m_Enabled && !mb.m_OnEnableCalled && !mb.m_Destroyed && mb.m_GameObject.activeInHierarchy) { mb.m_OnEnableCalled = true; Call(mb, "OnEnable"); }
		}
		static void Deactivate(Component c, bool stopCoroutines)
		{
			MonoBehaviour mb = c as MonoBehaviour;
			if (mb == null) return;
			if (stopCoroutines) StopCoroutines(mb, x => true);
			if (mb.m_OnEnableCalled) { mb.m_OnEnableCalled = false; Call(mb, "OnDisable"); }
		}

		internal static void ActivationChanged(GameObject go, bool nowActive)
		{
			foreach (Component c in go.m_Components.ToArray())
			{
				if (go.activeInHierarchy != nowActive) return;
				if (nowActive) Activate(c); else Deactivate(c, true);
			}
			foreach (Transform t in go.m_Transform.m_Children.ToArray())
				if (t.m_GameObject.m_ActiveSelf && !t.m_GameObject.m_Destroyed) ActivationChanged(t.m_GameObject, nowActive);
		}

		internal static void EnabledChanged(Behaviour b, bool value)
		{
			if (value) Activate(b); else Deactivate(b, false);
		}

		// ---- find ----
		internal static IEnumerable<Object> FindObjects(Type type)
		{
			foreach (GameObject go in Objects.ToArray())
			{
				if (go.m_Destroyed || !go.activeInHierarchy) continue;
				if (type.IsInstanceOfType(go)) yield return go;
				else foreach (Component c in go.m_Components) if (type.IsInstanceOfType(c) && !c.m_Destroyed) yield return c;
			}
		}

		// ---- destroy ----
		internal static void ScheduleDestroy(Object obj, float t)
		{
			if (t <= 0f) { if (obj.m_DestroyPending) return; obj.m_DestroyPending = true; }
			s_Destroys.Add(new KeyValuePair<Object, float>(obj, t <= 0f ? float.MinValue : Time.time + t));
		}
		static void ProcessDestroys()
		{
			if (s_Destroys.Count == 0) return;
			KeyValuePair<Object, float>[] due = s_Destroys.ToArray();
			s_Destroys.Clear();
			foreach (KeyValuePair<Object, float> d in due)
			{
				if (d.Value > Time.time) s_Destroys.Add(d);
				else if (!d.Key.m_Destroyed) DestroyNow(d.Key);
			}
		}

		internal static void DestroyNow(Object obj)
		{
			GameObject go = obj as GameObject;
			if (go != null)
			{
				if (go.activeInHierarchy) Disable(go);
				DestroyTree(go);
				Transform p = go.m_Transform.m_Parent;
				if (p != null) p.m_Children.Remove(go.m_Transform);
				go.m_Transform.m_Parent = null;
				s_DontDestroy.Remove(go);
				return;
			}
			Component c = obj as Component;
			if (c is Transform) { Debug.LogError("Can't destroy Transform component of '" + c.name + "'."); return; }
			if (c != null && c.m_GameObject != null)
			{
				if (c.m_GameObject.activeInHierarchy) Deactivate(c, true);
				DestroyComponent(c);
				c.m_GameObject.m_Components.Remove(c);
				return;
			}
			obj.m_Destroyed = true;
		}
		static void Disable(GameObject go)
		{
			foreach (Component c in go.m_Components.ToArray()) Deactivate(c, true);
			foreach (Transform t in go.m_Transform.m_Children.ToArray()) if (t.m_GameObject.m_ActiveSelf) Disable(t.m_GameObject);
		}
		static void DestroyTree(GameObject go)
		{
			if (go.m_Destroyed) return;
			foreach (Transform t in go.m_Transform.m_Children.ToArray()) DestroyTree(t.m_GameObject);
			foreach (Component c in go.m_Components.ToArray()) DestroyComponent(c);
			go.m_Destroyed = true;
			if (go.m_OwnBlanks != null) foreach (GameObject b in go.m_OwnBlanks) if (!b.m_Destroyed) DestroyNow(b);
		}
		static void DestroyComponent(Component c)
		{
			if (c.m_Destroyed) return;
			MonoBehaviour mb = c as MonoBehaviour;
			if (mb != null)
			{
				StopCoroutines(mb, x => true);
				if (mb.m_Awoken) Call(mb, "OnDestroy");
			}
			c.m_Destroyed = true;
		}

		internal static void DontDestroyOnLoad(Object target)
		{
			GameObject go = target as GameObject ?? (target is Component ? ((Component)target).m_GameObject : null);
			if (go != null && !go.m_Destroyed) s_DontDestroy.Add(go.m_Transform.root.m_GameObject);
		}

		// ---- coroutines ----
		internal static Coroutine StartCoroutine(MonoBehaviour owner, string methodName, object value)
		{
			Msg m = Pick(Methods(owner.GetType(), methodName), value != null);
			if (m == null || !typeof(IEnumerator).IsAssignableFrom(m.m_Method.ReturnType))
			{
				Debug.LogError("Coroutine '" + methodName + "' couldn't be started!");
				return null;
			}
			IEnumerator e;
			try { e = (IEnumerator)m.m_Method.Invoke(owner, m.m_Param == null ? null : new object[] { value }); }
			catch (TargetInvocationException ex) { Debug.LogException(ex.InnerException ?? ex, owner); return null; }
			return StartCoroutine(owner, e, methodName);
		}

		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string name)
		{
			if (routine == null) { Debug.LogError("StartCoroutine: routine is null"); return null; }
			if (owner.m_Destroyed || !owner.m_GameObject.activeInHierarchy)
			{
				Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
				return null;
			}
			Coroutine c = new Coroutine { m_Owner = owner, m_Routine = routine, m_MethodName = name };
			if (owner.m_Coroutines == null) owner.m_Coroutines = new List<Coroutine>();
			owner.m_Coroutines.Add(c);
			s_Coroutines.Add(c);
			Step(c);
			return c;
		}

		static void Step(Coroutine c)
		{
			if (c.m_Done) return;
			object y;
			try
			{
				if (!c.m_Routine.MoveNext()) { Finish(c); return; }
				y = c.m_Routine.Current;
			}
			catch (Exception ex) { Debug.LogException(ex, c.m_Owner); Finish(c); return; }
			if (c.m_Done) return;
			c.m_Wait = y;
			c.m_Nested = null;
			c.m_Kind = Coroutine.Kind.Frame;
			c.m_WaitFrame = Time.frameCount;
			if (y is WaitForSeconds) { c.m_Kind = Coroutine.Kind.Seconds; c.m_WaitUntil = Time.time + ((WaitForSeconds)y).m_Seconds; }
			else if (y is WaitForEndOfFrame) c.m_Kind = Coroutine.Kind.EndOfFrame;
			else if (y is WaitForFixedUpdate) c.m_Kind = Coroutine.Kind.Fixed;
			else if (y is Coroutine || y is IEnumerator)
			{
				Coroutine child = y as Coroutine;
				if (child == null)
				{
					child = StartCoroutine(c.m_Owner, (IEnumerator)y, null);
					if (child == null) return;
					c.m_Nested = child;
				}
				c.m_Kind = Coroutine.Kind.Child;
				if (!child.m_Done) child.m_Waiters.Add(c);
			}
			else if (y is WWW || y is AsyncOperation) c.m_Kind = Coroutine.Kind.Poll;
		}

		static void Finish(Coroutine c)
		{
			c.m_Done = true;
			if (c.m_Owner.m_Coroutines != null) c.m_Owner.m_Coroutines.Remove(c);
			foreach (Coroutine w in c.m_Waiters.ToArray()) if (!w.m_Done && w.m_Kind == Coroutine.Kind.Child && (w.m_Wait == c || w.m_Nested == c)) Step(w);
			c.m_Waiters.Clear();
		}

		static bool Ready(Coroutine c)
		{
			switch (c.m_Kind)
			{
				case Coroutine.Kind.Frame: return Time.frameCount > c.m_WaitFrame;
				case Coroutine.Kind.Seconds: return Time.time >= c.m_WaitUntil;
				case Coroutine.Kind.Child: return c.m_Nested != null ? c.m_Nested.m_Done : ((Coroutine)c.m_Wait).m_Done;
				case Coroutine.Kind.Poll:
					return c.m_Wait is WWW ? ((WWW)c.m_Wait).isDone : ((AsyncOperation)c.m_Wait).isDone;
			}
			return false;
		}

		static void RunCoroutines(Coroutine.Kind? only)
		{
			foreach (Coroutine c in s_Coroutines.ToArray())
			{
				if (c.m_Done) continue;
				if (only != null ? c.m_Kind == only : c.m_Kind != Coroutine.Kind.EndOfFrame && c.m_Kind != Coroutine.Kind.Fixed && Ready(c)) Step(c);
			}
		}

		internal static void StopCoroutines(MonoBehaviour owner, Predicate<Coroutine> match)
		{
			if (owner.m_Coroutines == null) return;
			foreach (Coroutine c in owner.m_Coroutines.ToArray())
				if (match(c)) Stop(c);
		}
		static void Stop(Coroutine c)
		{
			if (c.m_Done) return;
			c.m_Done = true;
			c.m_Waiters.Clear();
			if (c.m_Owner.m_Coroutines != null) c.m_Owner.m_Coroutines.Remove(c);
			if (c.m_Nested != null) Stop(c.m_Nested);
		}

		// ---- Invoke ----
		class InvokeEntry { public MonoBehaviour m_Owner; public string m_Name; public float m_Time, m_Repeat; public bool m_Cancelled; }

		internal static void AddInvoke(MonoBehaviour owner, string name, float time, float repeat)
		{
			if (owner.m_Destroyed) return;
			s_Invokes.Add(new InvokeEntry { m_Owner = owner, m_Name = name, m_Time = Time.time + time, m_Repeat = repeat });
		}
		internal static void CancelInvoke(MonoBehaviour owner, string name)
		{
			foreach (InvokeEntry e in s_Invokes) if (e.m_Owner == (object)owner && (name == null || e.m_Name == name)) e.m_Cancelled = true;
		}
		internal static bool IsInvoking(MonoBehaviour owner, string name)
		{
			foreach (InvokeEntry e in s_Invokes) if (!e.m_Cancelled && e.m_Owner == (object)owner && (name == null || e.m_Name == name)) return true;
			return false;
		}
		static void RunInvokes()
		{
			foreach (InvokeEntry e in s_Invokes.ToArray())
			{
				if (e.m_Cancelled || e.m_Time > Time.time) continue;
				if (e.m_Owner.m_Destroyed) { e.m_Cancelled = true; continue; }
				if (e.m_Repeat > 0f) e.m_Time += e.m_Repeat; else e.m_Cancelled = true;
				if (!Call(e.m_Owner, e.m_Name)) Debug.LogError("Trying to Invoke method: " + e.m_Owner.GetType().Name + "." + e.m_Name + " couldn't be called.");
			}
			s_Invokes.RemoveAll(e => e.m_Cancelled);
		}

		// ---- frames ----
		static void Pass(string message, Func<MonoBehaviour, bool> when)
		{
			foreach (MonoBehaviour mb in s_Behaviours.ToArray())
				if (!mb.m_Destroyed && mb.m_Enabled && mb.m_Awoken && mb.m_GameObject.activeInHierarchy && when(mb)) Call(mb, message);
		}
		static void StartPass()
		{
			foreach (MonoBehaviour mb in s_Behaviours.ToArray())
				if (!mb.m_Started && !mb.m_Destroyed && mb.m_Enabled && mb.m_Awoken && mb.m_GameObject.activeInHierarchy) { mb.m_Started = true; Call(mb, "Start"); }
		}

		internal static void RunFrame()
		{
			InFrame = true;
			try
			{
				ProcessDestroys();
				Time.BeginFrame(EngineHost.FrameDeltaTime);
				StartPass();
				while (Time.NextFixedStep())
				{
					Pass("FixedUpdate", mb => mb.m_Started);
					RunCoroutines(Coroutine.Kind.Fixed);
				}
				Time.EndFixed();
				Pass("Update", mb => mb.m_Started);
				RunCoroutines(null);
				RunInvokes();
				Pass("LateUpdate", mb => mb.m_Started);
				RunCoroutines(Coroutine.Kind.EndOfFrame);
				ProcessDestroys();
			}
			finally { InFrame = false; }
			Scenes.RunPendingLoad();
			Compact();
		}

		static void Compact()
		{
			Objects.RemoveAll(g => g.m_Destroyed);
			s_Behaviours.RemoveAll(b => b.m_Destroyed);
			s_Coroutines.RemoveAll(c => c.m_Done);
		}

		internal static void Broadcast(string message, object arg)
		{
			foreach (MonoBehaviour mb in s_Behaviours.ToArray())
				if (!mb.m_Destroyed && mb.m_GameObject.activeInHierarchy) Call(mb, message, arg, arg != null);
		}

		internal static void DestroyAll(Predicate<GameObject> which)
		{
			foreach (GameObject go in Objects.ToArray())
				if (!go.m_Destroyed && go.m_Transform.m_Parent == null && which(go)) DestroyNow(go);
		}

		internal static void Reset()
		{
			DestroyAll(g => true);
			Objects.Clear(); s_Behaviours.Clear(); s_Coroutines.Clear(); s_Invokes.Clear(); s_Destroys.Clear(); s_DontDestroy.Clear();
		}

		// ---- serialized fields (Instantiate copies them, scene loading fills placeholders) ----
		internal static FieldInfo[] SerializedFields(Type t)
		{
			FieldInfo[] r;
			if (s_Fields.TryGetValue(t, out r)) return r;
			List<FieldInfo> l = new List<FieldInfo>();
			bool engine = t.Assembly == typeof(Object).Assembly;
			for (Type b = t; b != null && b != typeof(MonoBehaviour) && b != typeof(Behaviour) && b != typeof(Component) && b != typeof(Object) && b != typeof(object); b = b.BaseType)
				foreach (FieldInfo f in b.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if (engine ? !typeof(Delegate).IsAssignableFrom(f.FieldType) : !f.IsInitOnly && !f.IsNotSerialized && (f.IsPublic || f.IsDefined(typeof(SerializeField), false)) && IsSerializable(f.FieldType))
						l.Add(f);
			return s_Fields[t] = l.ToArray();
		}
		static bool IsSerializable(Type t)
		{
			if (t.IsArray) return t.GetArrayRank() == 1 && IsSerializable(t.GetElementType());
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return IsSerializable(t.GetGenericArguments()[0]);
			if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t)) return true;
			if (t.IsGenericType || t.IsInterface || t.IsAbstract || typeof(Delegate).IsAssignableFrom(t)) return false;
			return t.Assembly == typeof(Object).Assembly ? t.IsValueType || t == typeof(AnimationCurve) : t.IsSerializable && !t.IsArray;
		}

		internal static object CloneValue(object v, Dictionary<Object, Object> map, int depth)
		{
			if (v == null || v is string || v.GetType().IsPrimitive || v.GetType().IsEnum) return v;
			Object o = v as Object;
			if (o != null) { Object m; return map.TryGetValue(o, out m) ? m : o; }
			Array a = v as Array;
			if (a != null)
			{
				Array r = Array.CreateInstance(a.GetType().GetElementType(), a.Length);
				for (int i = 0; i < a.Length; i++) r.SetValue(CloneValue(a.GetValue(i), map, depth), i);
				return r;
			}
			Type t = v.GetType();
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
			{
				IList r = (IList)Activator.CreateInstance(t);
				foreach (object x in (IList)v) r.Add(CloneValue(x, map, depth));
				return r;
			}
			if (t.IsValueType || depth > 7 || t.Assembly == typeof(Object).Assembly || !t.IsSerializable) return v;
			object n = NewInstance(t);
			CopyFields(v, n, SerializedFields(t), map, depth + 1);
			return n;
		}
		internal static object NewInstance(Type t)
		{
			object n = FormatterServices.GetUninitializedObject(t);
			ConstructorInfo ci = t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null);
			if (ci != null) ci.Invoke(n, null);
			return n;
		}
		static void CopyFields(object from, object to, FieldInfo[] fields, Dictionary<Object, Object> map, int depth)
		{
			foreach (FieldInfo f in fields) f.SetValue(to, CloneValue(f.GetValue(from), map, depth));
		}

		// ---- Instantiate ----
		internal static Object Instantiate(Object original, Transform parent, bool setPose, Vector3 pos, Quaternion rot, bool worldSpace)
		{
			if ((object)original == null) throw new ArgumentException("The Object you want to instantiate is null.");
			GameObject srcGo = original as GameObject ?? (original is Component ? ((Component)original).m_GameObject : null);
			if (srcGo == null)
			{
				Object copy = original.CloneShallow();
				copy.m_Name = original.m_Name + "(Clone)";
				return copy;
			}
			Dictionary<Object, Object> map = new Dictionary<Object, Object>();
			List<GameObject> made = new List<GameObject>(), srcs = new List<GameObject>();
			GameObject root = CloneTree(srcGo, map, made, srcs);
			root.m_Name = srcGo.m_Name + "(Clone)";
			int tree = made.Count;
			// The blank objects that the copied scripts refer to are the prefab's own parts: each copy gets its own, gone with it.
			for (int k = 0; k < srcs.Count; k++)
				foreach (GameObject b in Scenes.OwnBlanks(srcs[k]))
					if (!map.ContainsKey(b))
					{
						GameObject own = CloneTree(b, map, made, srcs);
						Link(own.m_Transform, b.m_Transform.m_Parent);
						(root.m_OwnBlanks = root.m_OwnBlanks ?? new List<GameObject>()).Add(own);
					}
			// A blank object that is instantiated is a prefab: its copies are what the scene shows, it is no shown object itself.
			if (Scenes.IsBlankPrefab(srcGo)) { root.m_ActiveSelf = true; srcGo.SetActive(false); }
			for (int k = 0; k < made.Count; k++)
			{
				GameObject g = made[k], from = srcs[k];
				for (int i = 0; i < g.m_Components.Count; i++)
				{
					Component src = from.m_Components[i], dst = g.m_Components[i];
					if (src is Transform) continue;
					CopyFields(src, dst, SerializedFields(src.GetType()), map, 0);
					if (src is Behaviour) ((Behaviour)dst).m_Enabled = ((Behaviour)src).m_Enabled;
				}
			}
			Transform rt = root.m_Transform, st = srcGo.m_Transform;
			if (parent != null && !worldSpace && !setPose) { Link(rt, parent); }
			else
			{
				Vector3 p = setPose ? pos : st.position, s = st.lossyScale;
				Quaternion q = setPose ? rot : st.rotation;
				rt.localScale = s;
				if (parent != null) rt.SetParent(parent, true);
				rt.position = p;
				rt.rotation = q;
			}
			for (int k = 0; k < made.Count; k++)
				if ((k >= tree || root.activeInHierarchy) && made[k].activeInHierarchy) foreach (Component c in made[k].m_Components.ToArray()) Activate(c);
			return map[original];
		}
		static void Link(Transform child, Transform parent) { child.m_Parent = parent; parent.m_Children.Add(child); }
		static GameObject CloneTree(GameObject src, Dictionary<Object, Object> map, List<GameObject> made, List<GameObject> srcs)
		{
			GameObject g = new GameObject(src.m_Name) { layer = src.layer, tag = src.tag };
			g.m_ActiveSelf = src.m_ActiveSelf;
			g.m_Placeholder = src.m_Placeholder;
			map[src] = g;
			map[src.m_Transform] = g.m_Transform;
			made.Add(g);
			srcs.Add(src);
			g.m_Transform.localPosition = src.m_Transform.localPosition;
			g.m_Transform.localRotation = src.m_Transform.localRotation;
			g.m_Transform.localScale = src.m_Transform.localScale;
			foreach (Component c in src.m_Components)
			{
				if (c is Transform) continue;
				GameObject prev = s_Constructing;
				s_Constructing = g;
				Component d;
				try { d = (Component)Activator.CreateInstance(c.GetType(), true); }
				finally { s_Constructing = prev; }
				d.m_GameObject = g;
				g.m_Components.Add(d);
				if (d is MonoBehaviour) s_Behaviours.Add((MonoBehaviour)d);
				map[c] = d;
			}
			foreach (Transform t in src.m_Transform.m_Children) Link(CloneTree(t.m_GameObject, map, made, srcs).m_Transform, g.m_Transform);
			return g;
		}
	}
}
