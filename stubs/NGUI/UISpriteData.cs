// Replacement for NGUI's UISpriteData, written from its callers in src/: one sprite of an atlas.
[System.Serializable]
public class UISpriteData
{
	public string name = "Sprite";
}
