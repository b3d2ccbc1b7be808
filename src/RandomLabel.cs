/*
 * Shows one localization key, picked at random from m_strValues, on its label. A new key is picked
 * at Start and every time the object is enabled; an empty or null list clears the label.
 */
using UnityEngine;
using System.Collections.Generic;

public class RandomLabel : MonoBehaviour 
{
	//랜덤으로 뽑아 보여줄 랜덤라벨
	public UILabel m_uiLabel = null;
	public List<string> m_strValues;
	void OnEnable()
	{
		ChangeLabel();
	}
	void Start()
	{
		ChangeLabel();
	}
	
	public void ChangeLabel()
	{
		if(m_uiLabel == null)
		{
			// Falls back to the UILabel on this object when none is assigned.
			m_uiLabel = GetComponent<UILabel>();
		}
		if(m_uiLabel != null)
		{
			if(m_strValues != null && m_strValues.Count > 0)
			{
				// The integer Random.Range excludes its upper bound, so 3 keys give index 0, 1 or
				// 2.
				m_uiLabel.text = Localization.instance.Get(m_strValues[UnityEngine.Random.Range(0, m_strValues.Count)]);
			}
			else
			{
				m_uiLabel.text = string.Empty;	
			}
		}
	}
}
