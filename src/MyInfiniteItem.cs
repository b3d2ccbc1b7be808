/*
 * One row of a recycled scrolling list. MyInfiniteList assigns it an index and the total count;
 * this computes the neighbour indices, renames the object, shows or hides it and calls _changeItem
 * so the row can redraw. It forwards NGUI press, drag and scroll events to both the draggable
 * panel and the owning list. It passes removal and popup requests on to that list.
 */
using UnityEngine;

public class MyInfiniteItem : MonoBehaviour {

	/// <summary>
	/// The callback receives the data objects that were last given to SetIndex.
	/// </summary>
	public delegate void SetCallback(params object[] _object);
	public SetCallback _changeItem;
	public bool isHidden = false;		// 비활성화처리 런타임 안에 있으므로 모든 것을 NULL 처리는 하지 않음

	public int Index = -1;
	public int PrevIndex = -1;
	/// <summary>
	/// PrevIndex and NextIndex are clamped to the ends of the list, so at the first row PrevIndex
	/// equals Index and at the last row NextIndex equals Index. MyInfiniteList.Reposition uses that
	/// equality to stop recycling.
	/// </summary>
	public int NextIndex = -1;

	// Infinite List
	private MyInfiniteList InfiniteList;
	private UIDraggablePanel DraggablePanel;
	private object[] _tmpObject;

	public MyInfiniteItem()
	{
		Index = -1;
		PrevIndex = -1;
		NextIndex = -1;
	}

	// 인덱스 설정
	public void SetIndex(int _index, int _MaxCount, params object[] _object)
	{
		Index = _index;

		// With _MaxCount 10, index 0 gives Prev 0 and Next 1, while index 9 gives Prev 8 and Next
		// 9.
		if (_index > 0) {
			PrevIndex = _index - 1;
		} else {
			PrevIndex = 0;
		}

		if (_index < _MaxCount - 1) {
			NextIndex = _index + 1;
		} else {
			NextIndex = _MaxCount - 1;
		}

		// Kept so that ChangeIndex can pass the same data to _changeItem later.
		_tmpObject = _object;

		gameObject.name = string.Format("List item {0}", Index);

		// A row whose index reaches the count, for example after a removal shrinks it, is hidden
		// instead of filled.
		if (Index < _MaxCount) {
			
			gameObject.SetActive(true);
			
			if(_changeItem != null){
				_changeItem(_tmpObject);
			}
		} else {
			gameObject.SetActive(false);
		}
	}
	
	// 인덱스 변경
	public void ChangeIndex(int _index, int _MaxCount)
	{
		// Does the same as SetIndex but reuses the data stored by the last SetIndex call.
		Index = _index;
		
		if (_index > 0) {
			PrevIndex = _index - 1;
		} else {
			PrevIndex = 0;
		}
		
		if (_index < _MaxCount - 1) {
			NextIndex = _index + 1;
		} else {
			NextIndex = _MaxCount - 1;
		}

		gameObject.name = string.Format("List item {0}", Index);

		if (Index < _MaxCount) {
			
			gameObject.SetActive(true);
			
			if(_changeItem != null){
				_changeItem(_tmpObject);
			}

		} else {
			gameObject.SetActive(false);
		}
	}
	
	public void SetList(MyInfiniteList _List, UIDraggablePanel _DragPanel)
	{
		InfiniteList = _List;
		DraggablePanel = _DragPanel;

		// A collider lets the row receive NGUI press and drag events, so one sized to its widgets
		// is added if it is missing.
		if (collider == null) {
			NGUITools.AddWidgetCollider(gameObject);
		}
	}
	
	// 리스트 삭제
	public void Remove()
	{
		Debug.LogError("RemoveItem");
		if (InfiniteList != null) {
			// The list moves this row to the end and renumbers the rows after it.
			InfiniteList.RemoveItem(this);
		}
	}
	
	
	
	// NGUI 이벤트 필터링(스트롤뷰 이벤트 별도 처리)
	
	void OnPress (bool pressed)
	{
		// Events pass through only after SetList has supplied a panel, and the panel gets each
		// event before the list checks positions.
		if (enabled && NGUITools.GetActive(gameObject) && DraggablePanel != null)
		{
			DraggablePanel.Press(pressed);
			
			if(InfiniteList != null)
			{
				InfiniteList.Press(pressed);
			}
			else
			{
				UnityEngine.Debug.LogError("'" + typeof(MyInfiniteList).Name + "'" + " Object is not found.");
			}
		}
	}
	
	void OnDrag (Vector2 delta)
	{
		if (enabled && NGUITools.GetActive(gameObject) && DraggablePanel != null)
		{
			DraggablePanel.Drag();
			
			if(InfiniteList != null)
			{
				InfiniteList.Drag(delta);
			}
			else
			{
				UnityEngine.Debug.LogError("'" + typeof(MyInfiniteList).Name + "'" + " Object is not found.");
			}
		}
	}
	
	void OnScroll (float delta)
	{
		if (enabled && NGUITools.GetActive(gameObject) && DraggablePanel != null)
		{
			DraggablePanel.Scroll(delta);
			
			if(InfiniteList != null)
			{
				InfiniteList.Scroll(delta);
			}
			else
			{
				UnityEngine.Debug.LogError("'" + typeof(MyInfiniteList).Name + "'" + " Object is not found.");
			}
		}
	}

	// 팝업 띄우기
	public void ShowPopup(string _code, MyPopupDialog.delegateDialogResult _ok = null, MyPopupDialog.delegateDialogResult _cancel = null, params string[] _prefixes)
	{
		if (InfiniteList != null) {
			// The owning list looks up the popup by its error code.
			InfiniteList.ShowError(_code, _ok, _cancel, _prefixes);
		}
	}
}
