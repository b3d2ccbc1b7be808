/*
 * Counts a player's pass through this trigger against map m_nMapId, records the current distance
 * and score, and may complete that map's mission.
 */
using UnityEngine;

public class MapCheckPoint : MonoBehaviour {

	public int m_nMapId;

	bool m_bCheck;

	Mission _mission;

	void OnTriggerEnter(Collider other){


		if(!m_bCheck && other.tag.Equals("Player")){
	
			if(MapManager.Instance == null)
				return ;

			MapManager.Instance.AddCount(m_nMapId);
	
			// update record
			MapManager.Instance.UpdateRecord(m_nMapId, (int)GameManager.GetDistance, GameManager.GetScore);
			// update mission
			if(MissionManager.Instance != null){	
				_mission = MissionManager.Instance.m_listTotal.Find(mission => mission._index == m_nMapId && mission._type == MissionType.Map);
								
				if(_mission == null){
					m_bCheck = true;
					return ;
				}
				
				// The mission's value is the required pass count, and AddCount already ran above,
				// so this pass counts toward it.
				if(!_mission._bComplete && _mission._value <= MapManager.Instance.m_Maps[m_nMapId]._nCount){				
					_mission.MissionComplete();
				}

			}

			// Once this is set, later player entries are ignored.
			m_bCheck = true;
		}
	}
}
