// Replacement for NGUI's UILabel, written from its callers in src/: keeps text, colour, alpha and effect.
using UnityEngine;

public class UILabel : UIWidget
{
	public enum Effect { None, Shadow, Outline }

	[SerializeField] string mText = "";

	public Effect effectStyle = Effect.None;
	public Color effectColor = Color.black;

	public string text { get { return mText; } set { mText = value ?? ""; } }
}
