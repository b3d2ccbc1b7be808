/*
 * Handlers meant to be called from animation events: spawning particles, playing sounds, shaking
 * the main camera and destroying objects. A target set by SetParticleTargetNum or
 * SetParticleTarget stays stored in m_objTarget, so later ShowParticle calls keep spawning there
 * until another target is set. With no target set, the first particle call falls back to this
 * object and keeps it as the target.
 */
using UnityEngine;

public class Ani_Common : MonoBehaviour
{
	#region public_member
	public GameObject[] m_objParticles;
	public GameObject[] m_objParticleTarget;

	public Vector3 m_vCameraShakeSize;
	public float m_dwCameraShakeTime = 0f;
	#endregion
	
	#region private_member
	private GameObject m_objTemp;
	private GameObject m_objTarget;
	#endregion
	
	#region animation_call_func
	private void SetParticleTargetNum(int _targetNum)
	{
		// The index is not range-checked, so an event must pass a slot that exists in
		// m_objParticleTarget.
		if (m_objParticleTarget != null && m_objParticleTarget.Length > 0 && m_objParticleTarget[_targetNum] != null)
		{
			m_objTarget = m_objParticleTarget[_targetNum];
		}
	}

	private void SetParticleTarget(GameObject _target)
	{
		m_objTarget = _target;
	}

	private void GetPositionDebug()
	{
		Debug.Log("Target : " + gameObject.name + ", Position : " + gameObject.gameObject.transform.position);
	}

	private void ShowParticle(int _particleNum)
	{
		if (m_objTarget == null)
		{
			m_objTarget = gameObject;
		}
		if (m_objParticles != null && m_objParticles.Length > 0 && m_objParticles[_particleNum] != null)
		{
			Instantiate(m_objParticles[_particleNum], m_objTarget.transform.position, m_objParticles[_particleNum].transform.rotation);
		}
	}

	private void ShowParticleChild(int _particleNum)
	{
		if (m_objTarget == null)
		{
			m_objTarget = gameObject;
		}
		if (m_objParticles != null && m_objParticles.Length > 0 && m_objParticles[_particleNum] != null)
		{
			// Parenting the spawned particle under this object makes it follow this object and be
			// destroyed along with it.
			m_objTemp = Instantiate(m_objParticles[_particleNum], m_objTarget.transform.position, m_objParticles[_particleNum].transform.rotation) as GameObject;
			m_objTemp.transform.parent = this.transform;
		}
	}
	
	private void PlaySound_Effect(AudioClip clip)
	{
		if (clip != null)
		{
			SoundManager.Instance.PlayEffectSound(clip, false);
		}
	}

	private void MainCameraShake()
	{
		MainCameraShake(m_vCameraShakeSize, m_dwCameraShakeTime);
	}

	private void MainCameraShake(Vector3 _vShake, float _time)
	{
		// Stopping the camera's running tweens first means a new shake replaces an unfinished one
		// instead of stacking with it.
		iTween.Stop(Camera.mainCamera.gameObject);
		iTween.ShakePosition(Camera.mainCamera.gameObject, _vShake, _time);
	}

	private void DestroyTargetObject(GameObject target)
	{
		Destroy(target);
	}
	
	private void DestroyTargetName(string target)
	{
		Destroy(GameObject.Find(target));
	}
	
	private void DestroyTargetTag(string tag)
	{
		Destroy(GameObject.FindGameObjectWithTag(tag));
	}
	
	private void DestroyChildrenAll()
	{
		int _childCount = transform.GetChildCount();
		if (_childCount > 0)
		{
			// Destroy only takes effect at the end of the frame, so every child stays in place and
			// GetChild(i) stays valid for the whole loop.
			for (int i=0; i<_childCount; ++i)
			{
				Destroy(transform.GetChild(i).gameObject);
			}
		}
	}
	
	private void DestroyChildrenName(string name)
	{
		Destroy(transform.FindChild(name).gameObject);
	}
	
	private void DestroyParent()
	{
		Destroy(gameObject.transform.parent.gameObject);
	}
	
	private void DestroySelf()
	{
		Destroy(this.gameObject);
	}
	#endregion
}
