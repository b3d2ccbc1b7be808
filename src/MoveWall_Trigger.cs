/*
 * Moves or rotates a random selection of distinct walls with iTween the first time an object
 * tagged Player enters this trigger. Start shuffles the wall indices once. The trigger then gives
 * each of the first m_nMoveCount shuffled walls its own random delay. After that delay,
 * MoveWithDelay schedules the sound and starts one tween using the shared type, ease and
 * m_vMoveSize.
 */
using UnityEngine;
using System.Collections;

public class MoveWall_Trigger : MonoBehaviour {

	public enum eMoveType {
		None,		
		MoveTo,
		MoveBy,
		RotateTo,
		RotateBy,
	}

	public GameObject[] m_objWalls;
	public eMoveType m_eMoveType = eMoveType.MoveBy;
	public iTween.EaseType m_eEaseType;
	/// <summary>
	/// Passed to iTween as the tween's time, so a larger value gives a slower move.
	/// </summary>
	public float m_dwMoveSpeed = 5f;
	
	public int m_nMoveCount = 1;
	public float m_dwMinDelay = 0;
	public float m_dwMaxDelay = 1f;
	public Vector3 m_vMoveSize;
	public AudioClip m_audioClip = null;
	/// <summary>
	/// Seconds after a wall's own delay ends before its sound plays.
	/// </summary>
	public float m_dwAudioDelay = 0;
	
	private int[] m_nRandom;
	private bool m_bPlay;
	private float m_dwDelay;
	
	void Start() {
		if(collider != null){
			collider.isTrigger = true;
		}
		
		// Keeps the trigger loop within the shuffled index array.
		if(m_nMoveCount > m_objWalls.Length) {
			m_nMoveCount = m_objWalls.Length;
		}
		
		if(m_objWalls != null && m_objWalls.Length > 0) {
			int nTemp = m_objWalls.Length;
			m_nRandom = getRandomNumber(nTemp);	
		}
		else {
			Debug.Log("This object is destoryed. becuase Wall object is empty.");
			GameObject.Destroy(this.gameObject);
		}
	}
	
	void OnTriggerEnter(Collider other) {
		if(other.tag.Equals("Player")) {
			if(!m_bPlay) {
				m_bPlay = true;
				for(int i = 0 ; i < m_nMoveCount ; ++i) {
					if(m_objWalls[m_nRandom[i]] != null) {
						// Each wall draws its own delay, and equal bounds give that fixed delay.
						if(m_dwMinDelay != m_dwMaxDelay)
							m_dwDelay = UnityEngine.Random.Range(m_dwMinDelay, m_dwMaxDelay);
						else
							m_dwDelay = m_dwMaxDelay;
						StartCoroutine(MoveWithDelay(m_objWalls[m_nRandom[i]].gameObject, m_vMoveSize, m_dwDelay));
					}	
				}
			}
		}
	}
	
	public IEnumerator MoveWithDelay(GameObject _target, Vector3 amount, float delay) {
		yield return new WaitForSeconds(delay);
		if(_target.animation == null) _target.AddComponent(typeof(Animation));
		// Invoked once for each moved wall, so three walls play the clip three times, even for
		// type None.
		Invoke("PlaySound", m_dwAudioDelay);
		switch(m_eMoveType) {
		case eMoveType.MoveTo:
			// Every wall gets the same vector: a target position for MoveTo, an offset for MoveBy,
			// or Euler angles for the rotations.
			iTween.MoveTo(_target, iTween.Hash("position", amount, "time", m_dwMoveSpeed, "easetype", m_eEaseType));
			break;
		case eMoveType.MoveBy:				
			iTween.MoveBy(_target, iTween.Hash("amount", amount, "time", m_dwMoveSpeed, "easetype", m_eEaseType));
			break;
		case eMoveType.RotateTo:
			iTween.RotateTo(_target, iTween.Hash("rotation", amount, "time", m_dwMoveSpeed, "easetype", m_eEaseType));
			break;
		case eMoveType.RotateBy:
			iTween.RotateBy(_target, iTween.Hash("amount", amount, "time", m_dwMoveSpeed, "easetype", m_eEaseType));
			break;
		}
	}
	
	private void PlaySound() {
		SoundManager.Instance.PlayEffectSound(m_audioClip, false);
	}
	
	/// <summary>
	/// Same shuffle as in the wall animation trigger: a random order of 0..count-1 that uses each
	/// index once.
	/// </summary>
	int[] getRandomNumber(int count) {
	    int max = count;
	    int[] arr = new int[count];
	    int[] temp = new int[count];
	    
	    for(int i=0; i<max; ++i)
	        arr[i] = i;
	 
	    for(int i=0; i<count; ++i)
	    {
	        int n = UnityEngine.Random.Range(0,count)%max;
	 
	        temp[i] = arr[n];
	 
	        --max;
	 
	        for(int nCount=0; nCount<max; ++nCount) {
	            if(n <= nCount){
	                arr[nCount] = arr[nCount+1];
	            }
	        }
	    }
	 
	    return temp;
	}
}
