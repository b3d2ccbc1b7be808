/*
 * Displays a long vertical list using only enough row objects to fill the visible clip area plus
 * four, recycling them as the panel moves. ReInit builds the rows from m_Templete under m_Grid,
 * and SetPosition places each row by its index. Drag records a direction and calls Reposition,
 * which moves one row from one end to the other once the panel has passed a threshold. After
 * release, CheckPosition keeps calling Reposition every 0.05 seconds. Rows call back into Press,
 * Drag, Scroll, RemoveItem and ShowError.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class MyInfiniteList : MonoBehaviour {

	// Component
	public UIDraggablePanel m_DragPanel;
	public UIGrid m_Grid;
	public GameObject m_Templete;
	public List<MyErrorPopupInfo> m_popupList;
	public GameObject m_objPopupTarget;

	// Variable
	private int nMaxCount;
	private int nItemCount;
	/// <summary>
	/// Rows in display order: the first entry holds the lowest index and the last entry the
	/// highest, which Reposition relies on.
	/// </summary>
	private List<MyInfiniteItem> mList;		// 배열로 만들어서 Grid가 필요 없도록 한다.
	private MyInfiniteItem FirstItem;
	private MyInfiniteItem LastItem;
	/// <summary>
	/// The panel's position and clip as captured by ResetItem on the first build. They serve as the
	/// scroll origin and are restored by repositioning rebuilds.
	/// </summary>
	private Vector3 DragPanelPosition;
	private Vector4 ClipRange;
	/// <summary>
	/// Direction of the last drag: 1 for up, -1 for down and 0 for stopped.
	/// </summary>
	private int nFlag;
	/// <summary>
	/// The data passed to every row's SetIndex, kept for rows that get recycled.
	/// </summary>
	private object[] mObjects;

	public bool isTest = true;
	public int TestCount = 100;
	public int StartIndex = 5;

	// Unity Framework
	private void Start () {
		if(isTest) {
			Init(TestCount, StartIndex);
		}
	}

	// 리스트 Getter
	public List<MyInfiniteItem> getList {
		get {
			return mList;
		}
	}

	public int getMaxCount {
		get {
			return nMaxCount;
		}
	}

	// Item 리스트 리셋
	public void ResetItem(bool isReposition = false)
	{
		// On the first build mList is null, so the panel's starting position and clip are saved.
		// On later builds the rows are destroyed, and if isReposition is set the panel returns to
		// that saved start.
		if (mList != null) {
			for(int i=0; i<mList.Count; i++){
				Destroy(mList[i].gameObject);
			}
			mList.Clear();
			mList = null;

			if(isReposition){
				m_DragPanel.transform.localPosition = DragPanelPosition;
				m_DragPanel.panel.clipRange = ClipRange;
			}

		} else {
			DragPanelPosition = m_DragPanel.transform.localPosition;
			ClipRange = m_DragPanel.panel.clipRange;
		}

		// Stops the polling coroutine so it does not touch rows that were just destroyed.
		StopCoroutine("CheckPosition");
	}

	// Item 리스트 초기화
	public void Init(int nCount, int _startIndex, params object[] _object)
	{
		if (m_Templete == null || m_DragPanel == null || m_Grid == null) {
			return;
		}

		// Disabled so the grid does not lay out the rows itself; SetPosition places them instead.
		m_Grid.enabled = false;

		ReInit(true, nCount, _startIndex, _object);
	}

	// Item 리스트 초기화
	public void ReInit(bool isReposition, int nCount, int _startIndex, params object[] _object)
	{
		if (m_Templete == null || m_DragPanel == null || m_Grid == null) {
			return;
		}

		Debug.Log("[ixsavan][0] _startIndex:" + _startIndex);
		// For a rebuild that keeps the scroll position, a start index of 0 or less is replaced by
		// the index of the first current row.
		if(!isReposition && _startIndex <= 0)
		{
			if (mList != null) {
				if(mList.Count > 0){
					_startIndex = mList[0].Index;
					Debug.Log("[ixsavan][1_1] _startIndex <= mList[0].Index : " + _startIndex);
				}else{
					Debug.Log("No Item");
				}
			}else{
				Debug.Log("Start Index : -1");
			}

		}

		// Saved so that a rebuild that keeps the scroll position can restore it after ResetItem.
		Vector3 beforPosition = m_DragPanel.transform.localPosition;
		Vector4 beforeClip = m_DragPanel.panel.clipRange;

		ResetItem(isReposition);
		mList = new List<MyInfiniteItem>();
		mObjects = _object;

		// 리스트 초기화
		nMaxCount = nCount;
		// The visible height in cells plus four spare rows; for example, a clip height of 400 and
		// a cellHeight of 100 give 8 rows.
		nItemCount = (int)(m_DragPanel.panel.clipRange.w / m_Grid.cellHeight) + 4;

		// When the whole list fits, it is built from index 0. Otherwise the start is clamped so
		// the last row is nMaxCount - 1; for example, with a count of 100, 8 rows and a start of
		// 95, the start becomes 92.
		if (nItemCount > nMaxCount) {
			nItemCount = nMaxCount;
			_startIndex = 0;
		} else {
			Debug.Log("[ixsavan][1]Item Count : " + nItemCount + "_startIndex : " + _startIndex);
			if (_startIndex > (nMaxCount - nItemCount)) {
				_startIndex = nMaxCount - nItemCount;
			}
		}

		Debug.Log("[ixsavan][2] Item Count : " + nItemCount + "_startIndex : " + _startIndex);
		// 리스트 만들기
		for (int i=0; i<nItemCount; i++) {
			GameObject obj = NGUITools.AddChild(m_Grid.gameObject, m_Templete);
			MyInfiniteItem _itemInfo = obj.GetComponent<MyInfiniteItem>();
			
			// MyInfiniteItem 컴포넌트가 붙어 있지 않으면 붙여준다.
			if (_itemInfo == null) {
				_itemInfo = obj.AddComponent<MyInfiniteItem>();
			}
			
			_itemInfo.SetList(this, m_DragPanel);
			_itemInfo.SetIndex(_startIndex + i, nMaxCount, _object);
			SetPosition(_itemInfo);
			
			mList.Add(_itemInfo);


			Debug.Log( "[ixsavan][3] i:" + i + "mList[i].Index " + mList[i].Index + "_itemInfo.index:" + _itemInfo.Index);
		}

		// For a nonzero start, the panel is shifted up by the first row's depth and the clip moves
		// the opposite way, so the first built row comes into view.
		if(isReposition){
			if(_startIndex != 0)
			{
				Vector3 dragPos = m_DragPanel.transform.localPosition;
				Vector4 clipRange = m_DragPanel.panel.clipRange;
				float _first_const = mList[0].transform.localPosition.y;
				float _compare = Mathf.Abs(Mathf.Abs(dragPos.y) - Mathf.Abs(clipRange.y));

					Debug.LogWarning("List 0 -> " + mList[0].Index + ", amount : " + _first_const + ", Compare : " + _compare);
					dragPos.y = -_first_const;
					clipRange.y = _first_const - _compare;

					m_DragPanel.transform.localPosition = dragPos;
					m_DragPanel.panel.clipRange = clipRange;
			}
			m_DragPanel.ResetPosition();
		}else{
			m_DragPanel.transform.localPosition = beforPosition;
			m_DragPanel.panel.clipRange = beforeClip;
		}
	}

	// Item 리스트 삭제
	public void RemoveItem(MyInfiniteItem _item)
	{
		Debug.Log("Remove Item ------------------------------------------------- ");
		_item.gameObject.name = "Remove Item";
		int _itemIndex = _item.Index;

		int listIndex = mList.FindIndex (a => a.Index == _itemIndex);
		Debug.Log("Delete -> List Index : " + listIndex + ", Item Index : " + _itemIndex);

		// The removed row moves to the end, and every row from its old slot on takes the next
		// index in sequence and is repositioned. For example, rows 3 to 10 with 5 removed become
		// 3, 4, 6, 7, 8, 9, 10, 5 and are renumbered 3 to 10 under the reduced count. ChangeIndex
		// then hides any row whose index reaches that count.
		mList.RemoveAt(listIndex);
		mList.Add(_item);
		nMaxCount--;

		// 순서 재조정
		for (int i=0; i<mList.Count - listIndex; i++) {
			mList[listIndex + i].ChangeIndex(_itemIndex + i, nMaxCount);
			SetPosition( mList[listIndex + i] );
			Debug.Log("Delete -> List Index : " + (listIndex + i) + ", Item Index : " + mList[listIndex + i].Index);
		}

		// 대상 재설정
		LastItem = mList[nItemCount - 1];
	}

	// Item Position 설정
	public void SetPosition(MyInfiniteItem _item)
	{
		float _z = _item.transform.localPosition.z;
		// Rows stack downward, with row n at y = -n * cellHeight, and each keeps its existing z.
		_item.transform.localPosition = new Vector3(0f, -(_item.Index * m_Grid.cellHeight), _z);

		Debug.LogWarning("List Item " + _item.Index + " Position : " + _item.transform.localPosition);
	}

	public bool Reposition()
	{
		if (nFlag > 0) {		// up -> changeing [PrevIndex] item position
			// Scrolling up stops recycling once the last row's NextIndex equals its own index,
			// which happens at the end of the list.
			if (mList[nItemCount - 1].Index != mList[nItemCount - 1].NextIndex) {
				// 위로 이동
				if ((m_DragPanel.transform.localPosition.y - DragPanelPosition.y) > (m_Grid.cellHeight * (mList[0].NextIndex + 1))) {

					FirstItem = mList[0];
					mList[0].SetIndex(mList[nItemCount - 1].NextIndex, nMaxCount, mObjects);
					SetPosition(mList[0]);

					mList.Remove(FirstItem);
					LastItem = FirstItem;
					mList.Add(LastItem);

					FirstItem = null;
					LastItem = null;
				}
			}
		} else if (nFlag < 0) {		// down -> changeing [NextIndex] item position
			// Scrolling down stops recycling once the first row is index 0, where its PrevIndex
			// equals its own index.
			if (mList[0].Index != mList[0].PrevIndex) {
				// 아래로 이동

				if ((m_DragPanel.transform.localPosition.y - (DragPanelPosition.y + m_Grid.cellHeight)) < (m_DragPanel.panel.clipRange.w / 2f + (m_Grid.cellHeight * (mList[0].PrevIndex) - 1f))) {
					
					LastItem = mList[nItemCount - 1];
					mList[nItemCount - 1].SetIndex(mList[0].PrevIndex, nMaxCount, mObjects);
					SetPosition(mList[nItemCount - 1]);
					
					mList.Remove(LastItem);
					FirstItem = LastItem;
					mList.Insert(0, FirstItem);
					
					FirstItem = null;
					LastItem = null;
				}
			}
		} else {		// No changeing. Stop.
			// Returning false here ends the CheckPosition loop.
			nFlag = 0;

			return false;
		}

		// Returns true even when no row moved, so CheckPosition keeps polling until a press, a
		// rebuild or OnDisable stops it.
		return true;
	}

	// NGUI 이벤트 핸들러
	// Contents 드래그 될 때
	public void Drag(Vector2 _delta)
	{
		Debug.Log("Dragged Contents : " + _delta);
		
		// A positive y delta means the content was dragged up, toward higher indices.
		if (_delta.y > 0.0f) {
			// Move Up...
			nFlag = 1;
			Debug.LogWarning("Dragged Contents -> Move Up");
		} else if (_delta.y < 0.0f) {
			// Move Down...
			nFlag = -1;
			Debug.LogWarning("Dragged Contents -> Move Down");
		} else {
			// Stay...
			nFlag = 0;
			Debug.LogWarning("Dragged Contents -> Stay");
		}

		Reposition();
	}
	
	// Contents 스크롤 될 때
	public void Scroll(float _delta)
	{
		Debug.Log("Scroll Contents");
	}
	
	// Contents 누를 때
	public void Press(bool _press)
	{
		Debug.Log("Press Contents : " + _press);

		// A press clears the direction and stops polling. The release restarts polling so rows
		// keep recycling while the panel coasts.
		if (_press) {
			// Pressed.
			nFlag = 0;
			FirstItem = null;
			LastItem = null;

			StopCoroutine("CheckPosition");
		} else {
			// Released.
			StartCoroutine("CheckPosition");
		}
	}

	// Check가 필요한 상황에서 체크하도록
	public void Check()
	{
		// Restarts polling from the beginning, even if it was already running.
		StopCoroutine("CheckPosition");
		StartCoroutine("CheckPosition");
	}

	public IEnumerator CheckPosition()
	{
		while (Reposition()) {
			yield return new WaitForSeconds(0.05f);
		}
	}

	// 팝업 보여주기
	public void ShowError(string _code, MyPopupDialog.delegateDialogResult _ok = null, MyPopupDialog.delegateDialogResult _cancel = null, params string[] _prefixes)
	{
		if (m_popupList != null) {
			// Takes the first entry whose ErrorCode equals _code. The popup is shown only if a
			// target and a prefab are both set.
			MyErrorPopupInfo popupInfo = m_popupList.Find(a => a.ErrorCode.Equals(_code));
			
			if (popupInfo != null && m_objPopupTarget != null && popupInfo.Popup != null) {
				
				MyPopupDialog popup = popupInfo.SetInfo(m_objPopupTarget, _ok, _cancel);
				if(_prefixes != null){
					popup.SetPrefixes(_prefixes);
				}
			}
		}
	}

	void OnDisable()
	{
		StopCoroutine("CheckPosition");
	}
}
