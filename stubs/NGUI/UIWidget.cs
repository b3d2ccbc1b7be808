// Replacement for NGUI's UIWidget, written from its callers in src/ (the base of labels, sprites and textures): keeps colour, alpha and size.
using UnityEngine;

public class UIWidget : MonoBehaviour
{
	[SerializeField] Color mColor = Color.white;
	[SerializeField] int mWidth = 100;
	[SerializeField] int mHeight = 100;

	public Color color { get { return mColor; } set { mColor = value; } }

	public float alpha { get { return mColor.a; } set { mColor.a = value; } }

	public int width { get { return mWidth; } set { mWidth = Mathf.Max(value, 2); } }

	public int height { get { return mHeight; } set { mHeight = Mathf.Max(value, 2); } }
}
