// Replacement for NGUI's UIGrid, written from its callers in src/: lays its active children out in cells, row by row or column by column.
using UnityEngine;

public class UIGrid : MonoBehaviour
{
	public enum Arrangement { Horizontal, Vertical }

	public Arrangement arrangement = Arrangement.Horizontal;
	public int maxPerLine = 0;
	public float cellWidth = 200f;
	public float cellHeight = 200f;

	void Start() { Reposition(); }

	public void Reposition()
	{
		int x = 0, y = 0;
		Transform t = transform;
		for (int i = 0; i < t.childCount; i++)
		{
			Transform child = t.GetChild(i);
			if (!child.gameObject.activeSelf) continue;
			child.localPosition = arrangement == Arrangement.Horizontal ? new Vector3(cellWidth * x, -cellHeight * y, child.localPosition.z) : new Vector3(cellWidth * y, -cellHeight * x, child.localPosition.z);
			if (++x >= maxPerLine && maxPerLine > 0) { x = 0; ++y; }
		}
	}
}
