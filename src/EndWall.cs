/*
 * Clears objects that reach this wall: an Enemy is removed via DestroySelf(false), a Meteo is
 * hidden rather than destroyed, and a DropItem is destroyed. Only the first contact with one of
 * these tags is handled, and other tags are ignored.
 */
using UnityEngine;
using System;

public class EndWall : MonoBehaviour {

    void OnCollisionEnter(Collision other)
    {


        foreach (ContactPoint contact in other.contacts)
        {
            if (contact.otherCollider.tag.Equals("Enemy"))
            {
                contact.otherCollider.GetComponent<EnemyInfo>().DestroySelf(false);
                break;
            }
            else if (contact.otherCollider.tag.Equals("Meteo"))
            {
                contact.otherCollider.GetComponent<MeteoInfo>().HideSelf();
                break;
            }
            else if (contact.otherCollider.tag.Equals("DropItem"))
            {
                contact.otherCollider.GetComponent<ItemInfo>().DestroySelf();
                break;
            }
        }
    }
}
