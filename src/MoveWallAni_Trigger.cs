/*
 * Plays one random animation clip on each wall in a random selection of distinct walls, each after
 * its own random delay, the first time an object tagged Player enters this trigger. Start shuffles
 * the wall indices once, and the trigger takes the first m_nMoveCount of that order.
 */
using UnityEngine;
using System.Collections;

public class MoveWallAni_Trigger : MonoBehaviour {
	
	public GameObject_n_AniClips[] m_objWalls;
	public int m_nMoveCount = 1;
	public float m_dwMinDelay = 0;
	public float m_dwMaxDelay = 1f;
	
	private int[] m_nRandom;
	private bool m_bPlay;
	private float m_dwDelay;

	void Start() {
		if(collider != null){
			collider.isTrigger = true;
		}
		
		// Caps the count so the trigger loop stays within the shuffled index array.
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
					if(m_objWalls[m_nRandom[i]].gameObject != null &&
						m_objWalls[m_nRandom[i]].clip != null &&
						m_objWalls[m_nRandom[i]].clip.Length > 0) {
						// A delay is drawn for each wall, and equal bounds give that fixed delay.
						if(m_dwMinDelay != m_dwMaxDelay)
							m_dwDelay = UnityEngine.Random.Range(m_dwMinDelay, m_dwMaxDelay);
						else
							m_dwDelay = m_dwMaxDelay;
						StartCoroutine(PlayAnimationWithDelay(m_objWalls[m_nRandom[i]].gameObject, m_objWalls[m_nRandom[i]].clip[UnityEngine.Random.Range(0,m_objWalls[m_nRandom[i]].clip.Length)], m_dwDelay));
					}	
				}
			}
		}
	}
	
	public IEnumerator PlayAnimationWithDelay(GameObject _target, AnimationClip _clip, float delay) {
		yield return new WaitForSeconds(delay);
		// An Animation component is added when one is missing, so the clip has something to play
		// on.
		if(_target.animation == null) _target.AddComponent(typeof(Animation));
		GlobalDefine.PlayAnimation(_target.animation , _clip);
	}

	
	/// <summary>
	/// Returns a random order of 0..count-1. Each pass picks a slot among the max still unused and
	/// shifts the later ones left over it. For count 3 with n=1 first, arr becomes [0,2,2] with max
	/// 2, so only 0 or 2 remain.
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
