/*
 * At Start, picks the high mesh and material outside a game and the low pair in game, as
 * PlayerManager.m_bInGame says, and assigns them as shared assets to this object's MeshFilter and
 * renderer.
 */
using UnityEngine;

public class QualityChanger : MonoBehaviour
{
    public Material m_matHigh;
    public Material m_matLow;

    public Mesh m_meshHigh;
    public Mesh m_meshLow;

    private MeshFilter m_Filter;
    private Mesh m_meshSet;
    private Material m_matSet;

    void Start()
    {
        // Without a PlayerManager nothing is assigned, so the object keeps the mesh and material
        // it was set up with.
        if(PlayerManager.Instance != null)
        {
            if (GetComponent<MeshFilter>() != null)
                m_Filter = GetComponent<MeshFilter>();

            if (!PlayerManager.Instance.m_bInGame)
            {
                m_meshSet = m_meshHigh;
                m_matSet = m_matHigh;
            }
            else
            {
                m_meshSet = m_meshLow;
                m_matSet = m_matLow;
            }

            if (m_Filter != null)
                m_Filter.sharedMesh = m_meshSet;

            if(renderer != null)
                renderer.sharedMaterial = m_matSet;
        }

    }
}
