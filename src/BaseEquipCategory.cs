/*
 * Holds one named group of owned equipment with a capacity, and builds the strings that describe
 * it. Items enter only through AddInventory, which stores a clone, so later changes to the source
 * item do not reach the stored copy. GetInvenList, GetCurrentID and GetCurrentParts read the
 * stored items, and the first two feed BaseEquipment.Enchant, which passes them to LoginManager.
 * The current item is the first entry whose state is Equiped.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class BaseEquipCategory
{
    public UIAtlas EquipAtlas;
    public string	Name = "Body";
    public List<BaseEquipment>	Equipments = new List<BaseEquipment>();
    /// <summary>
    /// Capacity used by AddInventory and CheckMax; the category counts as full once Count reaches
    /// this value.
    /// </summary>
    public int	MaxCount = 10;
    public bool	isHangar = false;

    /// <summary>
    /// Returns the stored clone, or null when the category is full. A clone that is not already
    /// Equiped is marked Purchased, which is why BaseEquipment.Purchase sets Equiped first for
    /// hangar items.
    /// </summary>
    public BaseEquipment AddInventory(BaseEquipment _Equip)
    {
        if(Equipments == null)
        {
            Equipments = new List<BaseEquipment>();
        }
        
        if(Equipments.Count < MaxCount)
        {
            BaseEquipment Temp = _Equip.Clone();
            
            if(Temp.eEquipState != BaseEquipment.EquipState.Equiped)
            { 
                Temp.eEquipState = BaseEquipment.EquipState.Purchased;
            }

            Equipments.Add(Temp);
            return Temp;
        }

        return null;
    }

    public bool CheckMax()
    {
        if(Equipments.Count >= MaxCount)
            return true;
        else
            return false;
    }
    
    public string GetInvenList()
    {
        // Joins each item's GetItemCode followed by ";", so two items give "codeA;codeB;". A null
        // or empty list yields an empty string.
        string _list = string.Empty;

        if(Equipments != null)
        {
            foreach(BaseEquipment _part in Equipments)
            {
                _list += _part.GetItemCode() + ";";
            }
            
            if (!string.IsNullOrEmpty(_list))
                _list.Remove((_list.Length - 2), 1);
        }

        Debug.Log( Name + " Cate -> List : " + _list);
        return _list;
    }

    public string GetCurrentID()
    {
        // Returns "none" when the list is null or no entry is equipped.
        string _id = "none";

        if(Equipments != null)
        {
            foreach(BaseEquipment _part in Equipments)
            {
                if(_part.eEquipState == BaseEquipment.EquipState.Equiped)
                {
                    _id = _part.GetItemCode();
                    break;
                }
            }
        }
        
        Debug.Log(Name + " Current -> ID : " + _id);
        return _id;
    }

    public BaseEquipment GetCurrentParts()
    {
        BaseEquipment _part = null;
            
        if (Equipments != null)
        {
            foreach (BaseEquipment Parts in Equipments)
            {
                if (Parts.eEquipState == BaseEquipment.EquipState.Equiped)
                {
                    _part = Parts;
                    break;
                }
            }
        }

        return _part;
    }
    
    /// <summary>
    /// True when two distinct entries share the same _ID; pairing an entry with itself is skipped
    /// by the Equals check. Assumes Equipments is not null.
    /// </summary>
    public bool CheckSameParts()
    {
        foreach (BaseEquipment first in Equipments)
        {
            foreach (BaseEquipment sec in Equipments)
            {
                if (first.Equals(sec))
                {
                    continue;
                }
                else
                {
                    if (first._ID.Equals(sec._ID))
                    {
                        return true;
                    }
                }
            }
        }

        return false;
    }

    /// <summary>
    /// Deep copy: each item is cloned one by one, while the atlas reference is shared.
    /// </summary>
    public BaseEquipCategory Clone()
    {
        BaseEquipCategory Temp = new BaseEquipCategory();
        Temp.Name = Name;
        Temp.EquipAtlas = EquipAtlas;
        Temp.isHangar = isHangar;
        Temp.MaxCount = MaxCount;

        foreach(BaseEquipment Equip in Equipments)
        {
            Temp.Equipments.Add(Equip.Clone());
        }

        return Temp;
    }
}
