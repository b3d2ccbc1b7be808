/*
 * A press shows this item's help popup through its list, and a release hides it.
 */
using UnityEngine;

public class ShowHelpWindow : MonoBehaviour
{
	public MyEquipListItem _listItem;
	private MyEquipList _list;

	public void OnPress(bool _press)
	{
		UnityEngine.Debug.Log("Is Press -> " + _press.ToString());
		if (_listItem != null)
		{
			// The list is fetched once and cached; a null result is retried on the next press.
			if(_list == null)
				_list = _listItem.GetList;

			if (_list != null)
			{
				if (_press)
				  _list.ShowHelpWindow(_listItem.m_EquipInfo);
				else
				  _list.HideHelpWindow();
			}
		}
	}
}
