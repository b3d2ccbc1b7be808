/*
 * Keeps one fighter under this object, spawning Fighters[0] at its position whenever it has no
 * children, and clears GlobalDefine.g_bGameControl once the child exists.
 */
using UnityEngine;

public class CreateFighter : MonoBehaviour
{
	public GameObject[]	Fighters;
	
	private GameObject Fighter;
	private bool		m_bFighterAlive = true;
	/// <summary>
	/// Starting at 1 lets the first empty frame spawn at once; later respawns wait just over a
	/// second.
	/// </summary>
	private float		m_dwCreateDelay = 1.0f;
	
	void Start ()
	{
	}
	
	void Update ()
	{
		if(transform.childCount < 1)
		{
			m_dwCreateDelay += Time.deltaTime;
			if(m_dwCreateDelay > 1.0f)
			{
				m_dwCreateDelay = 0f;
				// The flag stays false from the spawn until the child is seen, which blocks a
				// second spawn.
				if(m_bFighterAlive)
				{
					m_bFighterAlive = false;
					
					Fighter = Instantiate(Fighters[0], transform.position, Quaternion.identity) as GameObject;
					Fighter.transform.parent = transform;
				}
			}
		}
		else
		{
			if(!m_bFighterAlive)
			{
				m_bFighterAlive = true;
				GlobalDefine.g_bGameControl = false;
			}	
		}	
	}
}
