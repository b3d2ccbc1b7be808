/*
 * Shows one special-map button for m_SpecialMaps[Index]. Two buttons share one m_Maps entry, at
 * Index / 2, and Index % 2 picks the first or second variant. Start caches the UIButton and then
 * sets the main, count and stage sprites. ShowPopup opens either the info popup or the lock popup.
 * Test mode or m_nLimitTanMap below zero skips every lock check.
 */
using UnityEngine;

public class TanMapButton : MonoBehaviour
{
    // 해당 인덱스에 맞는 스테이지, 남은 갯수를 표시해야함.
    public int Index = 0;

    public TanMapInfoPopup InfoPopup = null;
    public TanMapLockPopup LockPopup = null;

    public UISprite uiMainSprite = null;
    public UISprite uiCountSprite = null;
    public UISprite uiStageSprite = null;

    public string strLockStageFormat = "";            // holoStage_lock_{0}
    public string strStageSpriteFormat = "";          // holoStage_{0}{1} (stage_1, stage_2_m) 
    public string strCountNameFormat = "";          // num_0, num_1, num_2   or  s_0, s_1, s_2
    public string strHeroSpriteName = "";           // server_Stage
    public string strLegnedSpriteName = "";         // legendBattle_Stage

    /// <summary>
    /// Cached in Start. Exhausted maps grey the button's colours only when it was found.
    /// </summary>
    UIButton _button = null;

    void Start()
    {
        if (_button == null)
        {
            _button = GetComponent<UIButton>();
        }

        ChangeMainSprite();
        ChangeCountSprite();
        ChangeStageSprite();
    }

    public void ShowPopup()
    {
        // 팝업 보여줌
        if (MapManager.Instance != null)
        {
            // With the checks bypassed, the info popup opens for any Index, even one past the end
            // of m_SpecialMaps.
            if (LoginManager.Instance.isTest || MapManager.Instance.m_nLimitTanMap < 0)
            {
                // The popup is shown only while InfoPopup.isEnabled is false, so a popup that is
                // already open is not initialised again.
                if (InfoPopup != null && InfoPopup.isEnabled == false)
                {
                    InfoPopup.ShowWithInit(Index, null);
                }
            }
            else
            {
                if (Index < MapManager.Instance.m_SpecialMaps.Count)
                {
                    // -1보다 크다면 테스트거나 리미트가 없다. 있다면 tan 서버체크
                    if (MapManager.Instance.CheckLimitTan())
                    {
                        // Two special maps share one open flag. For example, Index 4 and Index 5
                        // both read m_Maps[2].
                        if( MapManager.Instance.m_Maps[Index / 2]._bOpen )
                        {
                            if ( InfoPopup != null && InfoPopup.isEnabled == false)
                            {
                                InfoPopup.ShowWithInit(Index, null);
                            }
                        }
                        else
                        {
                            if (LockPopup != null)
                            {
                                // 맵이 락이 되어 있습니다.
                                LockPopup.ShowWithInit( 0, Index);
                            }
                        }
                    }
                    else
                    {
                        if (LockPopup != null)
                        {
                            // 현재서버가 tan 서버가 아님
                            LockPopup.ShowWithInit(1, Index);
                        }
                    }
                }
                else
                {
                    if (LockPopup != null)
                    {
                        LockPopup.ShowWithInit(2, Index);
                    }
                }
            }
        }
    }

    public void ChangeMainSprite()
    {
        if (uiMainSprite != null && MapManager.Instance != null)
        {
            // In limited mode outside test, the lock sprite is used when Index is out of range,
            // CheckLimitTan fails or the map is closed. Its format gets Index % 2 + 1, so Index 5
            // gives 2.
            if (LoginManager.Instance.isTest || MapManager.Instance.m_nLimitTanMap >= 0)         // test거나 -1보다
            {
                if (!LoginManager.Instance.isTest)
                {
                    if ( Index >= MapManager.Instance.m_SpecialMaps.Count || !MapManager.Instance.CheckLimitTan() || !MapManager.Instance.m_Maps[Index / 2]._bOpen )
                    {
                        uiMainSprite.spriteName = string.Format(strLockStageFormat, Index % 2 + 1);
                        return;
                    }
                }

                // The stage format gets Index / 2 + 1 and a suffix. Index 4 gives (3, "") and
                // Index 5 gives (3, "_2").
                uiMainSprite.spriteName = string.Format( strStageSpriteFormat, Index / 2 + 1, Index % 2 == 0 ? string.Empty : "_2" );
                if (Index >= MapManager.Instance.m_SpecialMaps.Count)
                {
                    return;
                }

                // A map with no plays left turns grey. The button's default, pressed and hover
                // colours are all set grey so that hovering or pressing does not bring back the
                // normal colour.
                if( MapManager.Instance.m_SpecialMaps[Index].LimitCount - MapManager.Instance.m_SpecialMaps[Index].PlayCount > 0)
                {
                    uiMainSprite.color = Color.white;
                }
                else
                {
                    uiMainSprite.color = Color.gray;
                    if( _button)
                    {
                        _button.defaultColor = Color.gray;
                        _button.pressed = Color.gray;
                        _button.hover = Color.gray;
                        _button.UpdateColor( true, false );
                    }
                }
            }
            else
            {
                // Unlimited mode outside test: the same stage sprite and exhaustion colouring,
                // with no lock checks.
                uiMainSprite.spriteName = string.Format(strStageSpriteFormat, Index / 2 + 1, Index % 2 == 0 ? string.Empty : "_2");
                if (Index >= MapManager.Instance.m_SpecialMaps.Count)
                {
                    return;
                }

                if (MapManager.Instance.m_SpecialMaps[Index].LimitCount - MapManager.Instance.m_SpecialMaps[Index].PlayCount > 0)
                {
                    uiMainSprite.color = Color.white;
                }
                else
                {
                    uiMainSprite.color = Color.gray;
                    if (_button)
                    {
                        _button.defaultColor = Color.gray;
                        _button.pressed = Color.gray;
                        _button.hover = Color.gray;
                        _button.UpdateColor(true, false);
                    }
                }
            }
        }
    }

    public void ChangeCountSprite()
    {
        if (MapManager.Instance != null)
        {
            int countNum = 0;

            // The count sprite is shown only when Index is within m_SpecialMaps and the sprite
            // exists. Its format gets getRemainCount. Otherwise, including when MapManager is
            // missing, the sprite is hidden.
            if (MapManager.Instance.m_SpecialMaps.Count > Index)
            {
                countNum = MapManager.Instance.m_SpecialMaps[Index].getRemainCount;

                if (uiCountSprite != null)
                {
                    uiCountSprite.gameObject.SetActive(true);
                    uiCountSprite.spriteName = string.Format(strCountNameFormat, countNum);
                    return;
                }
            }
        }

        if (uiCountSprite != null)
        {
            uiCountSprite.gameObject.SetActive(false);
        }
    }

    public void ChangeStageSprite()
    {
        if (uiStageSprite != null)
        {
            // Index / 2 below 14 hides the stage sprite. For example, Index 27 gives 13 and is
            // hidden, while Index 28 gives 14 and shows strHeroSpriteName if it is set.
            if (Index/2 < 14)
            {
                uiStageSprite.gameObject.SetActive(false);
            }
            else if(!string.IsNullOrEmpty( strHeroSpriteName ))
            {
                uiStageSprite.spriteName = strHeroSpriteName;
                uiStageSprite.gameObject.SetActive(true);
            }
            else
            {
                uiStageSprite.gameObject.SetActive(false);
            }
        }
    }
}
