/*
 * Shows a long list in an NGUI draggable panel while keeping only a few reusable item views. Init
 * builds about one screenful of views plus two. It links them both in mList and through Prev/Next,
 * and calls the caller's callback to fill each view for its data index. Two hidden template copies
 * mark the first and last data slots, so the panel's bounds cover the whole list. On every
 * MoveRelative, once a new row comes into view, one view moves from one end of the chain to the
 * other, the views are renumbered and the callback refills each view whose index changed.
 */
using UnityEngine;
using System.Collections.Generic;

public class MyUIScrollView : UIDraggablePanel 
{
    public UIGrid			Grid;
    public int				ItemCount;

    public GameObject		TemplatePrefab;

    /// <summary>
    /// Hidden copies placed at slot 0 and slot ItemCount-1; only these two set the scroll bounds,
    /// never the live views.
    /// </summary>
    Transform				mFirstTemplate;
    Transform 				mLastTemplate;

    /// <summary>
    /// Captured in Start, and Init measures all scroll offsets from it, so Init must run after
    /// Start.
    /// </summary>
    Vector3 				mStartPosition;

    Vector3 				mFirstPosition;
    Vector3 				mPrevPosition;

    /// <summary>
    /// Whole cells that fit in the clip area plus two, so a partly shown row at each edge still has
    /// a view.
    /// </summary>
    int 					mMinMakeCount;

    	
    public List<MyUIListItem> List
    {
        get { return mList; }
    }
    List<MyUIListItem> mList = new List<MyUIListItem>();

    public MyUIListItem Head
    {
        get
        {
            if (mList.Count <= 0)
                return null;

            return mList[0];
        }
    }
    public MyUIListItem Tail
    {
        get
        {
            if (mList.Count <= 0)
                return null;

            return mList[mList.Count-1];
        }
    }

    /// <summary>
    /// Moves the last view to the front of both mList and the Prev/Next chain, and does nothing
    /// with zero or one view. Indices stay as they are; the caller renumbers afterwards.
    /// </summary>
    public void TailToHead()
    {
        MyUIListItem item = Tail;
        if (item == null)
            return;

        if (item == Head)
            return;

        if (item.Prev != null)
            item.Prev.Next = null;

        item.Next = Head;
        item.Prev = null;
        Head.Prev = item;

        mList.RemoveAt(mList.Count-1);
        mList.Insert(0, item);
    }

    public void HeadToTail()
    {
        MyUIListItem item = Head;
        if (item == null)
            return;

        if (item == Tail)
            return;

        item.Next.Prev = null;
        item.Next = null;
        item.Prev = Tail;
        Tail.Next = item;

        mList.RemoveAt(0);
        mList.Insert(mList.Count, item);
    }

    /// <summary>
    /// Computed only from the two templates and cached while mCalculatedBounds is true, so the
    /// scroll range follows ItemCount rather than the few views that exist.
    /// </summary>
    public override Bounds bounds
    {
        get
        {
            if (!mCalculatedBounds)
            {
                mCalculatedBounds = true;
                mBounds = NGUIMath.CalculateRelativeWidgetBounds2(mTrans, mFirstTemplate, mLastTemplate);
            }
            return mBounds;
        }
    }

    public delegate void ChangeIndexDelegate(MyUIListItem item, int index);
    ChangeIndexDelegate mCallback = null;

    public override void Awake()
    {
        base.Awake();
    }

    public override void Start()
    {
        base.Start();

        mStartPosition = mTrans.localPosition;
    }
    
    /// <summary>
    /// The callback is stored and called again on every later renumbering or removal, not only
    /// here.
    /// </summary>
    public void Init(int count, ChangeIndexDelegate callback)
    {
        mCallback = callback;

        mFirstPosition = mStartPosition;
        mPrevPosition = mFirstPosition - mTrans.localPosition;

        ItemCount = count;

        SetTemplate(count);
        RemoveAll();

        mList.Clear();

        if (Grid.arrangement == UIGrid.Arrangement.Horizontal)
            mMinMakeCount = (int)( panel.clipRange.z / Grid.cellWidth );
        else
            mMinMakeCount = (int)( panel.clipRange.w / Grid.cellHeight );

        // Example: a clip height of 400 with 100-high cells gives 4 + 2 = 6 views; with count 3
        // only 3 are made.
        mMinMakeCount += 2;

        int MakeCount = Mathf.Min( count, mMinMakeCount );

        GameObject gbj = null;
        MyUIListItem item = null;
        MyUIListItem pitem = null;
        for (int i=0; i<MakeCount; i++)
        {
            gbj = NGUITools.AddChild(Grid.gameObject, TemplatePrefab);

            if (gbj.GetComponent<UIDragPanelContents>() == null)
                gbj.AddComponent<UIDragPanelContents>().draggablePanel = this;
            else
                gbj.GetComponent<UIDragPanelContents>().draggablePanel = this;
            
            item = new MyUIListItem();
            item.Target = gbj;
            item.SetIndex(i);
            mList.Add(item);

            item.Prev = pitem;
            item.Next = null;
            if (pitem != null)
                pitem.Next = item;
            pitem = item;

            mCallback(item, i);
        }

        UpdatePosition();
    }

    /// <summary>
    /// Example, vertical with cellHeight 100 and count 20: the last template sits at y -1900. The
    /// bounds are recalculated at once, and the panel springs back inside them if the list got
    /// shorter.
    /// </summary>
    public void SetTemplate(int count)
    { 
        if (mFirstTemplate == null)
        {
            GameObject gbj = NGUITools.AddChild(Grid.gameObject, TemplatePrefab);
            gbj.SetActive(false);

            mFirstTemplate = gbj.transform;
        }

        if (mLastTemplate == null)
        {
            GameObject gbj = NGUITools.AddChild(Grid.gameObject, TemplatePrefab);
            gbj.SetActive(false);

            mLastTemplate = gbj.transform;
        }

        mFirstTemplate.localPosition = Vector3.zero;
        mLastTemplate.localPosition = Grid.arrangement == UIGrid.Arrangement.Horizontal ? new Vector3(Grid.cellWidth * (count-1), 0, 0) : new Vector3(0, -Grid.cellHeight * (count-1), 0);

        mCalculatedBounds = true;
        mBounds = NGUIMath.CalculateRelativeWidgetBounds2(mTrans, mFirstTemplate, mLastTemplate);

        Debug.Log(panel.name);
        Vector3 constraint = panel.CalculateConstrainOffset(bounds.min, bounds.max);
        SpringPanel.Begin(panel.gameObject, mTrans.localPosition + constraint, 13f);
    }

    public override void SetDragAmount (float x, float y, bool updateScrollbars)
    {
        base.SetDragAmount(x, y, updateScrollbars);
    }

    public void UpdateCurrentPosition()
    {
        // Scrolling toward later rows raises the panel's y, so offset.y becomes negative.
        Vector3 offset = mFirstPosition - mTrans.localPosition;

        if (Grid.arrangement == UIGrid.Arrangement.Horizontal)
        {
        }
        else
        {
            if ( offset.y == mPrevPosition.y)
                return;

            // True when offset.y grows, that is, when scrolling back toward earlier rows.
            bool IsUp = offset.y > mPrevPosition.y;
            
            if (IsUp)
            {
                // First visible row. Example: cellHeight 100 and offset.y -350 give 3. A view
                // moves only if this differs from the head's index and a full set of views still
                // fits from it to the end of the data.
                int head = (int)( -offset.y / Grid.cellHeight );
                head = Mathf.Clamp(head, 0, ItemCount-1);

                if (Head != null && Head.Index != head && head <= ItemCount-mList.Count)
                {
                    TailToHead();

                    SetIndexHeadtoTail(head);

                    UpdatePosition();
                }
            }
            else
            {
                // Last visible row, taken as the top offset plus the clip height. Example:
                // offset.y -350 with a clip height of 400 gives (350+400)/100 = 7. A view moves
                // only if this changed and is at least the number of views, so counting back from
                // it gives no negative index.
                int tail = (int)( (-offset.y + panel.clipRange.w) / Grid.cellHeight );
                tail = Mathf.Clamp(tail, 0, ItemCount - 1);

                if (Tail != null && Tail.Index != tail && tail >= mList.Count)
                {
                    HeadToTail();

                    SetIndexTailtoHead(tail);

                    UpdatePosition();
                }
            }
        }

        mPrevPosition = offset;
    }


    /// <summary>
    /// Every drag step and every jump from RestrictWithinBounds passes through here, so views are
    /// recycled as the content moves.
    /// </summary>
    public override void MoveRelative (Vector3 relative)
    {
        base.MoveRelative(relative);

        UpdateCurrentPosition();
    }

    /// <summary>
    /// Numbers views front to back from headIndex. The callback runs only for views whose index
    /// changed, so views already showing the right row are not refilled.
    /// </summary>
    public void SetIndexHeadtoTail(int headIndex)
    {
        MyUIListItem item = null;
        
        int iv = -1;
        for (int i=0; i<mList.Count; i++)
        {
            iv = i + headIndex;
            item = mList[i];

            if (item.Index != iv)
            {
                item.SetIndex(iv);
                mCallback(item, iv);
            }
        }
    }

    /// <summary>
    /// Same renumbering, walking back from the last view, which gets tailIndex.
    /// </summary>
    public void SetIndexTailtoHead(int tailIndex)
    {
        MyUIListItem item = null;
        
        int iv = -1;
        int count = mList.Count;
        for (int i=0; i<count; i++)
        {
            iv = tailIndex - i;
            item = mList[count-i-1];

            if (item.Index != iv)
            {
                item.SetIndex(iv);
                mCallback(item, iv);
            }
        }
    }

    /// <summary>
    /// Example, vertical with cellHeight 100: index 7 goes to y -700; each view keeps its own z.
    /// </summary>
    public void UpdatePosition()
    {
        for (int i=0; i<mList.Count; i++)
        {
            Transform trans = mList[i].Target.transform;
            float zTemp = trans.localPosition.z;
            trans.localPosition = Grid.arrangement == UIGrid.Arrangement.Horizontal ? new Vector3(Grid.cellWidth * mList[i].Index, 0, zTemp) : new Vector3(0, -Grid.cellHeight * mList[i].Index, zTemp);
        }
    }

    /// <summary>
    /// The views after the removed one each take their predecessor's index and are refilled. The
    /// freed view is then destroyed if fewer rows remain than views are needed, otherwise reused at
    /// one end. Example: views for rows 5 to 12 of 30, remove row 7. Rows 8 to 12 become 7 to 11,
    /// the count drops to 29, and the freed view is appended as row 12.
    /// </summary>
    public void RemoveItem(MyUIListItem item)
    {
        if (item.Prev != null)
            item.Prev.Next = item.Next;

        if (item.Next != null)
            item.Next.Prev = item.Prev;

        MyUIListItem cur = item.Next as MyUIListItem;
        int prevIndex = item.Index;
        while (cur != null)
        {
            int curIndex = cur.Index;

            cur.Index = prevIndex;
            mCallback(cur, cur.Index);

            prevIndex = curIndex;
            cur = cur.Next as MyUIListItem;
        }

        MyUIListItem oldTail = Tail;

        mList.Remove(item);
        ItemCount--;
        SetTemplate(ItemCount);

        if (ItemCount < mMinMakeCount)
        {
            GameObject.DestroyImmediate(item.Target);
        }
        else if (Head.Index > 0 && (item == oldTail || Tail.Index >= (ItemCount - 1)) )
        {
            Head.Prev = item;
            item.Next = Head;
            item.Prev = null;

            item.Index = Head.Index - 1;
            mList.Insert(0, item);
            mCallback(item, item.Index);

            Vector3 constraint = panel.CalculateConstrainOffset(bounds.min, bounds.max);
            SpringPanel.Begin(panel.gameObject, mTrans.localPosition + constraint, 13f);
        }
        else
        {
            Tail.Next = item;
            item.Prev = Tail;
            item.Next = null;

            item.Index = Tail.Index + 1;
            mList.Add(item);
            mCallback(item, item.Index);
        }

        UpdatePosition();
    }

    /// <summary>
    /// On a jump the move goes through MoveRelative, so views get recycled; momentum and scroll are
    /// cleared to stop further drift.
    /// </summary>
    public override bool RestrictWithinBounds (bool instant)
    {
        Vector3 constraint = panel.CalculateConstrainOffset(bounds.min, bounds.max);
        
        if (constraint.magnitude > 0.001f)
        {
            if (!instant && dragEffect == DragEffect.MomentumAndSpring)
            {
                // Spring back into place
                SpringPanel.Begin(panel.gameObject, mTrans.localPosition + constraint, 13f);
            }
            else
            {
                // Jump back into place
                MoveRelative(constraint);
                mMomentum = Vector3.zero;
                mScroll = 0f;
            }
            return true;
        }
        return false;
    }

    /// <summary>
    /// Destroys the view objects but leaves mList as it is; Init clears it afterwards.
    /// </summary>
    public void RemoveAll()
    {
        MyUIListItem item = null;
        for (int i=0; i<mList.Count; i++)
        {
            item = mList[i];
            GameObject.DestroyImmediate(item.Target);
        }
    }

    public void AddItem(int index)
    {
    }
}
