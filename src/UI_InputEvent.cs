using UnityEngine;

public enum eInputState
{
	NONE,
	DOWN,
	MOVE,
	UP,
}

/// <summary>
/// The state and position of the first touch, or of the left mouse button when nothing touches.
/// </summary>
public class UI_InputEvent
{
	public eInputState checkState()
	{
		if (Input.touchCount > 0)
		{
			switch (Input.GetTouch(0).phase)
			{
				case TouchPhase.Began:
					return eInputState.DOWN;
				case TouchPhase.Ended:
				case TouchPhase.Canceled:
					return eInputState.UP;
				default:
					return eInputState.MOVE;
			}
		}

		if (Input.GetMouseButtonDown(0))
			return eInputState.DOWN;
		if (Input.GetMouseButtonUp(0))
			return eInputState.UP;
		if (Input.GetMouseButton(0))
			return eInputState.MOVE;

		return eInputState.NONE;
	}

	public Vector3 InputPosition()
	{
		if (Input.touchCount > 0)
			return Input.GetTouch(0).position;

		return Input.mousePosition;
	}
}
