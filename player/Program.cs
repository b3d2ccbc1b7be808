// The start: does the engine's part and no more. It registers the scene table, points the game
// server and push settings at this machine, loads scene 0 and runs frames at a steady rate.
// Each line on standard input is done between frames:
//   Type.Method [args]   calls that public method on the loaded scene's object of that type (a click)
//   wait SECONDS         runs frames
//   print Type.member[.member]   prints a value
//   hit Type             the host's collision of a shot with the scene's object of that type
//   quit                 ends
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Linq;
using System.Reflection;
using System.Threading;
using UnityEngine;

public static class Program
{
	public static int Main(string[] args)
	{
		int port = 9100;
		string env = Environment.GetEnvironmentVariable("GAME_SERVER_PORT");
		if (args.Length > 0) port = int.Parse(args[0]);
		else if (!string.IsNullOrEmpty(env)) port = int.Parse(env);
		SceneTable.Register();
		SceneTable.PointAtThisMachine(port);
		Application.LoadLevel(0);

		var lines = new BlockingCollection<string>();
		new Thread(() => { string l; while ((l = Console.ReadLine()) != null) lines.Add(l); lines.CompleteAdding(); }) { IsBackground = true }.Start();
		while (!EngineHost.QuitRequested)
		{
			EngineHost.RunFrame();
			string line;
			while (lines.TryTake(out line))
			{
				if (!Command(line.Trim())) return 0;
			}
			if (lines.IsCompleted) return 0;
		}
		return 0;
	}

	// Does one input line; false ends the program.
	public static bool Command(string line)
	{
		if (line.Length == 0 || line.StartsWith("#")) return true;
		string[] words = line.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
		try
		{
			switch (words[0])
			{
				case "quit": return false;
				case "wait": EngineHost.RunSeconds(float.Parse(words[1])); return true;
				case "print": Console.WriteLine(words[1] + " = " + Evaluate(words[1])); return true;
				case "hit": Hit(FindType(words[1])); return true;
				default: Call(words[0], words.Skip(1).ToArray()); return true;
			}
		}
		catch (Exception e)
		{
			Console.WriteLine("error: " + (e is TargetInvocationException ? e.InnerException : e).Message);
			return true;
		}
	}

	public static Type FindType(string name)
	{
		foreach (Assembly a in AppDomain.CurrentDomain.GetAssemblies())
		{
			Type t = a.GetType(name) ?? a.GetType("UnityEngine." + name);
			if (t != null) return t;
		}
		throw new ArgumentException("no type " + name);
	}

	// A click on a button wired to Type.Method: the method runs on the scene's object of that type.
	public static void Call(string target, string[] args)
	{
		int dot = target.LastIndexOf('.');
		Type type = FindType(target.Substring(0, dot));
		string name = target.Substring(dot + 1);
		MethodInfo method = type.GetMethods(BindingFlags.Public | BindingFlags.Instance | BindingFlags.Static)
			.First(m => m.Name == name && m.GetParameters().Length == args.Length);
		object obj = method.IsStatic ? null : UnityEngine.Object.FindObjectOfType(type);
		if (!method.IsStatic && obj == null) throw new ArgumentException("no " + type.Name + " in the scene");
		ParameterInfo[] ps = method.GetParameters();
		object[] values = new object[args.Length];
		for (int i = 0; i < args.Length; i++)
			values[i] = ps[i].ParameterType.IsEnum ? Enum.Parse(ps[i].ParameterType, args[i]) : Convert.ChangeType(args[i], ps[i].ParameterType);
		object result = method.Invoke(obj, values);
		if (result is IEnumerator && obj is MonoBehaviour) ((MonoBehaviour)obj).StartCoroutine((IEnumerator)result);
	}

	// The host's collision of a shot with the scene's first object of that type: an enemy's shot where
	// that is the player's ship, else the player's.
	public static void Hit(Type type)
	{
		Component target = (Component)UnityEngine.Object.FindObjectOfType(type);
		if (target == null) throw new ArgumentException("no " + type.Name + " in the scene");
		GameObject shot = new GameObject("Shot");
		shot.tag = "Bullet";
		BaseBullet bullet = shot.AddComponent<BaseBullet>();
		bullet.m_dwPower = 1f;
		bullet.isEnemy = target.tag == "Player";
		bullet.m_eType = bullet.isEnemy ? eBulletType.Tan : eBulletType.Character;
		target.SendMessage("OnCollisionEnter", new Collision(target.GetComponent<Collider>(), shot.AddComponent<BoxCollider>()), SendMessageOptions.DontRequireReceiver);
	}

	public static object Evaluate(string path)
	{
		string[] parts = path.Split('.');
		Type type = FindType(parts[0]);
		object value = null;
		int i = 1;
		MemberInfo first = type.GetMember(parts[1], BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Static).FirstOrDefault();
		if (first == null) value = UnityEngine.Object.FindObjectOfType(type);
		for (; i < parts.Length; i++)
		{
			BindingFlags flags = BindingFlags.Public | BindingFlags.NonPublic | (value == null ? BindingFlags.Static : BindingFlags.Instance);
			MemberInfo m = (value == null ? type : value.GetType()).GetMember(parts[i], flags | BindingFlags.FlattenHierarchy).First();
			value = m is FieldInfo ? ((FieldInfo)m).GetValue(value) : ((PropertyInfo)m).GetValue(value, null);
			if (value == null) return "null";
		}
		return value;
	}
}
