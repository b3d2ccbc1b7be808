/*
 * Drives one map-selection button. It shows up to m_nMaxFace profile pictures of friends whose map
 * is m_nMapId, and it turns a press followed by a click into a MapManager.SelectMap call.
 * CheckState redraws its boss sprite, lock sprite, record label, new marker and selected state
 * from MapManager's per-map data. A static press flag shared by all instances lets only the button
 * that claimed the press act on the click.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class MapSelectButton : MonoBehaviour {

	private bool m_bPress = false;
	/// <summary>
	/// Shared by every MapSelectButton and set by whichever button was pressed last; m_bPress marks
	/// whether this instance is the one that set it.
	/// </summary>
	public static bool g_bPress = false;
	public int m_nMapId = 0;
	public UILabel m_uiButtonLabel;
	public UISprite m_spriteBoss;
	public string m_strBossPrefix;
	public MapButtons m_Parent;
	public GameObject m_objLock;
	public UISprite uiSelected;
	public string m_strLockName;
	public string m_strOpenName;
	public UILabel m_uiRecordLabel;
	public GameObject m_objNew;

	public UITexture[] m_uiFace;
	public Texture m_texDefaultFace;
	/// <summary>
	/// Upper bound on faces drawn; ShowFace also needs m_uiFace to hold at least this many slots
	/// before it draws any.
	/// </summary>
	public int m_nMaxFace = 2;
	
	List<FriendInfo> _listFriend = new List<FriendInfo>();
	/// <summary>
	/// Runs ShowFace to completion, including any picture downloads, before the coroutine ends.
	/// </summary>
	IEnumerator Start() {
		yield return StartCoroutine(ShowFace());
		yield return null;
	}

	IEnumerator ShowFace() {
		if(FriendManager.Instance != null) {
			Debug.Log("Get Friend List -> Map : " + m_nMapId );
			_listFriend = FriendManager.Instance.m_listFriends.FindAll((FriendInfo a) => { return a._nMap == m_nMapId; });
		}
		
		// Example: three friends on this map, m_nMaxFace 2 and four slots fill slots 0 and 1, then
		// the loop breaks at slot 2 and leaves slots 2 and 3 as they were. With no friends, every
		// slot is hidden instead.
		if(_listFriend.Count > 0 && (m_uiFace.Length >= m_nMaxFace)) {
			int _count = _listFriend.Count;
			Debug.Log("Map " + m_nMapId.ToString() + " -> Friend Count : " + _listFriend.Count.ToString());
			
			for(int i = 0; i < m_uiFace.Length; i++) {
				if(i < _count && i < m_nMaxFace) {
					m_uiFace[i].gameObject.SetActive(true);
					if(_listFriend[i]._texProfile != null) {
						m_uiFace[i].mainTexture = _listFriend[i]._texProfile;
					}
					else{
						// Downloads run one after another, so later faces appear only after
						// earlier ones finish; if no texture results, the default face is used
						// when one is set.
						yield return StartCoroutine(GetPicture(_listFriend[i]));

						if(_listFriend[i]._texProfile != null) {
							m_uiFace[i].mainTexture = _listFriend[i]._texProfile;	
						}else if(m_texDefaultFace != null) {
							m_uiFace[i].mainTexture = m_texDefaultFace;
						}
					}
					// The slot's VisitButton gets the friend whose face is shown in it.
					if(m_uiFace[i].GetComponent<VisitButton>() != null) {
						m_uiFace[i].GetComponent<VisitButton>()._info = _listFriend[i];
					}
				}
				else{
					break;
				}
			}
		}
		else{
			for(int i = 0; i < m_uiFace.Length; i++) {
				m_uiFace[i].gameObject.SetActive(false);
			}
		}
	}


	void OnPress(bool isPressed) {

		// A press down on another button clears a flag claimed earlier, so this press can claim
		// it. A release on the claiming button leaves both flags set for OnClick.
		if(g_bPress && !m_bPress) {
			g_bPress = false;
		}

		if (!g_bPress && isPressed) {
			g_bPress = true;
			m_bPress = true;
		}
	}

	void OnClick() {
		if (g_bPress && m_bPress) {
			if (MapManager.Instance != null) {
				// A return of this id means the selection took, so the parent's ButtonUpdate runs.
				// Otherwise SelectMap is called again, and a result of -1 replays the lock tween
				// from its start.
				if (MapManager.Instance.SelectMap(m_nMapId) == m_nMapId) {
					m_Parent.ButtonUpdate();
				} else if (MapManager.Instance.SelectMap(m_nMapId) == -1 && m_objLock.GetComponent<TweenPosition>() != null) {
					m_objLock.GetComponent<TweenPosition>().Reset();
					m_objLock.GetComponent<TweenPosition>().Play(true);
				}
			}
			g_bPress = false;
			m_bPress = false;
		}
	}

	public void CheckState() {

		/* boss */
		if (m_spriteBoss != null && !string.IsNullOrEmpty(m_strBossPrefix) && MapManager.Instance != null) {
			
			if (MapManager.Instance.m_Maps[m_nMapId]._bBossClear) {
				// The sprite name is the localized prefix plus the one-based map number in two
				// digits. Map id 4 gives prefix + "05", or prefix + "05_clear" once its boss is
				// cleared.
				m_spriteBoss.spriteName = Localization.instance.Get(m_strBossPrefix) + (m_nMapId + 1).ToString("00") + "_clear";
			} else {
				m_spriteBoss.spriteName = Localization.instance.Get(m_strBossPrefix) + (m_nMapId + 1).ToString("00");
			}
		}

		// Open maps show the open lock sprite, the label, the total record and a new marker driven
		// by _bRefresh; locked maps hide the label and blank the record.
		if (MapManager.Instance.m_Maps[m_nMapId]._bOpen) {

			/* normal */
			/* lock */
			if (m_objLock != null) {
				m_objLock.GetComponent<UISprite>().spriteName = Localization.instance.Get(m_strOpenName);
			}
			/* lock */

			if (m_uiButtonLabel != null) {
				m_uiButtonLabel.gameObject.SetActive(true);
			}

			if (MapManager.Instance.m_Maps[m_nMapId]._bRefresh) {
				if (m_objNew != null) {
					m_objNew.SetActive(true);
				}
			} else {
				if (m_objNew != null) {
					m_objNew.SetActive(false);
				}
			}

			if (m_uiRecordLabel != null) {
				m_uiRecordLabel.gameObject.SetActive(true);
				m_uiRecordLabel.text = MapManager.Instance.m_Maps[m_nMapId]._nTotalRecord.ToString();
			}

			/* normal */
		} else {

			/* lock */
			if (m_objLock != null) {
				m_objLock.GetComponent<UISprite>().spriteName = Localization.instance.Get(m_strLockName);
			}
			/* lock */

			if (m_uiButtonLabel != null) {
				m_uiButtonLabel.gameObject.SetActive(false);
			}

			if (m_uiRecordLabel != null) {
				m_uiRecordLabel.gameObject.SetActive(false);
				m_uiRecordLabel.text = string.Empty;
			}
		}

		if (MapManager.Instance != null) {
			// The selected map's button shows its marker and is disabled, so it cannot be selected
			// again; every other button is re-enabled.
			if (MapManager.Instance.m_nSelectedMapId == m_nMapId) {
				if (uiSelected != null) {
					uiSelected.gameObject.SetActive(true);
				}

				if (GetComponent<UIButton>() != null) {
					GetComponent<UIButton>().isEnabled = false;
					GetComponent<UIButton>().UpdateColor(false, true);
				}
			} else {
				if (uiSelected != null) {
					uiSelected.gameObject.SetActive(false);
				}

				if (GetComponent<UIButton>() != null) {
					GetComponent<UIButton>().isEnabled = true;
					GetComponent<UIButton>().UpdateColor(true, false);
				}
			}
		}
	}
	
	IEnumerator GetPicture(FriendInfo _info) {
		if(!string.IsNullOrEmpty(_info._strImageURL)) {
			// The query suffix is added only to the request URL; the log shows the stored URL
			// without it.
			string url = _info._strImageURL + "?type=s40";
			Debug.Log("Image URL : " + _info._strImageURL);
			WWW www = new WWW(url);
			yield return www;
			
			// On error _texProfile stays null, so ShowFace falls back to the default face.
			if (!string.IsNullOrEmpty(www.error)) {
				Debug.Log("Error attempting to load profile image: " + www.error);
			} else {
				_info._texProfile = www.texture;
			}
			www.Dispose();
		} else {
			// With no URL nothing is fetched; the coroutine just waits one frame.
			yield return null;
		}
	}
}
