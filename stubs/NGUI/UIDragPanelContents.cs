// Replacement for NGUI's UIDragPanelContents, written from its callers in src/: hands presses, drags and scrolls on an item to its draggable panel.
using UnityEngine;

public class UIDragPanelContents : MonoBehaviour
{
	public UIDraggablePanel draggablePanel;

	void Start() { if (draggablePanel == null) draggablePanel = GetComponentInParent<UIDraggablePanel>(); }

	void OnPress(bool pressed) { if (enabled && draggablePanel != null) draggablePanel.Press(pressed); }

	void OnDrag(Vector2 delta) { if (enabled && draggablePanel != null) draggablePanel.Drag(); }

	void OnScroll(float delta) { if (enabled && draggablePanel != null) draggablePanel.Scroll(delta); }
}
