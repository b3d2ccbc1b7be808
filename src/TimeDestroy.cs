using UnityEngine;

public class TimeDestroy : MonoBehaviour {

	public bool		m_bUseDelay = false;		// 지연시간을 씁니다.
	public float	m_dwDelay = 0.0f;			// 지연시간

	// Use this for initialization
	void Start ()
	{
		if (m_bUseDelay)
		{
			// Invoke looks the method up by name, so renaming DestroySelf breaks this.
			Invoke( "DestroySelf", m_dwDelay);
		}
	}

	// 객체를 삭제한다.
	public void DestroySelf()
	{
		Destroy( this.gameObject );
	}
}
