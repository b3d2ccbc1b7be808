using UnityEngine;

/// <summary>
/// Background of a race: puts the selected map under this object at the start, and the next map
/// each time a background's animation calls ObjectChange, until the last map.
/// </summary>
public class MapController : MonoBehaviour {
	public GameObject[]	m_objMaps;		// 맵 순서대로
	public int			m_nMap = 0;		// 현재 맵

	GameObject			m_objCurrent;

	private static MapController instance = null;
	public static MapController Instance {
		get { return instance; }
	}

	void Awake () {
		instance = this;
		if(MapManager.Instance != null)
			m_nMap = MapManager.Instance.m_nSelectedMapId;
	}

	void Start () {
		MapCreate();
	}

	public void MapCreate() {
		// The first call builds the selected map; every later one moves on to the next map.
		int _next = (m_objCurrent == null) ? m_nMap : m_nMap + 1;
		if(_next < 0 || _next >= m_objMaps.Length || m_objMaps[_next] == null)
			return;

		m_nMap = _next;
		m_objCurrent = Instantiate(m_objMaps[m_nMap], transform.position, m_objMaps[m_nMap].transform.rotation) as GameObject;
		m_objCurrent.transform.parent = transform;

		if(GameManager.Instance != null)
			GameManager.Instance.m_objThisMap = m_objCurrent;
	}

	void OnDestroy() {
		if(instance == this)
			instance = null;
	}
}
