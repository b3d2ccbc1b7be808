/*
 * One color button in the list: it shows a sprite named by the prefix plus the color name, and
 * ChangeColor asks its MyColorList to preview its stored index.
 */
using UnityEngine;

public class MyColorListItem : MonoBehaviour
{
	public UISprite m_uiSprite;

	public string m_strPrefix = string.Empty;

	private int m_nIndex;

	private MyColorList m_List;

	public void Initialize(int _index, string _colorName, MyColorList _list)
	{
		this.m_nIndex = _index;
		this.m_List = _list;
		if (this.m_uiSprite != null)
		{
			this.m_uiSprite.spriteName = this.m_strPrefix + _colorName;
		}
	}

	public void ChangeColor()
	{
		if (this.m_List != null)
		{
			this.m_List.PreviewColor(this.m_nIndex);
		}
	}
}
