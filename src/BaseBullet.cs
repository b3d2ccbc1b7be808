/*
 * Per-bullet settings plus two teardown methods. Both first stop iTween on this object, then
 * destroy either the whole root hierarchy or only this object.
 */
using UnityEngine;

public class BaseBullet : MonoBehaviour {
    public eBulletType m_eType;

    public GameObject  m_objParticle;
    public GameObject m_objExplosion;

    public AudioClip m_audioClip;

    public float m_dwPower = 1.0f;
    public float m_dwSpeed = 1.0f;
    public float m_dwDistance = 100f;
    [System.NonSerialized]
    public bool m_bCrash = false;
    public bool isEnemy = true;

    public virtual void DestroySelf()
    {
        iTween.Stop(gameObject);
        // Destroys the topmost ancestor, so a bullet nested under a parent takes that whole
        // hierarchy with it.
        Destroy(this.transform.root.gameObject);
    }

    public virtual void DestroyNotRoot()
    {
        iTween.Stop(gameObject);
        Destroy(this.gameObject);
    }
}
