/*
 * Turns on the game manager's fever effect object the first time a collider tagged Player enters
 * this trigger.
 */
using UnityEngine;

public class FeverTrigger : MonoBehaviour
{
    bool isTriggerOn = false;

    void OnTriggerEnter(Collider _other)
    {
        if (isTriggerOn == false)
        {
            if (_other.tag.Equals("Player"))
            {
                // The flag is set before the manager check, so even if no effect exists, later
                // entries do nothing.
                isTriggerOn = true;

                //피버 타임
                if (GameManager.Instance != null && GameManager.Instance.m_objFeverEffect != null)
                {
                    GameManager.Instance.m_objFeverEffect.SetActive(true);
                }
            }
        }
    }
}
