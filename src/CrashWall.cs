/*
 * Reacts to physics collisions against this wall. A player collider triggers the player's
 * crash-into-wall animation once. A bullet collider spawns its hit particle at the contact point
 * and is ended according to its bullet type. Each collision handles only the first contact that
 * carries a Player or Bullet tag.
 */
using UnityEngine;
using System;

public class CrashWall : MonoBehaviour {

    /// <summary>
    /// Set on the first player hit and never cleared here, so PlayCrashWall(true) runs at most once
    /// for this wall instance.
    /// </summary>
    private bool m_bCrashPlayer = false;
    void OnCollisionEnter(Collision other)
    {
        foreach( ContactPoint contact in other.contacts )
        {
            if( contact.otherCollider.tag.Equals("Player") )
            {
                if( !m_bCrashPlayer )
                {
                    Debug.Log("Crash Player!!!");
                    m_bCrashPlayer = true;
                    Ani_Player player = contact.otherCollider.GetComponent(typeof(Ani_Player)) as Ani_Player;
                    if( player != null )
                    {
                        player.PlayCrashWall(true);
                    }
                }
                break;
            }
            else if( contact.otherCollider.tag.Equals("Bullet") )
            {
                BaseBullet bullet = contact.otherCollider.GetComponent(typeof(BaseBullet)) as BaseBullet;

                if (bullet != null)
                {
                    if (bullet.m_eType == eBulletType.Character)
                    {
                        bullet.m_bCrash = true;

                        if (bullet.m_objParticle != null)
                        {
                            // The effect takes the contact's x and y but the bullet's own z, and
                            // is parented to the wall so it moves with it.
                            GameObject ef = Instantiate(bullet.m_objParticle, new Vector3(contact.point.x, contact.point.y, contact.otherCollider.transform.position.z), Quaternion.identity) as GameObject;
                            ef.transform.parent = gameObject.transform;
                        }

                        bullet.DestroyNotRoot();
                    }
                    else
                    {
                        if (bullet.m_objParticle != null)
                        {
                            bullet.m_bCrash = true;
                            GameObject ef = Instantiate(bullet.m_objParticle, new Vector3(contact.point.x, contact.point.y, contact.otherCollider.transform.position.z), Quaternion.identity) as GameObject;
                            ef.transform.parent = gameObject.transform;
                        }

                        // Non-character bullets are finished through BulletInfo.CallbackMoveEnd,
                        // except lasers, which skip this call.
                        if (bullet.m_eType != eBulletType.Laser)
                            contact.otherCollider.GetComponent<BulletInfo>().CallbackMoveEnd();
                    }
                }
                break;
            }
        }
    }
}
