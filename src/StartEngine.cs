/*
 * Spawns engine prefabs for the equipped body by asking DataManager for the item equipped in
 * m_strCategoryName, then instantiating each m_Engine prefab whose body ID equals that item's _ID.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class StartEngine : MonoBehaviour
{
    [Serializable]
    public class EngineInfo
    {
        public string m_strBodyId = string.Empty;           // 車體ID
        public GameObject m_objEngine = null;
    }


    public string m_strCategoryName;                // 車體類別
    public List<EngineInfo> m_Engine;
    public Vector3 m_vPosition;

    public void EngineStart()
    {
        if (DataManager.Instance != null)
        {
            var body = DataManager.Instance.GetEquipedItemWithCategory(m_strCategoryName, false);
            if (body != null)
            {
                foreach (var EngineData in m_Engine)
                {
                    // Every matching entry spawns, so duplicate IDs create several engines, and
                    // entries with no prefab are skipped.
                    if (EngineData.m_strBodyId.Equals(body._ID) && EngineData.m_objEngine != null)
                    {
                        GameObject EngineInstance = Instantiate(EngineData.m_objEngine,
                                m_vPosition, EngineData.m_objEngine.transform.rotation) as GameObject;
                        // The engine keeps its world position m_vPosition after parenting.
                        EngineInstance.transform.parent = gameObject.transform;
                    }
                }
            }
        }
    }
}
