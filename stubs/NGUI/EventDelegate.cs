// Replacement for NGUI's EventDelegate, written from its callers in src/: a callback, or a target's public method by its name, run by Execute.
using System;
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class EventDelegate
{
	public delegate void Callback();

	Callback mCallback;
	[SerializeField] MonoBehaviour mTarget;	// a prefab's copy calls its own copy of the target
	[SerializeField] string mMethodName;

	public EventDelegate(Callback call) { mCallback = call; }

	public EventDelegate(MonoBehaviour target, string methodName) { mTarget = target; mMethodName = methodName; }

	public void Execute()
	{
		if (mCallback != null) mCallback();
		else if (mTarget != null && !string.IsNullOrEmpty(mMethodName)) mTarget.GetType().GetMethod(mMethodName, Type.EmptyTypes).Invoke(mTarget, null);	// called on its target, shown or hidden
	}

	public static void Execute(List<EventDelegate> list)
	{
		if (list == null) return;
		for (int i = 0; i < list.Count; i++) if (list[i] != null) list[i].Execute();
	}
}
