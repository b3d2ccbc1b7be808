/*
 * Each background object sets, when it starts, whether enemies and meteors spawn, using its own
 * delays and patterns. Its animation events also trigger map creation and remove the background.
 * Start needs GameManager.Instance to exist; without it nothing is configured.
 */
using UnityEngine;

public class Ani_Background : MonoBehaviour
{
	public bool isCreateEnemy = true;
	public int[] m_nEnemyPattern;
    public int m_nMeteoNumber = 0;
    public int[] m_nMeteoPattern;
	public bool isCreateMeteo = true;
	public float m_dwEnemyDelay = 1f;
	public float m_dwMeteoDelay = 1f;

    #region unity_func
    void Start()
    {
	    if (GameManager.Instance == null)
			return;

		// A background that disables spawning only calls CreateStop when that controller is
		// creating, so it does not stop a spawner that is already idle.
		if (GameManager.Instance.m_EnemyController != null)
		{
			if (isCreateEnemy)
			{
				GameManager.Instance.m_EnemyController.CreateStart(m_dwEnemyDelay, m_nEnemyPattern);
			}
			else if (GameManager.Instance.m_EnemyController.isCreate)
			{
				GameManager.Instance.m_EnemyController.CreateStop();
			}
		}

		if (GameManager.Instance.m_MeteoController != null)
		{
			if (isCreateMeteo)
	        {
                // MeteoNumber is set before CreateStart so that the meteor run starts with this
                // background's value.
                GameManager.Instance.m_MeteoController.MeteoNumber = m_nMeteoNumber;
	            GameManager.Instance.m_MeteoController.CreateStart(m_dwMeteoDelay, m_nMeteoPattern);
	        }
	        else if (GameManager.Instance.m_MeteoController.isCreate)
	        {
	            GameManager.Instance.m_MeteoController.CreateStop();
	        }
		}
    }
	#endregion
	
	#region animation_call_func
	public void ObjectChange()
	{
        Debug.LogError("Ani_Background MapCreate");
        GameManager.Instance.m_MapController.MapCreate();
	}
	
	void DestroySelf()
	{
		Destroy(this.gameObject);
	}
	#endregion
}
