/*
 * Keeps the on-screen order of timed item icons. GetTimeItemInfo registers its object through
 * AddList, and each frame Update places every listed icon that still holds items at the slot
 * position matching its list index. Icons whose count and timer have both run out are hidden and
 * dropped, which moves later icons up a slot.
 */
using UnityEngine;
using System.Collections.Generic;

public class GetItemList : MonoBehaviour
{
    public GameObject[] m_objTest;
    /// <summary>
    /// Indexed by list position, so it needs at least as many entries as there are icons in
    /// m_ListOrder.
    /// </summary>
    public Vector3[] m_vPosition;

    private List<GameObject> m_ListOrder = new List<GameObject>();
    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {
        if (m_ListOrder.Count > 0)
        {
            foreach (GameObject item in m_ListOrder)
            {
                if (item.GetComponent<GetTimeItemInfo>().GetItemCount() > 0)
                {
                    item.transform.localPosition = m_vPosition[m_ListOrder.IndexOf(item)];
                    NGUITools.SetActive(item, true);

                    if (item.GetComponent<GetTimeItemInfo>().GetDuration() <= 0)
                    {
                        Debug.Log(item.GetComponent<GetTimeItemInfo>().GetItemCount());
                    }
                }
                else if( item.GetComponent<GetTimeItemInfo>().GetDuration() <= 0 )
                {
                    NGUITools.SetActive(item, false);
                    m_ListOrder.Remove(item);
                    // Leaving the loop is needed because Remove changes the list being enumerated,
                    // so at most one icon is dropped per frame.
                    break;
                }


            }
        }
    }

    public void AddList(GameObject _objListItem)
    {
        foreach (GameObject item in m_ListOrder)
        {
            if (item.Equals(_objListItem) || (_objListItem.GetComponent<GetTimeItemInfo>() == null))
            {
                Debug.Log("This object is already. -> " + _objListItem.name);
                return;
            }
        }

        m_ListOrder.Add(_objListItem);
        Debug.Log("List added complete. -> List count : " + m_ListOrder.Count);
    }
}
