/*
 * On the first click only, it reinitializes globals, forces garbage collection, unloads unused
 * assets and starts loading scene 1.
 */
using UnityEngine;

public class Test_Title : MonoBehaviour {

	private bool _m_bAction = false;

	void OnClick() { 
		if(_m_bAction == false) {
			_m_bAction = true;
			GlobalDefine.GameInit();
			System.GC.Collect();
			Resources.UnloadUnusedAssets();
			Application.LoadLevelAsync(1); 
		}
	}
}
