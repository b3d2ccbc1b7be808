// Stand-in for the Unity engine: GameObject (components, active state, tags, find, messages).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public sealed class GameObject : Object
	{
		internal readonly List<Component> m_Components = new List<Component>();
		internal Transform m_Transform;
		internal bool m_ActiveSelf = true;
		internal bool m_IsAsset;
		internal bool m_Placeholder;
		internal List<GameObject> m_OwnBlanks;	// a prefab copy's own copies of the prefab's blank parts
		string m_Tag = "Untagged";

		public GameObject() : this("New Game Object") { }
		public GameObject(string name) : this(name, false) { }
		public GameObject(string name, params Type[] components) : this(name, false) { foreach (Type t in components) AddComponent(t); }
		internal GameObject(string name, bool asset)
		{
			m_Name = name ?? "";
			m_IsAsset = asset;
			m_Transform = new Transform();
			m_Transform.m_GameObject = this;
			m_Components.Add(m_Transform);
			if (!asset) Engine.Register(this);
		}

		public Transform transform { get { return m_Transform; } }
		public GameObject gameObject { get { return this; } }
		public int layer { get; set; }
		public string tag { get { return m_Tag; } set { m_Tag = string.IsNullOrEmpty(value) ? "Untagged" : value; } }
		public bool activeSelf { get { return m_ActiveSelf; } }
		public bool activeInHierarchy { get { return m_ActiveSelf && !m_IsAsset && !m_Destroyed && (m_Transform.m_Parent == null || m_Transform.m_Parent.m_GameObject.activeInHierarchy); } }
		public bool active { get { return activeInHierarchy; } set { SetActive(value); } }
		public Renderer renderer { get { return GetComponent<Renderer>(); } }
		public Rigidbody rigidbody { get { return GetComponent<Rigidbody>(); } }
		public Animation animation { get { return GetComponent<Animation>(); } }
		public ParticleEmitter particleEmitter { get { return GetComponent<ParticleEmitter>(); } }

		public void SetActive(bool value)
		{
			if (m_ActiveSelf == value) return;
			bool was = activeInHierarchy;
			m_ActiveSelf = value;
			if (was != activeInHierarchy) Engine.ActivationChanged(this, !was);
		}

		public Component AddComponent(Type componentType) { return Engine.AddComponent(this, componentType, true); }
		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

		public Component GetComponent(Type type) { return Own(type) ?? OnDemand(type); }
		internal Component Own(Type type)
		{
			foreach (Component c in m_Components) if (type.IsInstanceOfType(c)) return c;
			return null;
		}
		// A placeholder (scene content not written) answers for a concrete component type with a blank one added on demand.
		Component OnDemand(Type type)
		{
			return m_Placeholder && !m_Destroyed && typeof(Component).IsAssignableFrom(type) && !type.IsAbstract && !typeof(Transform).IsAssignableFrom(type) ? Scenes.AddOnDemand(this, type) : null;
		}
		public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }
		public Component[] GetComponents(Type type) { List<Component> l = new List<Component>(); Collect(type, l, false, true); return l.ToArray(); }
		public T[] GetComponents<T>() { return Cast<T>(GetComponents(typeof(T))); }

		public Component GetComponentInChildren(Type type) { return GetComponentInChildren(type, false); }
		public Component GetComponentInChildren(Type type, bool includeInactive)
		{
			if (!includeInactive && !activeInHierarchy) return null;
			return InChildren(type, includeInactive) ?? OnDemand(type);
		}
		Component InChildren(Type type, bool includeInactive)
		{
			if (!includeInactive && !activeInHierarchy) return null;
			Component c = Own(type);
			if (c != null) return c;
			foreach (Transform t in m_Transform.m_Children) if ((c = t.m_GameObject.InChildren(type, includeInactive)) != null) return c;
			return null;
		}
		public T GetComponentInChildren<T>() { return (T)(object)GetComponentInChildren(typeof(T), false); }
		public T GetComponentInChildren<T>(bool includeInactive) { return (T)(object)GetComponentInChildren(typeof(T), includeInactive); }
		public Component[] GetComponentsInChildren(Type type) { return GetComponentsInChildren(type, false); }
		public Component[] GetComponentsInChildren(Type type, bool includeInactive) { List<Component> l = new List<Component>(); Collect(type, l, true, includeInactive); return l.ToArray(); }
		public T[] GetComponentsInChildren<T>() { return Cast<T>(GetComponentsInChildren(typeof(T), false)); }
		public T[] GetComponentsInChildren<T>(bool includeInactive) { return Cast<T>(GetComponentsInChildren(typeof(T), includeInactive)); }

		public Component GetComponentInParent(Type type)
		{
			for (Transform t = m_Transform; t != null; t = t.m_Parent)
			{
				if (!t.m_GameObject.activeInHierarchy) continue;
				Component c = t.m_GameObject.Own(type);
				if (c != null) return c;
			}
			return null;
		}
		public T GetComponentInParent<T>() { return (T)(object)GetComponentInParent(typeof(T)); }

		void Collect(Type type, List<Component> l, bool children, bool includeInactive)
		{
			if (includeInactive || activeInHierarchy) foreach (Component c in m_Components) if (type.IsInstanceOfType(c)) l.Add(c);
			if (children) foreach (Transform t in m_Transform.m_Children) t.m_GameObject.Collect(type, l, true, includeInactive);
		}
		static T[] Cast<T>(Component[] a) { T[] r = new T[a.Length]; for (int i = 0; i < a.Length; i++) r[i] = (T)(object)a[i]; return r; }

		public void SendMessage(string methodName) { SendMessage(methodName, null, SendMessageOptions.RequireReceiver); }
		public void SendMessage(string methodName, object value) { SendMessage(methodName, value, SendMessageOptions.RequireReceiver); }
		public void SendMessage(string methodName, SendMessageOptions options) { SendMessage(methodName, null, options); }
		public void SendMessage(string methodName, object value, SendMessageOptions options)
		{
			if (!Engine.SendMessage(this, methodName, value) && options == SendMessageOptions.RequireReceiver) Debug.LogError("SendMessage " + methodName + " has no receiver!");
		}
		public void BroadcastMessage(string methodName) { BroadcastMessage(methodName, null, SendMessageOptions.RequireReceiver); }
		public void BroadcastMessage(string methodName, object parameter) { BroadcastMessage(methodName, parameter, SendMessageOptions.RequireReceiver); }
		public void BroadcastMessage(string methodName, SendMessageOptions options) { BroadcastMessage(methodName, null, options); }
		public void BroadcastMessage(string methodName, object parameter, SendMessageOptions options)
		{
			if (!Broadcast(methodName, parameter) && options == SendMessageOptions.RequireReceiver) Debug.LogError("BroadcastMessage " + methodName + " has no receiver!");
		}
		bool Broadcast(string methodName, object parameter)
		{
			bool any = Engine.SendMessage(this, methodName, parameter);
			foreach (Transform t in m_Transform.m_Children.ToArray()) any |= t.m_GameObject.Broadcast(methodName, parameter);
			return any;
		}

		public static GameObject Find(string name)
		{
			foreach (GameObject g in Engine.Objects)
				if (g.activeInHierarchy && (name.IndexOf('/') < 0 ? g.m_Name == name : g.m_Transform.MatchesPath(name))) return g;
			return null;
		}
		public static GameObject FindWithTag(string tag) { return FindGameObjectWithTag(tag); }
		public static GameObject FindGameObjectWithTag(string tag)
		{
			foreach (GameObject g in Engine.Objects) if (g.activeInHierarchy && g.m_Tag == tag) return g;
			return null;
		}
		public static GameObject[] FindGameObjectsWithTag(string tag)
		{
			List<GameObject> l = new List<GameObject>();
			foreach (GameObject g in Engine.Objects) if (g.activeInHierarchy && g.m_Tag == tag) l.Add(g);
			return l.ToArray();
		}
	}
}
