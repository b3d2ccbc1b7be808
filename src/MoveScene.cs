/*
 * Loads another scene after a delay. The load starts either on its own from Start or when
 * MoveStart is called, and the scene is chosen by build index or by name according to m_eType.
 */
using UnityEngine;
using System;
using System.Collections;

public class MoveScene : MonoBehaviour {

	public enum eType
	{
		Number,
		Name
	}
	public eType m_eType;
	public int SceneNumber = 0;
	public string SceneName = string.Empty;
	public bool isAutoMove = true;
	public float m_dwDelay;
	
	/// <summary>
	/// Set after the first load request, so any later call to GoScene does nothing.
	/// </summary>
	private bool isMoveScene;
	
	// Use this for initialization
	void Start ()
	{
		if(isAutoMove) {
			StartCoroutine("Move");		// 플레이 후 몇초 뒤에 이동
		}
	}

	public void MoveStart()
	{
		StartCoroutine("Move");		// 플레이 후 몇초 뒤에 이동
	}
	
	public IEnumerator Move()
	{
		// Waits m_dwDelay seconds of scaled time; a delay of 0 still defers the load by one frame.
		yield return new WaitForSeconds(m_dwDelay);
		
		GoScene();
	}
	
	public void GoScene()
	{
		if (!isMoveScene) {
			// Collects garbage and unloads unreferenced assets just before the level load.
			System.GC.Collect();
			Resources.UnloadUnusedAssets();
			switch (m_eType) {
			case eType.Number:
				Application.LoadLevel(SceneNumber);
				break;
			case eType.Name:
				Application.LoadLevel(SceneName);
				break;
			}
			isMoveScene = true;	
		}
	}
}
