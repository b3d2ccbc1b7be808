/*
 * Holds a slot's equipment type and the positions for its children.
 */
using UnityEngine;


public class EquipSlot : MonoBehaviour
{

    public eEquipType m_eSlotType;
    public Vector3[] m_vChildPosition;


    public EquipSlot()
    {
    }

}
