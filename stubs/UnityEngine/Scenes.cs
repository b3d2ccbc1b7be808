// Stand-in for the Unity engine: the scene table, level loading and the placeholder rule for scene content
// (each unset reference its own blank object; a blank object that is instantiated is a prefab).
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Runtime.Serialization;

namespace UnityEngine
{
	internal static class Scenes
	{
		class Scene { public string m_Name; public int m_Index; public Type[] m_Roots; }

		static readonly List<Scene> s_Scenes = new List<Scene>();
		static Scene s_Pending;
		static readonly List<AsyncOperation> s_PendingOps = new List<AsyncOperation>();
		static Dictionary<Type, Object> s_Placeholders = new Dictionary<Type, Object>();
		static GameObject s_PlaceholderRoot, s_KeptRoot;
		static List<Component> s_SceneRoots = new List<Component>();
		static List<GameObject> s_ToAwake;
		static bool s_Loading;
		// How deep blank components are being made inside blank components: past MaxOwnDepth a field takes the scene's shared one (no endless chains).
		static int s_MakeDepth;
		const int MaxOwnDepth = 3;
		internal static int LoadedLevel;
		internal static string LoadedLevelName = "";

		internal static int LevelCount { get { int n = 0; foreach (Scene s in s_Scenes) n = Math.Max(n, s.m_Index + 1); return n; } }

		internal static void Register(string name, int index, Type[] roots)
		{
			s_Scenes.RemoveAll(s => s.m_Name == name || s.m_Index == index);
			s_Scenes.Add(new Scene { m_Name = name, m_Index = index, m_Roots = roots ?? Type.EmptyTypes });
		}

		internal static AsyncOperation Request(string name, int index)
		{
			Scene scene = s_Scenes.Find(s => name != null ? s.m_Name == name : s.m_Index == index);
			if (scene == null)
			{
				Debug.LogError("Level '" + (name ?? index.ToString()) + "' couldn't be loaded because it has not been added to the build settings.");
				return null;
			}
			AsyncOperation op = new AsyncOperation();
			if (Engine.InFrame || s_Loading)
			{
				s_Pending = scene;
				s_PendingOps.Add(op);
			}
			else
			{
				Load(scene);
				op.isDone = true;
				RunPendingLoad();
			}
			return op;
		}

		internal static void RunPendingLoad()
		{
			Scene scene = s_Pending;
			if (scene == null) return;
			s_Pending = null;
			AsyncOperation[] ops = s_PendingOps.ToArray();
			s_PendingOps.Clear();
			Load(scene);
			foreach (AsyncOperation op in ops) op.isDone = true;
		}

		static void Load(Scene scene)
		{
			KeepReferencedPlaceholders();
			Engine.DestroyAll(g => !Engine.IsDontDestroy(g));
			LoadedLevel = scene.m_Index;
			LoadedLevelName = scene.m_Name;
			s_Placeholders = new Dictionary<Type, Object>();
			s_PlaceholderRoot = null;
			s_SceneRoots = new List<Component>();
			s_ToAwake = new List<GameObject>();
			foreach (Type t in scene.m_Roots)
			{
				GameObject go = new GameObject(t.Name);
				Component c = Engine.AddComponent(go, t, false);
				if (c != null) s_SceneRoots.Add(c);
				s_ToAwake.Add(go);
			}
			// The inspector data once every root exists, so that the objects it makes refer to the roots.
			foreach (Component c in s_SceneRoots) ApplyData(c);
			foreach (Component c in s_SceneRoots) Fill(c, 0);
			if (EngineHost.SceneBuilt != null) EngineHost.SceneBuilt(scene.m_Name);
			List<GameObject> toAwake = s_ToAwake;
			s_ToAwake = null;
			s_Loading = true;
			try { foreach (GameObject go in toAwake) foreach (Component c in go.m_Components.ToArray()) Engine.Activate(c); }
			finally { s_Loading = false; }
			Engine.Broadcast("OnLevelWasLoaded", scene.m_Index);	// after the scene's Awake and OnEnable, before its Start
		}

		// Null serialized fields get blank content: strings "", empty arrays and lists, a GameObject or component of its own per field (the scene's root script for its type), the scene's shared placeholder for other engine objects (assets).
		static void Fill(object target, int depth)
		{
			if (target.GetType().Assembly == typeof(Object).Assembly) return;
			foreach (FieldInfo f in Engine.SerializedFields(target.GetType()))
			{
				Type ft = f.FieldType;
				object v = f.GetValue(target);
				bool nested = ft.IsClass && ft != typeof(string) && !ft.IsArray && !ft.IsGenericType && !typeof(Object).IsAssignableFrom(ft);
				if (v != null)
				{
					if (nested && depth < 7) Fill(v, depth + 1);
					else if (v is IList && depth < 7) foreach (object e in (IList)v) if (e != null && !(e is string) && e.GetType().IsClass && !(e is Object)) Fill(e, depth + 1);
					continue;
				}
				if (ft == typeof(string)) v = "";
				else if (ft.IsArray) v = Array.CreateInstance(ft.GetElementType(), 0);
				else if (ft.IsGenericType) v = Activator.CreateInstance(ft);
				else if (typeof(Object).IsAssignableFrom(ft)) v = ft == typeof(GameObject) ? Make(ft, false) : Placeholder(ft);
				else if (nested && depth < 7) { v = Engine.NewInstance(ft); Fill(v, depth + 1); }
				if (v != null) f.SetValue(target, v);
			}
		}

		// The inspector data of a script type, "<TypeName>.json": for the scene's roots and for the blank copies of its prefabs.
		static void ApplyData(Component c)
		{
			string data = EngineHost.SceneDataPath == null ? null : Path.Combine(EngineHost.SceneDataPath, c.GetType().Name + ".json");
			if (data != null && File.Exists(data))
				try { JsonUtility.FromJsonOverwrite(File.ReadAllText(data), c); }
				catch (Exception ex) { Debug.LogError(data + ": " + ex.Message); }
		}

		static Object Placeholder(Type t)
		{
			Object p;
			if (t.IsAbstract || t.ContainsGenericParameters || s_ToAwake == null) return null;
			bool script = typeof(Component).IsAssignableFrom(t) && t.Assembly != typeof(Object).Assembly;
			if (script) foreach (Component c in s_SceneRoots) if (t.IsInstanceOfType(c)) return c;
			if (s_Placeholders.TryGetValue(t, out p) && (!typeof(Component).IsAssignableFrom(t) || s_MakeDepth >= MaxOwnDepth)) return p;
			if (script)
				foreach (GameObject go in Engine.Objects)
					if (!go.m_Destroyed && go.m_Transform.m_Parent == null && Engine.IsDontDestroy(go) && go.Own(t) != null) return go.Own(t);
			// Another scene's root script is that scene's own object, not content of this one: it stays unset.
			if (script && s_Scenes.Exists(s => Array.IndexOf(s.m_Roots, t) >= 0)) return null;
			return Make(t, !typeof(Component).IsAssignableFrom(t) || s_MakeDepth >= MaxOwnDepth);
		}

		// A new blank placeholder of an engine object type (shared: the scene's one for that type); only while a scene is built.
		internal static Object Make(Type t, bool shared)
		{
			Object p;
			if (t.IsAbstract || t.ContainsGenericParameters || s_ToAwake == null) return null;
			if (t == typeof(GameObject) || typeof(Component).IsAssignableFrom(t))
			{
				if (s_PlaceholderRoot == null || s_PlaceholderRoot.m_Destroyed) s_PlaceholderRoot = new GameObject("placeholders:" + LoadedLevelName);
				GameObject go = new GameObject("placeholder:" + t.Name) { m_Placeholder = true };
				go.m_Transform.m_Parent = s_PlaceholderRoot.m_Transform;
				s_PlaceholderRoot.m_Transform.m_Children.Add(go.m_Transform);
				s_ToAwake.Add(go);
				if (t == typeof(GameObject)) p = go;
				else if (t == typeof(Transform)) p = go.m_Transform;
				else if (typeof(Transform).IsAssignableFrom(t)) p = null;
				else
				{
					Component c = Engine.AddComponent(go, t, false);
					if (shared) s_Placeholders[t] = c;
					s_MakeDepth++;
					try { if (c != null) { ApplyData(c); Fill(c, 0); } }
					finally { s_MakeDepth--; }
					return c;
				}
			}
			else
			{
				try { p = (Object)Activator.CreateInstance(t, true); }
				catch (Exception) { p = (Object)FormatterServices.GetUninitializedObject(t); }
				p.m_Name = "placeholder:" + t.Name;
			}
			if (shared) s_Placeholders[t] = p;
			return p;
		}

		// Adds a blank component to a placeholder GameObject: its null fields filled, then awoken (with the placeholders it made).
		internal static Component AddOnDemand(GameObject go, Type t)
		{
			List<GameObject> outer = s_ToAwake;
			if (outer == null) s_ToAwake = new List<GameObject>();
			s_MakeDepth++;	// what its waking asks for on demand counts as made inside it
			try
			{
				Component c = Engine.AddComponent(go, t, false);
				if (c != null) { ApplyData(c); Fill(c, 0); }
				if (outer != null) return c;
				List<GameObject> made = s_ToAwake;
				s_ToAwake = null;
				if (c != null) Engine.Activate(c);
				foreach (GameObject g in made) foreach (Component x in g.m_Components.ToArray()) Engine.Activate(x);
				return c;
			}
			finally { s_MakeDepth--; }
		}

		// A blank object of the scene (or kept with a DontDestroyOnLoad object) stands for a prefab once it is instantiated.
		internal static bool IsBlankPrefab(GameObject go)
		{
			Transform p = go.m_Placeholder ? go.m_Transform.m_Parent : null;
			return p != null && (p == (s_PlaceholderRoot != null ? s_PlaceholderRoot.m_Transform : null) || p == (s_KeptRoot != null ? s_KeptRoot.m_Transform : null));
		}

		// The blank objects (at the top of the placeholders, not the scene's shared ones) that an object's scripts refer to.
		internal static List<GameObject> OwnBlanks(GameObject go)
		{
			List<Object> refs = new List<Object>();
			foreach (Component c in go.m_Components) if (!(c is Transform)) References(c, refs, 0);
			List<GameObject> own = new List<GameObject>();
			foreach (Object o in refs)
			{
				GameObject b = o as GameObject ?? (o is Component ? ((Component)o).m_GameObject : null);
				if (b != null && !b.m_Destroyed && IsBlankPrefab(b) && !s_Placeholders.ContainsValue(o) && !own.Contains(b)) own.Add(b);
			}
			return own;
		}

		// Placeholders that objects kept by DontDestroyOnLoad refer to stay with them, as the children and assets of such an object would.
		static void KeepReferencedPlaceholders()
		{
			if (s_PlaceholderRoot == null || s_PlaceholderRoot.m_Destroyed) return;
			Queue<GameObject> queue = new Queue<GameObject>();
			foreach (GameObject go in Engine.Objects) if (!go.m_Destroyed && Engine.IsDontDestroy(go.m_Transform.root.m_GameObject)) queue.Enqueue(go);
			List<GameObject> keep = new List<GameObject>();
			while (queue.Count > 0)
			{
				GameObject go = queue.Dequeue();
				List<Object> refs = new List<Object>();
				foreach (Component c in go.m_Components) References(c, refs, 0);
				foreach (Object o in refs)
				{
					GameObject t = o as GameObject ?? (o is Component ? ((Component)o).m_GameObject : null);
					if (t != null && !t.m_Destroyed && t.m_Transform.m_Parent == s_PlaceholderRoot.m_Transform && !keep.Contains(t)) { keep.Add(t); queue.Enqueue(t); }
				}
			}
			if (keep.Count == 0) return;
			if (s_KeptRoot == null || s_KeptRoot.m_Destroyed) { s_KeptRoot = new GameObject("placeholders:kept"); Engine.DontDestroyOnLoad(s_KeptRoot); }
			foreach (GameObject go in keep)
			{
				s_PlaceholderRoot.m_Transform.m_Children.Remove(go.m_Transform);
				go.m_Transform.m_Parent = s_KeptRoot.m_Transform;
				s_KeptRoot.m_Transform.m_Children.Add(go.m_Transform);
			}
		}

		// The engine objects a script's serialized fields refer to, also inside its serialized classes and lists.
		static void References(object target, List<Object> refs, int depth)
		{
			foreach (FieldInfo f in Engine.SerializedFields(target.GetType()))
			{
				object v = f.GetValue(target);
				foreach (object o in v is IList ? (IEnumerable)v : new object[] { v })
				{
					if (o is Object) refs.Add((Object)o);
					else if (o != null && depth < 7 && !(o is string) && o.GetType().IsClass) References(o, refs, depth + 1);
				}
			}
		}

		internal static void Reset()
		{
			s_Scenes.Clear();
			s_Pending = null;
			s_PendingOps.Clear();
			s_Placeholders = new Dictionary<Type, Object>();
			s_PlaceholderRoot = s_KeptRoot = null;
			s_SceneRoots = new List<Component>();
			s_MakeDepth = 0;
			LoadedLevel = 0;
			LoadedLevelName = "";
		}
	}
}
