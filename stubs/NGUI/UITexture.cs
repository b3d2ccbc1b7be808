// Replacement for NGUI's UITexture, written from its callers in src/: keeps its texture.
using UnityEngine;

public class UITexture : UIWidget
{
	public Texture mainTexture;
}
