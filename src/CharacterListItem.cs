/*
 * Holds NGUI references for one list row: two labels, an icon sprite and a max-state object.
 */
using UnityEngine;

public class CharacterListItem : MonoBehaviour {
    public UILabel m_uiLevelLabel;                          ///< 남은 스텟 등급 레이블.
    public UISprite m_uiBulletIcon;                         ///< 스텟 등급 아이콘.
    public UILabel m_uiLevelMessage;                         ///< 선행 조건 텍스트용.
	public GameObject m_ObjMaxSprite;						// Finish Sprite
}
