/*
 * Moves this GameObject with iTween, either to m_vAmount as a position or by m_vAmount as an
 * offset, on Start when m_bPlayAuto is set. It also plays an optional clip through SoundManager.
 */
using UnityEngine;

public class ObjectMove : MonoBehaviour {
	
    public Vector3 m_vAmount = Vector3.zero;
	public float m_dwDelay;
	public float m_dwDuration = 1.0f;
    public iTween.EaseType m_eType;
	
	public bool m_bMoveBy;
	public bool m_bLocal;
	public bool m_bPlayAuto;

	void Start () {
		if(m_bPlayAuto)
			MoveObject();
	}

	public void MoveObject()
	{
		// Invoke uses the same delay as the tween, so the sound starts when the movement starts.
		Invoke("PlaySound", m_dwDelay);
		
		if(m_bMoveBy == false)
			iTween.MoveTo(gameObject, iTween.Hash("position", m_vAmount, "time",m_dwDuration,
			                                      "delay", m_dwDelay, "islocal", m_bLocal ,"easetype", m_eType));
		else
			iTween.MoveBy(gameObject, iTween.Hash("amount", m_vAmount, "time",m_dwDuration,
			                                      "delay", m_dwDelay, "islocal", m_bLocal ,"easetype", m_eType));
	}
	
	public AudioClip m_audioClip;
	public void PlaySound()
	{
		if(m_audioClip != null)
		{
			SoundManager.Instance.PlayEffectSound(m_audioClip, false);
		}
	}
}
