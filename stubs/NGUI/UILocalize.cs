// Replacement for NGUI's UILocalize, written from its callers in src/: shows the localised text of its key on the label of its object.
using UnityEngine;

public class UILocalize : MonoBehaviour
{
	public string key;

	void OnEnable() { Localize(); }

	public void Localize()
	{
		UILabel label = GetComponent<UILabel>();
		if (label != null && !string.IsNullOrEmpty(key)) label.text = Localization.instance.Get(key);
	}
}
