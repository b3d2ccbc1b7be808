/*
 * Drives a short-lived pickup popup. Init stores a type and an index, then swaps each configured
 * sprite to a localized name chosen by the type, and fills each label from a localized format
 * string. Unity runs Start as a coroutine, which destroys the object after m_dwDestroyTime seconds
 * plus one frame.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

using AssemblyCSharp;

public class GetItemEffect : MonoBehaviour
{
	
	[System.Serializable]
	public class SpriteInfo
	{
		public UISprite uiSprite;
		public string[] spriteName;
		public bool isAutoHide;
	}
	
	[System.Serializable]
	public class LabelInfo
	{
		public UILabel uiLabel;
		public string m_strTextPrefix;
		public string[] m_strTextValues;
	}
	
	public LabelInfo[] m_uiLabels;
	public SpriteInfo[] m_uiTypeSprites;

	public float m_dwDestroyTime = 1.0f;
	
	/// <summary>
	/// -1 means unset; ChangeSprite returns early while the type is negative and ChangeLabel while
	/// the index is negative.
	/// </summary>
	private int m_nType = -1;
	private int m_nIndex = -1;
	

	public void Init (int _nType, int _nIndex)
	{
		m_nType = _nType;

		m_nIndex = _nIndex;

		ChangeSprite();
		ChangeLabel();
	}
	
	public void ChangeSprite ()
	{
		if (m_nType < 0)
			return;

		if (m_uiTypeSprites != null)
		{
			for (int i = 0; i < m_uiTypeSprites.Length; ++i)
			{
				if (m_uiTypeSprites[i].uiSprite == null)
					continue;
				
				if (m_uiTypeSprites[i].spriteName == null)
					continue;
				
				// Skips sprites with no name entry for this type, e.g. type 2 when only two names
				// are listed.
				if (m_uiTypeSprites[i].spriteName.Length <= m_nType)
					continue;
				
				if ( !string.IsNullOrEmpty(m_uiTypeSprites[i].spriteName[m_nType]))
				{
					m_uiTypeSprites[i].uiSprite.spriteName = Localization.instance.Get(m_uiTypeSprites[i].spriteName[m_nType]);
				}
				else
				{
					// An empty name entry hides the sprite only when isAutoHide is set; otherwise
					// the sprite keeps its current image.
					if (m_uiTypeSprites[i].isAutoHide)
						m_uiTypeSprites[i].uiSprite.gameObject.SetActive(false);
				}

			}
		}
		
	}

	public void ChangeLabel ()
	{
		if (m_nIndex < 0)
			return;
		
		if (m_uiTypeSprites != null)
		{
			for (int i = 0; i < m_uiLabels.Length; ++i)
			{
				if (m_uiLabels[i].uiLabel == null)
					continue;

				// Labels without a prefix or without a values array are left unchanged.
				if (!string.IsNullOrEmpty(m_uiLabels[i].m_strTextPrefix))
				{
					if (m_uiLabels[i].m_strTextValues != null)
					{
						for (int j = 0; j < m_uiLabels[i].m_strTextValues.Length; ++j)
						{
							// Replaces each stored value with its localized text in place, so
							// afterwards the array holds translated strings.
							m_uiLabels[i].m_strTextValues[j] = Localization.instance.Get( m_uiLabels[i].m_strTextValues[j]);
						}
						
						// The localized prefix serves as a format string whose {0}, {1}... slots
						// take the values in order.
						m_uiLabels[i].uiLabel.text = string.Format(Localization.instance.Get(m_uiLabels[i].m_strTextPrefix),m_uiLabels[i].m_strTextValues);
					}
				}
			}
		}
	}

	public IEnumerator Start ()
	{
		yield return new WaitForSeconds(m_dwDestroyTime);

		// Waits one extra frame after the timer before destroying.
		yield return null;
		
		DestroySelf();
	}

	public void DestroySelf()
	{
		GameObject.Destroy(gameObject);
	}
	
	
}
namespace AssemblyCSharp { }
