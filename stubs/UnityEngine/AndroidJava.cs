// Stand-in for the Unity engine: AndroidJavaObject/AndroidJavaClass (no Java VM: calls are logged with their arguments and return default values; object results are proxies so call chains go on).
namespace UnityEngine
{
	public delegate void AndroidJavaRunnable();

	public class AndroidJavaObject : System.IDisposable
	{
		readonly string m_Class;

		public AndroidJavaObject(string className, params object[] args) { m_Class = className; Debug.Log("[Java] new " + className); }
		AndroidJavaObject(string name, bool proxy) { m_Class = name; }

		static T Result<T>(string what, object[] args)
		{
			Debug.Log("[Java] " + what + (args.Length > 0 ? " " + string.Join(", ", args) : ""));
			if (typeof(T) == typeof(AndroidJavaObject)) return (T)(object)new AndroidJavaObject(what, true);
			if (typeof(T) == typeof(AndroidJavaClass)) return (T)(object)new AndroidJavaClass(what);
			return default(T);
		}
		static void Run(string method, object[] args)
		{
			// A runnable passed to runOnUiThread runs at once, on the calling thread, before the
			// call returns; on a device Unity hands it to the Android UI thread.
			if (method == "runOnUiThread") foreach (object a in args) if (a is AndroidJavaRunnable) ((AndroidJavaRunnable)a)();
		}

		public void Call(string methodName, params object[] args) { Debug.Log("[Java] " + m_Class + "." + methodName); Run(methodName, args); }
		public T Call<T>(string methodName, params object[] args) { return Result<T>(m_Class + "." + methodName, args); }
		public void CallStatic(string methodName, params object[] args) { Debug.Log("[Java] " + m_Class + "." + methodName); Run(methodName, args); }
		public T CallStatic<T>(string methodName, params object[] args) { return Result<T>(m_Class + "." + methodName, args); }
		public T Get<T>(string fieldName) { return Result<T>(m_Class + "." + fieldName, new object[0]); }
		public void Set<T>(string fieldName, T val) { Debug.Log("[Java] " + m_Class + "." + fieldName + " = " + val); }
		public T GetStatic<T>(string fieldName) { return Result<T>(m_Class + "." + fieldName, new object[0]); }
		public void SetStatic<T>(string fieldName, T val) { Debug.Log("[Java] " + m_Class + "." + fieldName + " = " + val); }
		public void Dispose() { }
	}

	public class AndroidJavaClass : AndroidJavaObject
	{
		public AndroidJavaClass(string className) : base(className) { }
	}
}
