// Replacement for iTween, written from its callers in src/: each tween is a component on its object that interpolates over frames (game time), sends "oncomplete"/"onupdate" by message, then removes itself.
using System;
using System.Collections;
using UnityEngine;

public class iTween : MonoBehaviour
{
	public enum EaseType { linear, easeInOutCubic, easeInBounce }
	public enum LoopType { none, loop }

	// The message sent on completion ("oncomplete"); a caller may repoint it while the tween runs.
	public string method;
	public bool isRunning;

	bool mPaused, mDone;
	string mType;
	Hashtable mArgs;
	float mTime = 1f, mDelay, mElapsed, mLast;
	EaseType mEase;
	LoopType mLoop;
	bool mLocal;
	Space mSpace = Space.Self;
	Vector3 mFrom, mTo;
	Vector3[] mPath;

	public static Hashtable Hash(params object[] args)
	{
		Hashtable h = new Hashtable(args.Length / 2);
		// An odd trailing key is dropped without notice; iTween's own Hash logs an error and
		// returns null when it gets an odd number of arguments.
		for (int i = 0; i + 1 < args.Length; i += 2) h[args[i]] = args[i + 1];
		return h;
	}

	public static void MoveTo(GameObject target, Hashtable args) { Launch(target, "MoveTo", args); }
	public static void MoveTo(GameObject target, Vector3 position, float time) { MoveTo(target, Hash("position", position, "time", time)); }
	public static void MoveBy(GameObject target, Hashtable args) { Launch(target, "MoveBy", args); }
	public static void ScaleTo(GameObject target, Hashtable args) { Launch(target, "ScaleTo", args); }
	public static void ScaleTo(GameObject target, Vector3 scale, float time) { ScaleTo(target, Hash("scale", scale, "time", time)); }
	public static void ScaleBy(GameObject target, Hashtable args) { Launch(target, "ScaleBy", args); }
	public static void RotateTo(GameObject target, Hashtable args) { Launch(target, "RotateTo", args); }
	public static void RotateTo(GameObject target, Vector3 rotation, float time) { RotateTo(target, Hash("rotation", rotation, "time", time)); }
	// Amounts are in whole turns.
	public static void RotateBy(GameObject target, Hashtable args) { Launch(target, "RotateBy", args); }
	public static void RotateBy(GameObject target, Vector3 amount, float time) { RotateBy(target, Hash("amount", amount, "time", time)); }
	public static void ValueTo(GameObject target, Hashtable args) { Launch(target, "ValueTo", args); }
	public static void ShakePosition(GameObject target, Hashtable args) { Launch(target, "ShakePosition", args); }
	public static void ShakePosition(GameObject target, Vector3 amount, float time) { ShakePosition(target, Hash("amount", amount, "time", time)); }

	// Called every frame: eases the world position toward a point, reaching it in about time seconds.
	public static void MoveUpdate(GameObject target, Vector3 position, float time)
	{
		if (target == null) return;
		// Each call moves a fixed fraction of the remaining distance; iTween's own MoveUpdate
		// damps each axis with Mathf.SmoothDamp.
		target.transform.position = Vector3.Lerp(target.transform.position, position, time > 0f ? Time.deltaTime / time : 1f);
	}

	public static void RotateUpdate(GameObject target, Vector3 rotation, float time)
	{
		if (target == null) return;
		Vector3 e = target.transform.eulerAngles;
		float t = time > 0f ? Time.deltaTime / time : 1f;
		target.transform.eulerAngles = new Vector3(Mathf.LerpAngle(e.x, rotation.x, t), Mathf.LerpAngle(e.y, rotation.y, t), Mathf.LerpAngle(e.z, rotation.z, t));
	}

	public static void Stop(GameObject target) { Stop(target, ""); }

	// Stops the tweens whose type starts with type ("MoveTo", "Scale"...), without their callbacks.
	public static void Stop(GameObject target, string type)
	{
		if (target == null) return;
		foreach (iTween t in target.GetComponents<iTween>())
			if (t.mType != null && t.mType.StartsWith(type, StringComparison.OrdinalIgnoreCase)) t.Kill();	// a blank one has no tween to stop
	}

	public static void Pause(GameObject target) { SetPaused(target, true); }
	public static void Resume(GameObject target) { SetPaused(target, false); }

	static void SetPaused(GameObject target, bool paused)
	{
		if (target != null) foreach (iTween t in target.GetComponents<iTween>()) t.mPaused = paused;
	}

	public static void DrawPath(Vector3[] path, Color color)
	{
		Gizmos.color = color;
		for (int i = 1; path != null && i < path.Length; i++) Gizmos.DrawLine(path[i - 1], path[i]);
	}

	// A new tween replaces a running one of the same type on the object.
	static void Launch(GameObject target, string type, Hashtable args)
	{
		if (target == null) return;
		Stop(target, type);
		Hashtable h = new Hashtable();
		foreach (DictionaryEntry e in args) h[e.Key.ToString().ToLowerInvariant()] = e.Value;
		iTween t = target.AddComponent<iTween>();
		t.mType = type;
		t.mArgs = h;
		// The public method field carries the oncomplete message here; in iTween it holds the
		// second half of the tween's kind, such as "to" or "by".
		t.method = h["oncomplete"] as string;
		if (h.Contains("time")) t.mTime = Convert.ToSingle(h["time"]);
		if (h.Contains("delay")) t.mDelay = Convert.ToSingle(h["delay"]);
		// Only three ease names exist here, and an unknown name makes Enum.Parse throw; iTween
		// knows many more, falls back to its default on an unknown one, and that default is
		// easeOutExpo, where this stub's is linear.
		if (h.Contains("easetype")) t.mEase = h["easetype"] is string ? (EaseType)Enum.Parse(typeof(EaseType), (string)h["easetype"], true) : (EaseType)h["easetype"];
		if (h.Contains("looptype")) t.mLoop = h["looptype"] is string ? (LoopType)Enum.Parse(typeof(LoopType), (string)h["looptype"], true) : (LoopType)h["looptype"];
		t.mLocal = h.Contains("islocal") && (bool)h["islocal"];
		if (h.Contains("space")) t.mSpace = h["space"] is Space ? (Space)h["space"] : "world".Equals(h["space"] as string, StringComparison.OrdinalIgnoreCase) ? Space.World : Space.Self;
	}

	void Kill()
	{
		mDone = true;
		isRunning = false;
		Destroy(this);
	}

	Vector3 position
	{
		get { return mLocal ? transform.localPosition : transform.position; }
		set { if (mLocal) transform.localPosition = value; else transform.position = value; }
	}

	Vector3 euler
	{
		get { return mLocal ? transform.localEulerAngles : transform.eulerAngles; }
		set { if (mLocal) transform.localEulerAngles = value; else transform.eulerAngles = value; }
	}

	Vector3 Arg(string key, Vector3 fallback)
	{
		object v = mArgs[key];
		if (v is Transform) return key == "scale" ? ((Transform)v).localScale : key == "rotation" ? ((Transform)v).eulerAngles : ((Transform)v).position;
		return v is Vector3 ? (Vector3)v : fallback;
	}

	// Reads the start values when the delay is over.
	void Begin()
	{
		switch (mType)
		{
			case "MoveTo":
				mFrom = position;
				mTo = Arg("position", mFrom);
				mPath = mArgs["path"] as Vector3[];
				if (mArgs["path"] is Transform[]) mPath = Array.ConvertAll((Transform[])mArgs["path"], p => p.position);
				if (mPath != null && mPath.Length > 0 && (!mArgs.Contains("movetopath") || (bool)mArgs["movetopath"]))
				{
					Vector3[] p = new Vector3[mPath.Length + 1];
					p[0] = mFrom;
					mPath.CopyTo(p, 1);
					mPath = p;
				}
				if (mArgs.Contains("speed")) mTime = PathLength(mPath != null && mPath.Length > 0 ? mPath : new[] { mFrom, mTo }) / Convert.ToSingle(mArgs["speed"]);
				break;
			case "ScaleTo": mFrom = transform.localScale; mTo = Arg("scale", mFrom); break;
			case "ScaleBy": mFrom = transform.localScale; mTo = Vector3.Scale(mFrom, Arg("amount", Vector3.one)); break;
			case "RotateTo":
				mFrom = euler;
				mTo = Arg("rotation", mFrom);
				mTo = mFrom + new Vector3(Mathf.DeltaAngle(mFrom.x, mTo.x), Mathf.DeltaAngle(mFrom.y, mTo.y), Mathf.DeltaAngle(mFrom.z, mTo.z));
				break;
			case "MoveBy": mTo = Arg("amount", Vector3.zero); break;
			case "RotateBy": mTo = Arg("amount", Vector3.zero) * 360f; break;
			// Only float values are tweened; iTween's ValueTo also handles Vector2, Vector3, Color
			// and Rect.
			case "ValueTo": mFrom.x = Convert.ToSingle(mArgs["from"]); mTo.x = Convert.ToSingle(mArgs["to"]); break;
			case "ShakePosition": mFrom = position; mTo = Arg("amount", Vector3.zero); break;
		}
	}

	void Apply(float e)
	{
		switch (mType)
		{
			// A path is followed along straight segments at even speed; iTween follows a
			// Catmull-Rom curve through the points.
			case "MoveTo": position = mPath != null && mPath.Length > 0 ? PathPoint(e) : Vector3.Lerp(mFrom, mTo, e); break;
			case "ScaleTo": case "ScaleBy": transform.localScale = Vector3.Lerp(mFrom, mTo, e); break;
			case "RotateTo": euler = Vector3.Lerp(mFrom, mTo, e); break;
			case "MoveBy": transform.Translate(mTo * (e - mLast), mSpace); break;
			case "RotateBy": transform.Rotate(mTo * (e - mLast), mSpace); break;
			case "ShakePosition":
				position = mFrom + (e < 1f ? Vector3.Scale(mTo, new Vector3(UnityEngine.Random.Range(-1f, 1f), UnityEngine.Random.Range(-1f, 1f), UnityEngine.Random.Range(-1f, 1f))) * (1f - e) : Vector3.zero);
				break;
		}
		mLast = e;
		if (mArgs["onupdate"] is string) Send((string)mArgs["onupdate"], "onupdatetarget", mType == "ValueTo" ? (object)Mathf.Lerp(mFrom.x, mTo.x, e) : mArgs["onupdateparams"]);
		if (mArgs["looktarget"] is Transform) transform.LookAt((Transform)mArgs["looktarget"]);
	}

	void Update()
	{
		if (mDone || mPaused || mArgs == null) return;	// a blank one (no tween launched) does nothing
		if (!isRunning)
		{
			mDelay -= Time.deltaTime;
			if (mDelay > 0f) return;
			Begin();
			isRunning = true;
		}
		// Game time is always used; the "ignoretimescale" argument, which iTween honours, is not
		// read here, and neither are "onstart" callbacks.
		mElapsed += Time.deltaTime;
		float p = mTime > 0f ? Mathf.Clamp01(mElapsed / mTime) : 1f;
		Apply(Ease(p));
		if (p < 1f || mDone) return;
		if (mLoop == LoopType.loop) { mElapsed = 0f; mLast = 0f; return; }
		mDone = true;
		isRunning = false;
		if (!string.IsNullOrEmpty(method)) Send(method, "oncompletetarget", mArgs["oncompleteparams"]);
		Destroy(this);
	}

	void Send(string message, string targetKey, object value)
	{
		GameObject target = mArgs[targetKey] as GameObject;
		if (target == null) target = gameObject;
		if (value != null) target.SendMessage(message, value, SendMessageOptions.DontRequireReceiver);
		else target.SendMessage(message, SendMessageOptions.DontRequireReceiver);
	}

	float Ease(float p)
	{
		switch (mEase)
		{
			case EaseType.easeInOutCubic: return p < 0.5f ? 4f * p * p * p : 1f - Mathf.Pow(2f - 2f * p, 3f) / 2f;
			case EaseType.easeInBounce: return 1f - BounceOut(1f - p);
		}
		return p;
	}

	static float BounceOut(float p)
	{
		if (p < 1f / 2.75f) return 7.5625f * p * p;
		if (p < 2f / 2.75f) { p -= 1.5f / 2.75f; return 7.5625f * p * p + 0.75f; }
		if (p < 2.5f / 2.75f) { p -= 2.25f / 2.75f; return 7.5625f * p * p + 0.9375f; }
		p -= 2.625f / 2.75f;
		return 7.5625f * p * p + 0.984375f;
	}

	static float PathLength(Vector3[] path)
	{
		float len = 0f;
		for (int i = 1; i < path.Length; i++) len += Vector3.Distance(path[i - 1], path[i]);
		return len;
	}

	// The point at fraction e of the path's length.
	Vector3 PathPoint(float e)
	{
		float d = e * PathLength(mPath);
		for (int i = 1; i < mPath.Length; i++)
		{
			float seg = Vector3.Distance(mPath[i - 1], mPath[i]);
			if (d <= seg) return seg > 0f ? Vector3.Lerp(mPath[i - 1], mPath[i], d / seg) : mPath[i];
			d -= seg;
		}
		return mPath[mPath.Length - 1];
	}
}
