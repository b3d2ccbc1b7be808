/*
 * Keeps one chosen button among Tabs: the chosen one is disabled and the rest enabled, and its
 * index can be stored in PlayerPrefs under m_strSaveKey. Awake gives every button a MyUITabItem
 * that calls back into Select, applies the preset choice, then applies any stored index.
 * ShowButton and HideButton change which buttons are visible without changing the choice.
 */
using System.Collections.Generic;
using System;
using UnityEngine;

[ExecuteInEditMode]
public class MyUITab : MonoBehaviour 
{
	public List<MyUIButton> Tabs;
	public MyUIButton m_Selected;
	
    public bool isSave;
    [HideInInspector]
    public bool isChange = false;
    /// <summary>
    /// Stays false during Awake, so the startup selections never set isChange.
    /// </summary>
    private bool isInit = false;
    public string m_strSaveKey = "KeyName";
    
	void Awake()
	{
        RefreshSprite(false);
        
        foreach(MyUIButton v in Tabs)
		{
			if(v.GetComponent<MyUITabItem>() == null)
				v.gameObject.AddComponent<MyUITabItem>();

			v.GetComponent<MyUITabItem>().m_UITab = this;
            v.GetComponent<MyUITabItem>().Index = Tabs.IndexOf(v);
			if(m_Selected != null && m_Selected.Equals(v) == true)
			{
				v.OnClick();
				v.GetComponent<MyUITabItem>().OnClick();
			}
		}
        // The stored index is read whether or not isSave is set.
        if (PlayerPrefs.HasKey(m_strSaveKey))
        {
            this.Select(PlayerPrefs.GetInt(m_strSaveKey));
        }
        isInit = true;
	}
    
    public void RefreshSprite(bool isSetPrefix)
    {
        foreach (MyUIButton v in Tabs)
        {
            v.isSetPrefix = isSetPrefix;
            v.RefreshSprite();
        }
    }

	/// <summary>
	/// After Awake, isChange is true only when a different button is chosen; choosing the current
	/// one again sets it false. Disabling the chosen button keeps it from being clicked again.
	/// </summary>
	public void Select(MyUIButton _tab)
	{
        if (isInit)
        {
            if (m_Selected != null)
            {
                isChange = m_Selected != _tab;
            }
            else
            {
                isChange = false;
            }
        }
        m_Selected = _tab;
        if (isSave)
        {
            PlayerPrefs.SetInt(m_strSaveKey, Tabs.IndexOf(m_Selected));
            PlayerPrefs.Save();
        }
		foreach(MyUIButton v in Tabs)
		{
			if(m_Selected.Equals(v) == false)
			{
				v.isEnabled = true;
			}
			else
			{
				v.isEnabled = false;
			}
		}
	}

    /// <summary>
    /// Same as the button overload but by position; an index outside Tabs throws from the list
    /// indexer.
    /// </summary>
    public void Select(int _tabIndex)
    {
        if (isInit)
        {
            if (m_Selected != null)
            {
                isChange = m_Selected != Tabs[_tabIndex];
            }
            else
            {
                isChange = false;
            }
        }
        m_Selected = Tabs[_tabIndex];
        if (isSave)
        {
            PlayerPrefs.SetInt(m_strSaveKey, Tabs.IndexOf(m_Selected));
            PlayerPrefs.Save();
        }
        foreach (MyUIButton v in Tabs)
        {
            if (m_Selected.Equals(v) == false)
            {
                v.isEnabled = true;
            }
            else
            {
                v.isEnabled = false;
            }
        }
    }

    public void ShowAll()
    {
        if (Tabs != null && Tabs.Count > 0)
        {
            for (int i = 0; i < Tabs.Count; i++)
            {
                Tabs[i].gameObject.SetActive(true);
            }
        }
    }
    public void HideAll()
    {
        if (Tabs != null && Tabs.Count > 0)
        {
            for (int i = 0; i < Tabs.Count; i++)
            {
                Tabs[i].gameObject.SetActive(false);
            }
        }
    }

    /// <summary>
    /// Works only when no more indices than tabs are given. It hides every tab, then shows the
    /// listed ones, skipping indices past the end.
    /// </summary>
    public void ShowButton(params int[] _index)
    {
        if(Tabs != null && Tabs.Count > 0 && _index.Length <= Tabs.Count)
        {
            HideAll();
            for (int i = 0; i < _index.Length; i++)
            {
                if (_index[i] < Tabs.Count)
                {
                    Tabs[_index[i]].gameObject.SetActive(true);
                }
            }
        }
    }
    /// <summary>
    /// Mirror of ShowButton: it shows every tab, then hides the listed ones.
    /// </summary>
    public void HideButton(params int[] _index)
    {
        if (Tabs != null && Tabs.Count > 0 && _index.Length <= Tabs.Count)
        {
            ShowAll();
            for (int i = 0; i < _index.Length; i++)
            {
                if (_index[i] < Tabs.Count)
                {
                    Tabs[_index[i]].gameObject.SetActive(false);
                }
            }
        }
    }
}
