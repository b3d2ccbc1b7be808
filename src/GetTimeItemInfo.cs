/*
 * Tracks how many of one timed item the player holds, runs a countdown for the item in use, and
 * shows both on a count label and a radial sprite fill. AddItemCount starts the timer only when
 * the count goes from zero to one. UsedItemCount spends one item and restarts the full duration
 * while any remain. With m_objItemList set, visibility is left to GetItemList; without it, the
 * object shows and hides itself.
 */
using UnityEngine;

public class GetTimeItemInfo : MonoBehaviour
{

    public GameObject m_objItemList;
    public GameObject m_objCountLabel;
    public UISprite m_RoundSprite;

    private int m_nItemCount;
    private float m_dwDuration;
    /// <summary>
    /// Full duration captured on the first add, used both as the fill denominator and as the
    /// restart value.
    /// </summary>
    private float m_dwSetDutation;
    private bool m_bUsed;

    public int GetItemCount()
    {
        return m_nItemCount;
    }

    public int SetItemCount( int _count )
    {
        m_nItemCount = _count;
        return m_nItemCount;
    }

    public float GetDuration()
    {
        return m_dwDuration;
    }

    public void EndCount()
    {
    }

    public float SetDuration( float _time )
    {
        m_dwDuration = _time;

        return m_dwDuration;
    }

    // Update is called once per frame
    void Update()
    {
        if (m_bUsed && m_nItemCount > 0)
        {
            if (m_dwDuration > 0)
            {
                m_dwDuration -= Time.deltaTime;
            }
            else
            {
                m_dwDuration = 0;
                m_bUsed = false;
            }

            // The fill is remaining time over full time, so 2.5 of 10 seconds gives 0.25.
            m_RoundSprite.fillAmount = m_dwDuration / m_dwSetDutation;
        }
    }

    public int AddItemCount(GameObject _objTarget, float _duration)
    {
        if (m_nItemCount == 0)
        {
            m_nItemCount += 1;
            m_dwSetDutation = _duration;
            m_dwDuration = m_dwSetDutation;

            if (m_objItemList == null)
            {
                gameObject.SetActive(true);
            }

            m_bUsed = true;
        }
        else
        {
            // Extra pickups only raise the count; the running timer is not extended.
            m_nItemCount += 1;
        }

        m_objCountLabel.GetComponent<UILabel>().text = m_nItemCount.ToString();

        if( m_objItemList != null)
        {
            m_objItemList.GetComponent<GetItemList>().AddList(gameObject);
        }

        return m_nItemCount;
    }
    public int UsedItemCount()
    {
        m_nItemCount -= 1;

        m_objCountLabel.GetComponent<UILabel>().text = m_nItemCount.ToString();

        if (m_nItemCount <= 0)
        {
            m_dwDuration = 0;

            if (m_objItemList == null)
            {
                gameObject.SetActive(false);
            }
        }
        else
        {
            m_bUsed = true;
            m_dwDuration = m_dwSetDutation;
        }

        return m_nItemCount;
    }

    public void ResetCount()
    {
        m_bUsed = false;
        m_nItemCount = 0;
        m_dwDuration = 0;
        m_dwSetDutation = 0;

        if (m_objItemList == null)
        {
            gameObject.SetActive(false);
        }
    }
}
