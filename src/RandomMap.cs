using UnityEngine;

/// <summary>
/// Background of a dungeon stage: StartMapCreator puts one of m_objMaps under this object, picked
/// at random with the stage number as seed, so a stage always gets the same map.
/// </summary>
public class RandomMap : MonoBehaviour {
	public GameObject[] m_objMaps;

	public void StartMapCreator(int _nStage)
	{
		if (m_objMaps == null || m_objMaps.Length == 0)
			return;

		GameObject _objMap = m_objMaps[new System.Random(_nStage).Next(m_objMaps.Length)];
		if (_objMap != null)
		{
			_objMap = Instantiate(_objMap, transform.position, _objMap.transform.rotation) as GameObject;
			_objMap.transform.parent = transform;
		}
	}
}
