/*
 * A beam-like projectile. On start it boosts its inherited power by the character's laser rate,
 * remembers its scale and plays its sound. While cut-scaling is on, the collision callbacks track
 * one wall it is touching, and Update restores the original depth scale whenever no wall is
 * tracked.
 */
using UnityEngine;

public class PowershotInfo : BaseBullet {
	public bool m_bCutScale = false;
	Vector3 m_vCameraPosition;
	
	Vector3 m_vOriginScale;
	bool m_bScaleChange = false;
	GameObject m_objTmpTarget;
	Collision m_collision;

	// Use this for initialization
	void Start () {

		if(MyCharacterManager.Instance != null)
		{
			// Power grows by the rate as a fraction: power 10 with rate 0.2 becomes 12.
			m_dwPower += m_dwPower*MyCharacterManager.Instance.GetAddedLaserPowerRate;
		}

		// Saved so Update can put the z scale back later.
		m_vOriginScale = transform.localScale;	

		if(collider != null)
		{
		}

		if(m_audioClip != null)
		{
			SoundManager.Instance.PlayEffectSound(m_audioClip,false);
		}
	
	}
	
	// Update is called once per frame
	void Update () {
		if(transform.parent != null)
		{
			// Copies the parent's rotation every frame, so the beam turns with whatever it is
			// attached to.
			transform.rotation = transform.parent.rotation;
		}
		

		if(m_bCutScale)
		{
			if(!m_bScaleChange || m_objTmpTarget == null)
			{
				// Only z is reset; x and y keep their current values.
				transform.localScale = new Vector3(transform.localScale.x,transform.localScale.y,m_vOriginScale.z);				
			}
		}
	}
	
	void OnCollisionEnter( Collision other )
	{
		if(m_bCutScale)
		{
			foreach(ContactPoint contact in other.contacts)
			{
				if(contact.otherCollider.tag.Equals("Wall"))
				{
					// Touching a different wall drops the old one so that the new wall can be
					// taken over.
					if(m_objTmpTarget != null && m_objTmpTarget.Equals(contact.otherCollider.gameObject) == false )
					{
						m_objTmpTarget = null;
						m_bScaleChange = false;
					}	
					
					if(m_bScaleChange == false)
					{					
						m_bScaleChange = true;
						m_objTmpTarget = contact.otherCollider.gameObject;
						// Only the first wall contact that takes over is recorded for this
						// collision.
						break;
					}
				}
			}
		}
	}

	void OnCollisionExit( Collision other )
	{
		if(m_bCutScale)
		{
			if(other.collider != null)
			{
				if(other.collider.tag.Equals("Wall"))				
				{
					if(m_bScaleChange == true)
					{
						// Only leaving the tracked wall releases it; leaving any other wall is
						// ignored.
						if(m_objTmpTarget != null && m_objTmpTarget.Equals(other.collider.gameObject) == true )
						{
							m_objTmpTarget = null;
							m_bScaleChange = false;
						}				
					}
				}
			}
		}
	}
}
