// The start: does the engine's part and no more. It registers the scene table, points the game
// server and push settings at this machine, loads scene 0 and runs frames at a steady rate.
// Each line on standard input is done between frames:
//   Type.Method [args]   calls that method, public or not, on the newest shown object of that type (a click);
//                        Type#N.Method on the N-th shown one in the order they were made (a row of a list);
//                        Type.field.Method a click on the button that field of the shown object holds
//   type Type.field text typed text in that UIInput field of the object
//   drag [TARGET] X1 Y1 X2 Y2 [SECONDS], pinch D1 D2 [SECONDS]   one finger (started on a shown object: Type, Type#N or a tag), two fingers
//   tap TARGET           the mouse goes down and up on a shown object (Type, Type#N or a tag): rays from there hit it
//   key KEYCODE          presses a key in the next frame (Escape: the back key)
//   wait SECONDS         runs frames
//   print Type.member[.member]   prints a value
//   hit Type [TAG]       the host's collision of a shot (tag Bullet, or PowerShot ...) with the scene's object of that type
//   meet Type            the player's ship meets the scene's object of that type
//   quit                 ends
// Start settings: env UNITY_SYSTEM_LANGUAGE, UNITY_INTERNET_REACHABILITY (read before scene 0 loads).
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
		string language = Environment.GetEnvironmentVariable("UNITY_SYSTEM_LANGUAGE"), reach = Environment.GetEnvironmentVariable("UNITY_INTERNET_REACHABILITY");
		if (!string.IsNullOrEmpty(language)) EngineHost.SystemLanguage = (SystemLanguage)Enum.Parse(typeof(SystemLanguage), language);
		if (!string.IsNullOrEmpty(reach)) EngineHost.InternetReachability = (NetworkReachability)Enum.Parse(typeof(NetworkReachability), reach);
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
				case "hit": Hit(words[1], words.Length > 2 ? words[2] : "Bullet"); return true;
				case "meet": Meet(words[1]); return true;
				case "key": Input.PressKey((KeyCode)Enum.Parse(typeof(KeyCode), words[1])); EngineHost.RunFrames(2); return true;
				case "type": TypeText(words[1], line.Substring(line.IndexOf(words[1]) + words[1].Length).Trim()); return true;
				case "drag":
					int at = char.IsLetter(words[1][0]) ? 2 : 1;
					Drag(at == 2 ? Target(words[1]) : null, Floats(words, at, 4), words.Length > at + 4 ? float.Parse(words[at + 4]) : 0.5f);
					return true;
				case "tap": Tap(Target(words[1])); return true;
				case "pinch": Pinch(Floats(words, 1, 2), words.Length > 3 ? float.Parse(words[3]) : 0.5f); return true;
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

	// A click on a button wired to Type.Method: the method, public or not (as NGUI's SendMessage reaches it),
	// runs on the shown object of that type.
	public static void Call(string target, string[] args)
	{
		int dot = target.LastIndexOf('.');
		int n;
		string name = target.Substring(dot + 1);
		if (target.IndexOf('.') < dot)	// Type.field.Method: a click on the button that a field of the shown object holds
		{
			object held = Evaluate(target.Substring(0, dot));
			GameObject button = held as GameObject ?? ((Component)held).gameObject;
			if (!Disabled(button, target)) button.SendMessage(name);
			return;
		}
		Type type = FindType(TypeName(target.Substring(0, dot), out n));
		MethodInfo method = null;
		for (Type t = type; t != null && method == null; t = t.BaseType)
			method = t.GetMethods(BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Static | BindingFlags.DeclaredOnly)
				.FirstOrDefault(m => m.Name == name && m.GetParameters().Length == args.Length);
		if (method == null) throw new ArgumentException("no " + name + " with " + args.Length + " arguments on " + type.Name);
		object obj = method.IsStatic ? null : Shown(type, n);
		if (obj is Component && Disabled(((Component)obj).gameObject, target)) return;
		ParameterInfo[] ps = method.GetParameters();
		object[] values = new object[args.Length];
		for (int i = 0; i < args.Length; i++) values[i] = Value(args[i], ps[i].ParameterType);
		object result = method.Invoke(obj, values);
		if (result is IEnumerator && obj is MonoBehaviour) ((MonoBehaviour)obj).StartCoroutine((IEnumerator)result);
	}

	// NGUI sends no click to an object whose button is disabled.
	static bool Disabled(GameObject button, string target)
	{
		if (!button.GetComponents<UIButton>().Any(b => !b.isEnabled)) return false;
		Console.WriteLine(target + ": the button is disabled");
		return true;
	}

	// "Type#N": the N-th shown object of the type; plain "Type": the newest (N = 0).
	static string TypeName(string name, out int n)
	{
		int hash = name.IndexOf('#');
		n = hash < 0 ? 0 : int.Parse(name.Substring(hash + 1));
		return hash < 0 ? name : name.Substring(0, hash);
	}

	// The shown objects of a type are its active ones, in the order they were made: the newest is the popup on top.
	// Blank objects (unset references the scene doesn't hold) count only where nothing else is shown.
	static UnityEngine.Object Shown(Type type, int n)
	{
		UnityEngine.Object[] shown = UnityEngine.Object.FindObjectsOfType(type);
		if (shown.Any(o => !EngineHost.IsBlank(o))) shown = shown.Where(o => !EngineHost.IsBlank(o)).ToArray();
		if (shown.Length == 0 || n > shown.Length) throw new ArgumentException("no " + type.Name + (n > 0 ? "#" + n : "") + " in the scene");
		return shown[n == 0 ? shown.Length - 1 : n - 1];
	}

	// A typed argument as the value its parameter takes; an object parameter takes SendMessage's bool, number or string.
	static object Value(string arg, Type type)
	{
		if (arg == "null") return null;
		if (type.IsEnum) return Enum.Parse(type, arg);
		if (type == typeof(object))
		{
			bool b; int i; float f;
			if (bool.TryParse(arg, out b)) return b;
			if (int.TryParse(arg, out i)) return i;
			if (float.TryParse(arg, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out f)) return f;
			return arg;
		}
		return Convert.ChangeType(arg, type, System.Globalization.CultureInfo.InvariantCulture);
	}

	// Typed text: "Type.field text" sets the value of that UIInput field of the shown object.
	static void TypeText(string target, string text)
	{
		int dot = target.LastIndexOf('.');
		int n;
		Type type = FindType(TypeName(target.Substring(0, dot), out n));
		FieldInfo field = null;
		for (Type t = type; t != null && field == null; t = t.BaseType)
			field = t.GetField(target.Substring(dot + 1), BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly);
		if (field == null) throw new ArgumentException("no field " + target);
		((UIInput)field.GetValue(Shown(type, n))).value = text;
	}

	static float[] Floats(string[] words, int first, int count)
	{
		return words.Skip(first).Take(count).Select(w => float.Parse(w, System.Globalization.CultureInfo.InvariantCulture)).ToArray();
	}

	// A shown object of the type (Type#N the N-th), or the newest shown object with that tag.
	static GameObject Target(string name)
	{
		int n;
		string type = TypeName(name, out n);
		GameObject tagged = n == 0 ? GameObject.FindGameObjectsWithTag(type).LastOrDefault() : null;
		if (tagged != null) return tagged;
		UnityEngine.Object o = Shown(FindType(type), n);
		return o as GameObject ?? ((Component)o).gameObject;
	}

	// One finger from (x1, y1) to (x2, y2) over the given seconds: began, moved each frame, ended. Started on an object,
	// NGUI reports that object as hit and sends it OnPress, OnDrag at each move and OnPress(false) at the end.
	static void Drag(GameObject on, float[] p, float seconds)
	{
		Vector2 from = new Vector2(p[0], p[1]), to = new Vector2(p[2], p[3]);
		if (on != null) UICamera.lastHit = new RaycastHit { collider = ColliderOf(on), point = on.transform.position };
		UICamera.currentTouch = new UICamera.MouseOrTouch();
		try
		{
			Touches(seconds, k => new[] { from + (to - from) * k }, t =>
			{
				UICamera.currentTouch.delta = t.deltaPosition;
				if (on == null) return;
				if (t.phase == TouchPhase.Began) on.SendMessage("OnPress", true, SendMessageOptions.DontRequireReceiver);
				else on.SendMessage("OnDrag", t.deltaPosition, SendMessageOptions.DontRequireReceiver);
				if (t.phase == TouchPhase.Ended) on.SendMessage("OnPress", false, SendMessageOptions.DontRequireReceiver);
			});
		}
		finally { UICamera.lastHit = default(RaycastHit); UICamera.currentTouch = null; }
	}

	// The object's collider, a box where it has none: what a touch, a ray or a meeting hits.
	static Collider ColliderOf(GameObject go) { return go.GetComponent<Collider>() ?? go.AddComponent<BoxCollider>(); }

	// A tap on an object: the mouse button goes down at its place for a frame and up in the next; rays hit its collider meanwhile.
	static void Tap(GameObject on)
	{
		Camera cam = Camera.main;
		Input.Tap(cam != null ? cam.WorldToScreenPoint(on.transform.position) : new Vector3(Screen.width / 2f, Screen.height / 2f, 0f));
		Physics.PointerHit = ColliderOf(on);
		try { EngineHost.RunFrames(2); }
		finally { Physics.PointerHit = null; }
	}

	// Two fingers around the screen's centre, their distance going from d1 to d2.
	static void Pinch(float[] d, float seconds)
	{
		Vector2 c = new Vector2(Screen.width / 2f, Screen.height / 2f);
		Touches(seconds, k => { float h = (d[0] + (d[1] - d[0]) * k) / 2f; return new[] { c - new Vector2(h, 0), c + new Vector2(h, 0) }; });
	}

	// The touches of the coming frames: each finger's position at k in [0, 1]; the first frame Began, the last Ended.
	static void Touches(float seconds, Func<float, Vector2[]> at, Action<Touch> first = null)
	{
		int frames = Math.Max(2, (int)(seconds / EngineHost.FrameDeltaTime));
		Vector2[] last = at(0);
		for (int f = 0; f <= frames; f++)
		{
			Vector2[] now = at((float)f / frames);
			Touch[] touches = new Touch[now.Length];
			for (int i = 0; i < now.Length; i++)
				touches[i] = new Touch { fingerId = i, position = now[i], deltaPosition = now[i] - last[i], deltaTime = EngineHost.FrameDeltaTime, tapCount = 1,
					phase = f == 0 ? TouchPhase.Began : f == frames ? TouchPhase.Ended : TouchPhase.Moved };
			Input.SetTouches(touches);
			if (first != null) first(touches[0]);
			EngineHost.RunFrame();
			last = now;
		}
		Input.SetTouches();
	}

	// The host's collision of a shot with the scene's shown object of that type: an enemy's shot where
	// that is the player's ship, else the player's; the shot's tag tells its kind (Bullet, or the laser's PowerShot, ...).
	public static void Hit(string name, string tag = "Bullet")
	{
		int n;
		Component target = (Component)Shown(FindType(TypeName(name, out n)), n);
		GameObject shot = new GameObject("Shot");
		shot.tag = tag;
		BaseBullet bullet = shot.AddComponent<BaseBullet>();
		bullet.m_dwPower = 1f;
		bullet.isEnemy = target.tag == "Player";
		bullet.m_eType = bullet.isEnemy ? eBulletType.Tan : eBulletType.Character;
		target.SendMessage("OnCollisionEnter", new Collision(target.GetComponent<Collider>(), shot.AddComponent<BoxCollider>()), SendMessageOptions.DontRequireReceiver);
	}

	// The player's ship (the newest shown object tagged Player) meets the scene's shown object of that type:
	// each side gets OnTriggerEnter and OnCollisionEnter with the other's collider.
	public static void Meet(string name)
	{
		int n;
		Component target = (Component)Shown(FindType(TypeName(name, out n)), n);
		GameObject ship = GameObject.FindGameObjectsWithTag("Player").LastOrDefault(g => g.activeInHierarchy);
		if (ship == null) throw new ArgumentException("no ship (tag Player) in the scene");
		Collider a = ColliderOf(ship), b = ColliderOf(target.gameObject);
		target.SendMessage("OnTriggerEnter", a, SendMessageOptions.DontRequireReceiver);
		target.SendMessage("OnCollisionEnter", new Collision(b, a), SendMessageOptions.DontRequireReceiver);
		ship.SendMessage("OnTriggerEnter", b, SendMessageOptions.DontRequireReceiver);
		ship.SendMessage("OnCollisionEnter", new Collision(a, b), SendMessageOptions.DontRequireReceiver);
	}

	public static object Evaluate(string path)
	{
		string[] parts = path.Split('.');
		int n;
		Type type = FindType(TypeName(parts[0], out n));
		object value = null;
		int i = 1;
		MemberInfo first = type.GetMember(parts[1], BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Static).FirstOrDefault();
		if (first == null) value = Shown(type, n);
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
