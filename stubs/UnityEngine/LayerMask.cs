// Stand-in for the Unity engine: LayerMask (the project's layer names are learnt on first use: user layers 8-31).
using System.Collections.Generic;

namespace UnityEngine
{
	public struct LayerMask
	{
		static readonly List<string> s_names = new List<string> { "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI", "", "" };
		int m_Mask;

		public int value { get { return m_Mask; } set { m_Mask = value; } }
		public static implicit operator int(LayerMask m) { return m.m_Mask; }
		public static implicit operator LayerMask(int i) { LayerMask m; m.m_Mask = i; return m; }

		public static int NameToLayer(string name)
		{
			if (string.IsNullOrEmpty(name)) return -1;
			int i = s_names.IndexOf(name);
			if (i >= 0) return i;
			if (s_names.Count >= 32) return -1;
			s_names.Add(name);
			return s_names.Count - 1;
		}
	}
}
