/*
 * Shows one of several child groups by index and highlights the matching tab in myUITab. When
 * isToggle is set, the groups act as exclusive tabs. The last shown index is static, so the Start
 * of a new instance reopens the group that was chosen before.
 */
using UnityEngine;

public class MyGroupControl : MonoBehaviour {

	public MyUITab myUITab;
	public bool isToggle = false;

	public GameObject[] m_objGroups;
	private bool _isInit = false;
	/// <summary>
	/// Shared by every instance, so all of these controls start on the same remembered index.
	/// </summary>
	private static int m_nIndex = 0;		// 한번 누른 값 기억
	
	// Use this for initialization
	public void Start () {
		// Skipped if ShowGroup or HideGroup already ran before Start.
		if(!_isInit)
			ShowGroup(m_nIndex);
	}
	
	// Group Show
	public void ShowGroup(int _index)
	{
		if ((m_objGroups == null) || (_index < 0)) {
			return;
		}

		m_nIndex = _index;

		// The tab is selected even when the index is past the groups array, because this check is
		// separate from the one below.
		if(myUITab != null && myUITab.Tabs.Count > _index)
		{
			myUITab.Select(_index);			// 선택된 버튼 표시
		}
		
		if (m_objGroups.Length > _index) {
			// Without isToggle only the chosen group is switched on, and the other groups keep
			// their current state.
			if(!isToggle)
			{
				m_objGroups[_index].SetActive(true);
			}
			else
			{
				for (int i = 0; i < m_objGroups.Length; i++) {

					if (i == _index) {
						m_objGroups[i].SetActive(true);
					}
					else
					{
						m_objGroups[i].SetActive(false);
					}
				}
			}
		}
		
		_isInit = true;
	}
	
	// Group Hide
	public void HideGroup(int _index)
	{
		if ((m_objGroups == null) || (_index < 0)) {
			return;
		}

		if (m_objGroups.Length > _index) {
			if(!isToggle)
			{
				m_objGroups[_index].SetActive(false);
			}
			else
			{
				// The inverse of ShowGroup's toggle mode: it hides the chosen group and shows
				// every other group.
				for (int i = 0; i < m_objGroups.Length; i++) {
					
					if (i == _index) {
						m_objGroups[i].SetActive(false);
					}
					else
					{
						m_objGroups[i].SetActive(true);
					}
				}
			}
		}
		
		_isInit = true;
	}

}
