// Replacement for NGUI's UIInput, written from its callers in src/: keeps its text and the field that Tab moves to.
using UnityEngine;

public class UIInput : MonoBehaviour
{
	[SerializeField] string mValue = "";

	public GameObject selectOnTab;

	public string value { get { return mValue; } set { mValue = value ?? ""; } }
}
