// Replacement for NGUI's UISlider, written from its callers in src/: keeps its 0..1 value (sliderValue is the older name).
using UnityEngine;

public class UISlider : MonoBehaviour
{
	[SerializeField] float mValue = 1f;

	public float value { get { return mValue; } set { mValue = Mathf.Clamp01(value); } }

	public float sliderValue { get { return value; } set { this.value = value; } }
}
