/*
 * Links one tab button to its MyUITab. OnClick selects this button there and does nothing if
 * either link is missing; SelectTab selects by the index MyUITab.Awake assigned.
 */
using System;
using UnityEngine;
[RequireComponent(typeof(MyUIButton))]
public class MyUITabItem : MonoBehaviour 
{
	public MyUITab m_UITab;

	private int m_nIndex;
    public int Index 
    {
        get 
        {
            return m_nIndex; 
        }
        set 
        {
            m_nIndex = value;
        } 
    }

	private MyUIButton m_uiButton;
	void Awake()
	{
		m_uiButton = GetComponent<MyUIButton>();	
	}

	public void OnClick()
	{
		if(m_UITab == null || m_uiButton == null)
		{
			return;
		}
		m_UITab.Select(m_uiButton);
	}

    public void SelectTab()
    {
        if (m_UITab != null)
        {
            m_UITab.Select(m_nIndex);
        }
    }
}
