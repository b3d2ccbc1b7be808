/*
 * Starts a set of iTween moves or rotations the first time an object tagged Player enters this
 * trigger. Each MoveInfo entry in m_MoveTarget gets its own tween, built from its time, delay,
 * ease and loop settings. Its _amount is scaled by a random sign of +1 or -1, and an optional clip
 * plays after the same delay.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class MoveGroup_Trigger : MonoBehaviour
{

	public enum eMoveType
	{
		None,		
		MoveTo,
		MoveBy,
		RotateTo,
		RotateBy,
	}
	
	[System.Serializable]
	public class MoveInfo
	{
		public GameObject _Object;
		public eMoveType _type = eMoveType.None;
		public Vector3 _amount;
		public float _delay = 0f;
		public float _time = 0f;
		public iTween.LoopType _LoopType = iTween.LoopType.none;
		public iTween.EaseType _EaseType = iTween.EaseType.linear;
		public AudioClip _clip;
	}

	public List<MoveInfo> m_MoveTarget;
	public bool m_bRandomMove = false;
	
	/// <summary>
	/// Set on the first Player entry, so later entries do not restart the tweens.
	/// </summary>
	bool _bStart = false;
	/// <summary>
	/// Sign applied to each _amount. All entries share it unless m_bRandomMove rerolls it per
	/// entry.
	/// </summary>
	int _nDirection = 0;
	Hashtable _hash = new Hashtable();
	
	void OnTriggerEnter(Collider other){
		if(other.tag.Equals("Player")){
			if(!_bStart){
				_bStart = true;
				MoveStart();
			}
		}
	}

	public void MoveStart()
	{
		// Without random move, one sign is drawn here, so every entry goes the same way, for
		// example all by -_amount.
		if(!m_bRandomMove)
			_nDirection = UnityEngine.Random.Range(0,2) == 1? 1 : -1;

		for ( int i = 0 ; i < m_MoveTarget.Count ; ++i)
		{
			// Cleared on each pass because Hashtable.Add throws on a key that is already present.
			_hash.Clear();
			
			if(m_bRandomMove)
				_nDirection =UnityEngine.Random.Range(0,2) == 1? 1 : -1;
			
			_hash.Add("time", m_MoveTarget[i]._time);
			_hash.Add("delay", m_MoveTarget[i]._delay);
			_hash.Add("easetype", m_MoveTarget[i]._EaseType);
			_hash.Add("looptype", m_MoveTarget[i]._LoopType);			
			
			switch(m_MoveTarget[i]._type)
			{
			case eMoveType.MoveTo:
				_hash.Add("position", m_MoveTarget[i]._amount * _nDirection);
				iTween.MoveTo(m_MoveTarget[i]._Object, _hash);
				break;
			case eMoveType.MoveBy:
				_hash.Add("amount", m_MoveTarget[i]._amount * _nDirection);
				iTween.MoveBy(m_MoveTarget[i]._Object, _hash);
				break;
			case eMoveType.RotateTo:
				_hash.Add("rotation", m_MoveTarget[i]._amount * _nDirection);
				iTween.RotateTo(m_MoveTarget[i]._Object, _hash);
				break;
			case eMoveType.RotateBy:
				_hash.Add("amount", m_MoveTarget[i]._amount * _nDirection);
				iTween.RotateBy(m_MoveTarget[i]._Object, _hash);
				break;
			}

			// Runs even for type None, which starts no tween.
			if(m_MoveTarget[i]._clip != null)
				StartCoroutine(PlaySound(m_MoveTarget[i]._clip,m_MoveTarget[i]._delay));
		}
	}
	
	public IEnumerator PlaySound(AudioClip _clip, float _delay)
	{
		yield return new WaitForSeconds(_delay);
		SoundManager.Instance.PlayEffectSound(_clip, false);
	}
}
