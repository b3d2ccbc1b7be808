using UnityEngine;

/// <summary>
/// The shop's item help window: the shared help window (ShowHelpWindowInfo) filled with one text.
/// </summary>
public class HelpWindow : ShowHelpWindowInfo
{
	public void Init(string _text)
	{
		if (uiDescription != null)
			uiDescription.text = _text;
	}
}
