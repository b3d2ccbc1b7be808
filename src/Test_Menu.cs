/*
 * Draws immediate-mode GUI arrow buttons that load the previous or next scene by build index,
 * wrapping at both ends. Start records the current index and the scene count. Each OnGUI pass
 * draws the left button at the configured position and mirrors the right one from the screen's
 * right edge, using textures when assigned and text arrows otherwise.
 */
using UnityEngine;

public class Test_Menu : MonoBehaviour {

	public float m_dwWidth;
	public float m_dwHeight;
	public float m_dwPositionX;
	public float m_dwPositionY;
	public Texture m_texLeft;
	public Texture m_texRight;
	
	int m_nSceneNumber = 0;
	int m_nSceneCount = 0;

	// Use this for initialization
	void Start () {
		m_nSceneNumber = Application.loadedLevel;
		m_nSceneCount = Application.levelCount;
	}
	
	void OnGUI()
	{
		if(m_texLeft != null)
		{
			if(GUI.Button(new Rect(m_dwPositionX, m_dwPositionY, m_dwWidth, m_dwHeight), m_texLeft, GUIStyle.none))
			{
				// Wraps backward: from scene 0 with 5 scenes, the left button loads index 4.
				if(m_nSceneNumber <= 0)
				{
					Application.LoadLevelAsync(m_nSceneCount - 1);
				}
				else
				{
					Application.LoadLevelAsync(m_nSceneNumber - 1);
				}
			}
		}
		else 
		{
			if(GUI.Button(new Rect(m_dwPositionX, m_dwPositionY, m_dwWidth, m_dwHeight), "<<"))
			{
				if(m_nSceneNumber <= 0)
				{
					Application.LoadLevelAsync(m_nSceneCount - 1);
				}
				else
				{
					Application.LoadLevelAsync(m_nSceneNumber - 1);
				}
			}
		}
		
		if(m_texRight != null)
		{
			// Measured from the right edge: a screen 800 wide, button 100 and offset 10 give x
			// 690.
			if(GUI.Button(new Rect(Screen.width - m_dwWidth - m_dwPositionX, m_dwPositionY, m_dwWidth, m_dwHeight), m_texRight, GUIStyle.none))
			{
				// From the last index, the right button wraps to scene 0.
				if(m_nSceneNumber >= m_nSceneCount - 1)
				{
					Application.LoadLevelAsync(0);
				}
				else
				{
					Application.LoadLevelAsync(m_nSceneNumber + 1);
				}
			}
		}
		else
		{
			if(GUI.Button(new Rect(Screen.width - m_dwWidth - m_dwPositionX, m_dwPositionY, m_dwWidth, m_dwHeight), ">>"))
			{
				if(m_nSceneNumber >= m_nSceneCount - 1)
				{
					Application.LoadLevelAsync(0);
				}
				else
				{
					Application.LoadLevelAsync(m_nSceneNumber + 1);
				}
			}
		}
	}
}
