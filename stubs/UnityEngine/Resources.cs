// Stand-in for the Unity engine: Resources (text assets from files under EngineHost.ResourcesPath; any other asset is a blank placeholder).
using System;
using System.IO;
using System.Runtime.Serialization;

namespace UnityEngine
{
	public static class Resources
	{
		public static Object Load(string path) { return Load(path, typeof(Object)); }
		public static T Load<T>(string path) where T : Object { return Load(path, typeof(T)) as T; }
		public static Object Load(string path, Type systemTypeInstance)
		{
			string name = path.Substring(path.LastIndexOf('/') + 1);
			if (systemTypeInstance == typeof(TextAsset))
			{
				if (EngineHost.ResourcesPath == null) return null;
				foreach (string ext in new[] { ".txt", ".bytes", ".json", ".csv", ".xml", "" })
				{
					string f = Path.Combine(EngineHost.ResourcesPath, path + ext);
					if (File.Exists(f)) return new TextAsset { name = name, bytes = File.ReadAllBytes(f) };
				}
				return null;
			}
			if (systemTypeInstance == typeof(Object) || systemTypeInstance == typeof(GameObject)) return new GameObject(name, true);
			// This stub returns null for component types, whereas Unity returns the component on a
			// prefab found at the path.
			if (systemTypeInstance.IsAbstract || typeof(Component).IsAssignableFrom(systemTypeInstance)) return null;
			Object o;
			try { o = (Object)Activator.CreateInstance(systemTypeInstance, true); }
			catch (Exception) { o = (Object)FormatterServices.GetUninitializedObject(systemTypeInstance); }
			o.m_Name = name;
			return o;
		}
		public static AsyncOperation UnloadUnusedAssets() { return new AsyncOperation { isDone = true }; }
		/// <summary>
		/// The body is empty, so nothing is freed.
		/// </summary>
		public static void UnloadAsset(Object assetToUnload) { }
	}
}
