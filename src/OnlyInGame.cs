/*
 * On Awake, destroys its GameObject when PlayerManager's m_bInGame differs from !m_bNotGame; with
 * no PlayerManager, the object survives only if m_bNotGame is true.
 */
using UnityEngine;

public class OnlyInGame : MonoBehaviour
{
    public bool m_bNotGame = false;

    void Awake()
    {
        if(PlayerManager.Instance != null)
        {
            if (!m_bNotGame)
            {
                if (!PlayerManager.Instance.m_bInGame)
                    Destroy(gameObject);
            }
            else
            {
                if (PlayerManager.Instance.m_bInGame)
                    Destroy(gameObject);
            }
        }
        else
        {
            if (!m_bNotGame)
                Destroy(gameObject);
        }
    }

}
