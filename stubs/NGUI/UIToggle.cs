// Replacement for NGUI's UIToggle, written from its callers in src/: keeps its checked state; a click switches it and tells its listeners.
using System.Collections.Generic;
using UnityEngine;

public class UIToggle : MonoBehaviour
{
	public bool value;
	public List<EventDelegate> onChange = new List<EventDelegate>();

	void OnClick() { if (enabled) { value = !value; EventDelegate.Execute(onChange); } }
}
