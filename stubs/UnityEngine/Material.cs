// Stand-in for the Unity engine: Material and Shader (properties are kept, nothing is drawn).
using System.Collections.Generic;

namespace UnityEngine
{
	public class Shader : Object
	{
		static readonly Dictionary<string, Shader> s_shaders = new Dictionary<string, Shader>();

		public static Shader Find(string name)
		{
			Shader s;
			// Every name gives a shader here, made on first request and shared afterwards, whereas
			// Unity returns null for a shader name it cannot find.
			if (!s_shaders.TryGetValue(name, out s)) s_shaders[name] = s = new Shader { name = name };
			return s;
		}
	}

	public class Material : Object
	{
		Dictionary<string, object> m_PropsField;
		Material m_PropsOwner;
		// A copy made by Instantiate gets its own properties on first use.
		Dictionary<string, object> m_Props
		{
			get
			{
				if ((object)m_PropsOwner != this) { m_PropsField = m_PropsField != null ? new Dictionary<string, object>(m_PropsField) : new Dictionary<string, object>(); m_PropsOwner = this; }
				return m_PropsField;
			}
		}

		Material() { }
		public Material(Shader shader) { this.shader = shader; name = shader != null ? shader.name : ""; }
		public Material(Material source)
		{
			shader = source.shader; renderQueue = source.renderQueue; name = source.name;
			foreach (KeyValuePair<string, object> p in source.m_Props) m_Props[p.Key] = p.Value;
		}

		public Shader shader { get; set; }
		public int renderQueue { get; set; } = 2000;
		public Color color { get { return GetColor("_Color"); } set { SetColor("_Color", value); } }
		public Texture mainTexture { get { return GetTexture("_MainTex"); } set { SetTexture("_MainTex", value); } }

		T Get<T>(string key, T def) { object v; return m_Props.TryGetValue(key, out v) && v is T ? (T)v : def; }
		public void SetColor(string name, Color c) { m_Props[name] = c; }
		public Color GetColor(string name) { return Get(name, Color.white); }
		public void SetTexture(string name, Texture t) { m_Props[name] = t; }
		public Texture GetTexture(string name) { return Get<Texture>(name, null); }
		public void SetFloat(string name, float f) { m_Props[name] = f; }
		public float GetFloat(string name) { return Get(name, 0f); }
	}
}
