/*
 * Keeps a fixed pool of list items under an NGUI grid and recycles whole rows as the parent panel
 * scrolls, so a long list needs only as many objects as fit in the clip area plus spare rows.
 * Awake sizes the pool from the panel's clip size and the cell size. Start builds the pool once
 * and lets the grid lay it out. From then on FixedUpdate moves items itself without calling the
 * grid again. itemList holds active items in row order from top to bottom, reuseQue parks items
 * between removal and placement, and _index remembers the top visible row from the previous step.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class MyScrollView_NGUI : MonoBehaviour
{
    public UIPanel m_uiPanel;

    public UIGrid m_uiGrid;

    public GameObject m_objListItem;

    /// <summary>
    /// Active items in list order; the first entry counts as the top row and the last entry as the
    /// bottom row when rows are measured.
    /// </summary>
    List<GameObject> itemList = new List<GameObject>();
    /// <summary>
    /// Items stay here only briefly: each FixedUpdate step enqueues a set of items and dequeues the
    /// same number in that step.
    /// </summary>
    Queue<GameObject> reuseQue = new Queue<GameObject>();

    /// <summary>
    /// Spare rows kept beyond the visible ones; it also picks which list entry marks the row that
    /// must leave the view before recycling starts.
    /// </summary>
    int _reuseCount = 5;
    /// <summary>
    /// Top visible row as of the last check; it is compared with the current top row to count how
    /// many rows were scrolled.
    /// </summary>
    int _index;
    int _maxCount;

    private void Awake()
    {
        if (m_uiGrid == null)
        {
            m_uiGrid = this.transform.GetComponent<UIGrid>();
        }

        if (m_uiPanel == null)
        {
            // The panel is looked up on the parent, so this object must sit directly under the
            // panel; if either component is missing, Awake returns early and leaves _maxCount at
            // zero.
            m_uiPanel = transform.parent.GetComponent<UIPanel>();
        }

        if (m_uiGrid == null || m_uiPanel == null)
        {
            return;
        }

        // Counts the cells that fit across and down the clip area, truncated. For example, a 400
        // by 300 clip with 100 by 100 cells gives 4 and 3.
        int _horiCount = (int)(m_uiPanel.clipRange.z / m_uiGrid.cellWidth);
        int _vertCount = (int)(m_uiPanel.clipRange.w / m_uiGrid.cellHeight);

        switch (m_uiGrid.arrangement)
        {
            case UIGrid.Arrangement.Horizontal:
                    // Rows run downward with negative y, so dividing the clip's y by the negative
                    // cell height gives the row at the top of the view.
                    _index = (int)(m_uiPanel.clipRange.y / -m_uiGrid.cellHeight);
                    // Visible rows plus one partly shown row, plus _reuseCount spare rows. With
                    // the example above and maxPerLine 4 this gives 4 * 4 + 5 * 4 = 36 items.
                    _maxCount = _horiCount * (_vertCount + 1) + (_reuseCount * m_uiGrid.maxPerLine);
                break;

            case UIGrid.Arrangement.Vertical:
                    _index = (int)(m_uiPanel.clipRange.y / -m_uiGrid.cellHeight);
                    _maxCount = _horiCount * (_vertCount + 1) + (_reuseCount * m_uiGrid.maxPerLine);
                break;
        }

        Debug.Log("List Index : " + _index + ", Max Count : " + _maxCount);
    }

    private void Start()
    {
        OnActivate();
    }

    void OnActivate(GameObject sender = null)
    {
        if (m_objListItem == null)
            return;

        itemList.Clear();
        for (int i = 0; i < _maxCount; i++)
        {
            if (i < itemList.Count)
            {
                GameObject _recycled = NGUITools.AddChild(this.gameObject, m_objListItem);
                _recycled.transform.localScale = m_objListItem.transform.localScale;
                _recycled.name = "Item " + i;
                itemList.Add(_recycled);
            }
            else
            {
                GameObject _newObj = NGUITools.AddChild(this.gameObject, m_objListItem);
                _newObj.transform.localScale = m_objListItem.transform.localScale;
                _newObj.name = "Item " + i;
                itemList.Add(_newObj);
            }
        }

        // Lets the grid place the new items once; after this, FixedUpdate writes item positions
        // directly from the same cell sizes.
        m_uiGrid.Reposition();

        (m_uiPanel.gameObject.GetComponent<UIDraggablePanel>() as UIDraggablePanel).ResetPosition();
    }

    private void FixedUpdate()
    {
        if (this.transform.childCount > 0)
        {
            switch (m_uiGrid.arrangement)
            {
                case UIGrid.Arrangement.Horizontal :

                        // Row numbers of the first and last items, read from their y positions.
                        int _low = -(int)(itemList[0].transform.localPosition.y / m_uiGrid.cellHeight);
                        int _high = -(int)(itemList[itemList.Count - 1].transform.localPosition.y / m_uiGrid.cellHeight);
                            
                        // Rows scrolled since the last step: positive when the view moved down the
                        // list, negative when it moved up.
                        int _expectedVaridation = (int)(m_uiPanel.clipRange.y / -m_uiGrid.cellHeight) - _index;

                        Debug.Log("Index Varidation : " + _expectedVaridation + ", Row : " + _high + ", Column : " + _low);

                        // Scrolling down recycles only while the row after the current last row
                        // starts at an item index below 100.
                        if (_expectedVaridation > 0 && (_high + 1) * m_uiGrid.maxPerLine < 100)
                        {
                            // Waits until the top of the clip has passed below the first item of
                            // list row _reuseCount - 1, so the rows above it are out of view
                            // before they move.
                            if (m_uiPanel.clipRange.y < itemList[m_uiGrid.maxPerLine * (_reuseCount - 1)].transform.localPosition.y)
                            {
                                // Takes one row of items off the top for each row scrolled. For
                                // example, maxPerLine 4 and 2 rows scrolled frees 8 items, and the
                                // loop below dequeues all 8 again.
                                for (int j = 0; j < (m_uiGrid.maxPerLine * Mathf.Abs(_expectedVaridation)); j++)
                                {
                                    NGUITools.SetActive(itemList[0], false);
                                    reuseQue.Enqueue(itemList[0]);
                                    itemList.RemoveAt(0);
                                }

                                for (int j = 0; j < Mathf.Abs(_expectedVaridation); j++)
                                {
                                    // Read again on each pass because the previous pass appended a
                                    // new last row.
                                    _high = -(int)(itemList[itemList.Count - 1].transform.localPosition.y / m_uiGrid.cellHeight);

                                    for (int i = 0; i < m_uiGrid.maxPerLine; i++)
                                    {
                                        GameObject _tmpObj = reuseQue.Dequeue();

                                        NGUITools.SetActive(_tmpObj, true);

                                        if ((_high + 1) * m_uiGrid.maxPerLine + i < 100)
                                        {
                                            _tmpObj.transform.localPosition = new Vector3(i * m_uiGrid.cellWidth, -(_high + 1) * m_uiGrid.cellHeight, 0);
                                            _tmpObj.name = "Item " + ((_high + 1) * m_uiGrid.maxPerLine + i);

                                            itemList.Add(_tmpObj);
                                        }
                                        else
                                        {
                                            // Items at or past the index limit are not placed;
                                            // they go to the front of the list at their old
                                            // position.
                                            itemList.Insert(0, _tmpObj);
                                        }
                                    }
                                }
                            }
                        }

                        // Scrolling up mirrors the case above and does nothing once the first item
                        // is already in row 0.
                        if (_expectedVaridation < 0 && _low > 0)
                        {
                            // Compares the clip's bottom edge (y minus height) with the item
                            // _reuseCount - 1 rows up from the end, so the bottom rows are out of
                            // view before they move.
                            if (m_uiPanel.clipRange.y - m_uiPanel.clipRange.w > itemList[itemList.Count - m_uiGrid.maxPerLine * (_reuseCount - 1)].transform.localPosition.y)
                            {
                                for (int j = 0; j < (m_uiGrid.maxPerLine * Mathf.Abs(_expectedVaridation)); j++)
                                {
                                    NGUITools.SetActive(itemList[itemList.Count-1], false);
                                    reuseQue.Enqueue(itemList[itemList.Count-1]);
                                    itemList.RemoveAt(itemList.Count-1);
                                }

                                for (int j = 0; j < Mathf.Abs(_expectedVaridation); j++)
                                {
                                    // Read again on each pass because the previous pass put a new
                                    // first row in front.
                                    _low = -(int)(itemList[0].transform.localPosition.y / m_uiGrid.cellHeight);

                                    for (int i = 0; i < m_uiGrid.maxPerLine; i++)
                                    {
                                        GameObject _tmpObj = reuseQue.Dequeue();

                                        NGUITools.SetActive(_tmpObj, true);

                                        if ((_low - 1) * m_uiGrid.maxPerLine + i < 100)
                                        {
                                            _tmpObj.transform.localPosition = new Vector3(i * m_uiGrid.cellWidth, -(_low - 1) * m_uiGrid.cellHeight, 0);
                                            _tmpObj.name = "Item " + ((_low - 1) * m_uiGrid.maxPerLine + i);

                                            itemList.Insert(0, _tmpObj);
                                        }
                                        else
                                        {
                                            itemList.Add(_tmpObj);
                                        }
                                    }
                                }
                            }
                        }

                        // Stored after recycling so the next step measures scrolling from this
                        // position.
                        _index = (int)(m_uiPanel.clipRange.y / -m_uiGrid.cellHeight);
                    break ;

                case UIGrid.Arrangement.Vertical :
                    break ;
            }
        }
    }
}
