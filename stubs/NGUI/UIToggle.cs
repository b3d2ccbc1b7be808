// Replacement for NGUI's UIToggle, written from its callers in src/: keeps its checked state.
using UnityEngine;

public class UIToggle : MonoBehaviour
{
	public bool value;
}
