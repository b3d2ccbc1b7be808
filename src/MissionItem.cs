/*
 * Fills one mission row with the mission's name, description, progress, first reward and claimed
 * state. For an incomplete mission with a target above 1, InitItem builds "current / target"
 * strings. Depending on the mission type and clear type, current comes from the character's
 * lifetime records or from MissionManager's day and week counters. It appends them to the name or
 * description, sets the reward icon and amount, and then switches the marks and background colors.
 * A row counts as claimed only when _bComplete and _bGetReward are both true; MissionDailyPopup's
 * EndPopup sets the latter.
 */
using UnityEngine;
using System;

public class MissionItem : MonoBehaviour {

	[Serializable]
	public class SpriteBackColor
	{
		public UISprite		sprite;
		public Color		BackDefaultColor = Color.white;
		public Color		BackChangeColor	 = Color.gray;
	}

	public SpriteBackColor[] 	m_uiBackSprite;

	public UILabel		m_uiName;
	public UILabel		m_uiDescript;

	public UISprite		m_uiRewardSprite;
	public string[]		m_strRewardSpriteName;
	public UILabel		m_uiRewardLabel;

	public GameObject	m_objNoneMark;
	public GameObject	m_objCompleteMark;

	private Mission		m_Mission;

	/// <summary>
	/// Formatted progress strings; when the progress branch is skipped they keep whatever an
	/// earlier InitItem call stored, or stay null.
	/// </summary>
	private string 		m_strThisValue;
	private string 		m_strMaxValue;

	public void InitItem(Mission _mission)
	{
		m_Mission = _mission;

		if(!m_Mission._bComplete)
		{
			// Progress is computed only for incomplete missions whose target exceeds 1; complete
			// ones and targets of 1 or less skip it.
			if(m_Mission._value > 1)
			{
				if(m_Mission._type == MissionType.FlyDistance)
				{
					// "#,##0" groups thousands and drops decimals, so 12345 becomes "12,345" and
					// then "12,345m" for distance.
					m_strThisValue = MyCharacterManager.Instance.m_recordInfo._nHighDistance.ToString("#,##0") + "m";
					m_strMaxValue = m_Mission._value.ToString("#,##0") + "m";
				}
				else if(m_Mission._type == MissionType.DieCount)
				{
					m_strThisValue = MyCharacterManager.Instance.m_recordInfo._nCrashCount.ToString("#,##0");
					m_strMaxValue = m_Mission._value.ToString("#,##0");
				}
				else if(m_Mission._type == MissionType.EnemyKill)
				{
					// Both Daily and Weekly EnemyKill missions read the weekly counter; every
					// other clear type reads the lifetime record.
					if(m_Mission._clearType == MissionClearType.Daily || m_Mission._clearType == MissionClearType.Weekly)
					{
						m_strThisValue = MissionManager.Instance.m_nWeekKillEnemy.ToString("#,##0");
					}
					else
					{
						m_strThisValue = MyCharacterManager.Instance.m_recordInfo._nEnemyKill.ToString("#,##0");
					}

					m_strMaxValue = m_Mission._value.ToString("#,##0");
				}
				else if(m_Mission._type == MissionType.ExplosionMeteo)
				{
					m_strThisValue = MyCharacterManager.Instance.m_recordInfo._nExplosionMeteo.ToString("#,##0");
					m_strMaxValue = m_Mission._value.ToString("#,##0");
				}
				else if(m_Mission._type == MissionType.GetLaserItem)
				{
					m_strThisValue = MyCharacterManager.Instance.m_recordInfo._nGetLaserItem.ToString("#,##0");
					m_strMaxValue = m_Mission._value.ToString("#,##0");
				}
				else if(m_Mission._type == MissionType.GetMagnetItem)
				{
					m_strThisValue = MyCharacterManager.Instance.m_recordInfo._nGetMagnetItem.ToString("#,##0");
					m_strMaxValue = m_Mission._value.ToString("#,##0");
				}
				else if(m_Mission._type == MissionType.GetNitroItem)
				{
					m_strThisValue = MyCharacterManager.Instance.m_recordInfo._nGetNitroItem.ToString("#,##0");
					m_strMaxValue = m_Mission._value.ToString("#,##0");
				}
				else if (m_Mission._type == MissionType.GetTreasure)
				{
					m_strThisValue = MyCharacterManager.Instance.m_recordInfo._nGetTreasure.ToString("#,##0");
					m_strMaxValue =  m_Mission._value.ToString("#,##0");
				}
				else if(m_Mission._type == MissionType.PlayCount)
				{
					// Daily reads the day counter and Weekly reads the week counter; any other
					// clear type reads the lifetime play count.
					if(m_Mission._clearType == MissionClearType.Daily || m_Mission._clearType == MissionClearType.Weekly)
					{
						if(m_Mission._clearType == MissionClearType.Daily)
						{
							m_strThisValue = MissionManager.Instance.m_nDayPlayCount.ToString("#,##0");
						}
						else
						{
							m_strThisValue = MissionManager.Instance.m_nWeekPlayCount.ToString("#,##0");
						}
					}
					else
					{
						m_strThisValue = MyCharacterManager.Instance.m_recordInfo._nPlayCount.ToString("#,##0");
					}

					m_strMaxValue = m_Mission._value.ToString("#,##0");
				}
				else if(m_Mission._type == MissionType.UseSpecialSkill)
				{
					m_strThisValue = MyCharacterManager.Instance.m_recordInfo._nUsedSpecialSkill.ToString("#,##0");
					m_strMaxValue = m_Mission._value.ToString("#,##0");
				}
				else if(m_Mission._type == MissionType.Boss)
				{
					// Each slot of _nBossCount is one boss's count, picked by the mission's
					// _index.
					m_strThisValue = MyCharacterManager.Instance.m_recordInfo._nBossCount[m_Mission._index].ToString("#,##0");
					m_strMaxValue = m_Mission._value.ToString("#,##0");
				}
				else if (m_Mission._type == MissionType.BossTotal)
				{
					m_strThisValue = MyCharacterManager.Instance.m_recordInfo._nBossTotalCount.ToString("#,##0");
					m_strMaxValue = m_Mission._value.ToString("#,##0");
				}
				else if(m_Mission._type == MissionType.BossAll)
				{
					// Counts bosses with at least one entry above zero, e.g. _nBossCount {3, 0, 1}
					// gives nTemp 2 and the text "2".
					int nTemp = 0;
					for(int i = 0 ; i < MyCharacterManager.Instance.m_recordInfo._nBossCount.Length ; i++)
					{
						if(MyCharacterManager.Instance.m_recordInfo._nBossCount[i] < 1) 	continue; // 아직 flag 이므로 if()문을 for문에 처리하면 되지만 가독성이 안좋으므로 수정시 여기서 처리하면 됨.
						nTemp++;
					}
					m_strThisValue = nTemp.ToString("#,##0");
					m_strMaxValue = m_Mission._value.ToString("#,##0");
				}
				else if(m_Mission._type == MissionType.SendWing)
				{
					// Only Daily reads the day counter; Weekly and every other clear type,
					// including None, read the week counter.
					if(m_Mission._clearType == MissionClearType.Daily)
					{
						m_strThisValue = MissionManager.Instance.m_nDaySendWing.ToString("#,##0");
					}
					else
					{
						m_strThisValue = MissionManager.Instance.m_nWeekSendWing.ToString("#,##0");
					}

					m_strMaxValue = m_Mission._value.ToString("#,##0");
				}
				else if(m_Mission._type == MissionType.VisitFriend)
				{
					if(m_Mission._clearType == MissionClearType.Daily)
					{
						m_strThisValue = MissionManager.Instance.m_nDayVisitFriend.ToString("#,##0");
					}
					else
					{
						m_strThisValue = MissionManager.Instance.m_nWeekVisitFirend.ToString("#,##0");
					}

					m_strMaxValue = m_Mission._value.ToString("#,##0");
				}
			}
		}

		if(m_uiName != null)
		{
			if(m_uiName.GetComponent<UILocalize>() != null)
			{
				m_uiName.GetComponent<UILocalize>().key = m_Mission._name;
				// Localize() runs right after the key changes so the label text is already
				// translated before the progress suffix is appended.
				m_uiName.GetComponent<UILocalize>().Localize();
				// 이 부분이 완료 여부 둘 다 출력되어 해당 아이템이 현재 완료가 안되어있을 경우에 현재 값 출력.
				if(!m_Mission._bComplete && m_Mission._clearType != MissionClearType.None)
				{
					// The suffix wraps "(current / target)" in NGUI color markup, e.g. " (1,200 /
					// 5,000)" in that color; it is added for every clear type except None.
					m_uiName.text = m_uiName.text + " [ba6200](" + m_strThisValue + " / " + m_strMaxValue + ")[-]";
				}
			}
			else
			{
				m_uiName.text = m_Mission._name;
				if(!m_Mission._bComplete && m_Mission._clearType != MissionClearType.None)
				{
					m_uiName.text = m_uiName.text +  " [ba6200](" + m_strThisValue + " / " + m_strMaxValue + ")[-]";
				}
			}
		}

		// The description gets the suffix only for Daily and Weekly missions, so those rows show
		// progress in both name and description.
		if(m_uiDescript != null)
		{
			if(m_uiDescript.GetComponent<UILocalize>() != null)
			{
				m_uiDescript.GetComponent<UILocalize>().key = m_Mission._descript;
				m_uiDescript.GetComponent<UILocalize>().Localize();
				if(!m_Mission._bComplete)
				{
					// 데일리와 위클리는 설명에 현재 상태가 나오도록 아니면 이름에 나오도록.
					if(m_Mission._clearType == MissionClearType.Daily || m_Mission._clearType == MissionClearType.Weekly)
					{
						m_uiDescript.text = m_uiDescript.text + " [ba6200](" + m_strThisValue + " / " + m_strMaxValue + ")[-]";
					}
				}
			}
			else
			{
				m_uiDescript.text = m_Mission._descript;
				if(!m_Mission._bComplete)
				{
					// 데일리와 위클리는 설명에 현재 상태가 나오도록 아니면 이름에 나오도록.
					if(m_Mission._clearType == MissionClearType.Daily || m_Mission._clearType == MissionClearType.Weekly)
					{
						m_uiDescript.text = m_uiDescript.text + " [ba6200](" + m_strThisValue + " / " + m_strMaxValue + ")[-]";
					}
				}
			}
		}

		if(m_uiRewardSprite != null)
		{
			// 보상 사이즈는 1로만 가져간다고 했으니 일단 처리.
			m_uiRewardSprite.spriteName = m_strRewardSpriteName[(int)(m_Mission._reward[0]._type)];
		}

		if(m_uiRewardLabel != null)
		{
			m_uiRewardLabel.text = m_Mission._reward[0]._value.ToString();
		}

		// A mission that is complete but not yet claimed still takes the else branch, with the
		// none mark and default colors.
		if(m_Mission._bComplete && m_Mission._bGetReward)
		{
			if(m_objNoneMark != null)
			{
				m_objNoneMark.SetActive(false);
			}

			if(m_objCompleteMark != null)
			{
				m_objCompleteMark.SetActive(true);

				UITweener _anim = m_objCompleteMark.GetComponent<UITweener>();

				if(_anim != null)
				{
					// isNew is cleared after the tween plays, so the animation runs once per
					// mission; later refreshes disable and reset the tween instead.
					if(m_Mission.isNew)
					{
						Debug.Log ("New Complete Mission : " + m_Mission._name);

						_anim.PlayForward ();

						m_Mission.isNew = false;
					}
					else
					{
						_anim.enabled = false;
						_anim.Reset ();
					}
				}
			}

			if(m_uiBackSprite != null)
			{
				// Every back sprite is recolored to the claimed color; entries with no sprite are
				// skipped.
				for(int i = 0 ; i < m_uiBackSprite.Length ; i++)
				{
					if(m_uiBackSprite[i].sprite != null)
					{
						m_uiBackSprite[i].sprite.color = m_uiBackSprite[i].BackChangeColor;
					}
				}
			}
		}
		else
		{
			if(m_objNoneMark != null)
			{
				m_objNoneMark.SetActive(true);
			}

			if(m_objCompleteMark != null)
			{
				m_objCompleteMark.SetActive(false);
			}

			if(m_uiBackSprite != null)
			{
				for(int i = 0 ; i < m_uiBackSprite.Length ; i++)
				{
					if(m_uiBackSprite[i].sprite != null)
					{
						m_uiBackSprite[i].sprite.color = m_uiBackSprite[i].BackDefaultColor;
					}
				}
			}
		}
	}
}
