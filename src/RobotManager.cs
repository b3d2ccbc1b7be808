/*
 * Drives the robot on the hangar floor in an endless loop. It tweens the robot between waypoint
 * transforms, plays a random common clip when each move ends, and waits for that clip before
 * moving on. OnEnable picks the robot index from equipped data, or from a friend's cargo info when
 * m_bFriend is set. Start places the robot at a random waypoint and begins the loop. Touches pause
 * the current move for a touch clip; CheckAnimation then resumes the paused tween or starts the
 * next move.
 */
using UnityEngine;
using System.Collections;

public class RobotManager : MonoBehaviour
{
	public string m_strGroupName = "Robot";
	public GameObject m_objRobots;
	public RobotInfo m_RobotInfo;

	public Transform[] m_trsPosition;
	public AnimationClip[] m_Move;
	public AnimationClip[] m_Common;
	public AnimationClip[] m_Touch;
	public float m_dwMoveTime = 2.0f; 
	public int[] m_nAnimationRange;

	private int m_nStartIndex = 0;
	private int m_nSelectIndex = 0;
	private int m_nSelectAnimation = 0;
	private int m_nRandomNum = 0;
	private Hashtable m_hashMove = new Hashtable();
	private bool m_bAnimation = false;
	private Animation m_animation;

	public int m_nSelected = 0;
	public bool m_bFriend = false;
	public static RobotManager instance = null;

	public bool m_bShop = false;

	public GameObject m_NormalPreview;
	public GameObject m_Airplane;

	#region unity_func
	void Awake()
	{
		// The static instance is what RobotInfo uses to forward touches, so the last RobotManager
		// to wake receives them.
		instance = this;
	}

	void OnEnable()
	{
		if (m_bShop)
		{
			if (m_NormalPreview != null)
				m_NormalPreview.SetActive(false);
			if (m_Airplane != null)
				m_Airplane.SetActive(false);
		}

		if (!m_bFriend)
		{
			if (m_RobotInfo != null)
			{
				if (DataManager.Instance != null)
				{
					BaseEquipment _robot = DataManager.Instance.GetEquipedItemWithGroup(m_strGroupName, true);
					
					if (_robot != null)
					{
						// FindIndex returns -1 when no mesh entry has that name; that robot shows
						// as the first one.
						m_RobotInfo.m_nSelected = Mathf.Max(0, m_RobotInfo.m_MeshList.FindIndex(a => a._Name.Equals(_robot._Name)));
					}
					else
					{
						m_RobotInfo.m_nSelected = 0;
					}
				}
				
				m_nSelected = m_RobotInfo.m_nSelected;
			}
			else
			{
				m_nSelected = 0;
			}
		}
		else
		{
			// Cargo slots 6 to 9 map to robot indexes 1 to 4: a slot holding 2 at index 8 selects
			// robot 3. When several slots match, the last one wins.
			for (int i=6; i<10; ++i)
			{
				if (i > FriendHangarInfo.Instance.m_nCargoInfo.Length-1)
					break;

				if (FriendHangarInfo.Instance.m_nCargoInfo[i] == 2)
				{
					m_nSelected = i-5;
					m_RobotInfo.m_nSelected = m_nSelected;
					Debug.LogWarning("Index : " + i + ", robot id : " + m_nSelected);
				}
			}
		}
	}

	void OnDisable()
	{
		
	}
	
	// Use this for initialization
	void Start()
	{
		CreateRobot(m_nSelected);
	}
	#endregion

	public void Preview(string robotName)
	{
		if (m_RobotInfo != null)
		{
			m_RobotInfo.m_nSelected = Mathf.Max(0, m_RobotInfo.m_MeshList.FindIndex(a => a._Name.Equals(robotName)));
			m_nSelected = m_RobotInfo.m_nSelected;
		}
		else
		{
			m_nSelected = 0;
		}

		ChangeBot(m_nSelected);
		PlayAnimation();
	}

	public void ChangeBot(int _index)
	{
		if (m_RobotInfo != null)
		{
			Debug.Log("Robot Index : " + _index);
			m_RobotInfo.MeshChange(_index);
		}
	}

	public void CreateRobot(int _index)
	{
		// The start is a uniformly random waypoint; MoveStart then chooses the first destination
		// from it.
		m_nStartIndex = Random.Range(0, m_trsPosition.Length);
		m_nSelectIndex = m_nStartIndex;
		m_objRobots.transform.position = m_trsPosition[m_nStartIndex].position;
		MoveStart();
	}

	private void MoveStart()
	{
		// Waypoint 0 acts as a hub. From the hub the next target is Random.Range(2, Length-1), so
		// with 5 waypoints it is 2 or 3. From waypoint 1 the robot always goes to 2, and from the
		// last waypoint it steps back one. From any other waypoint it goes down one (35%), up one
		// (35%) or to the hub (30%).
		if (m_nSelectIndex != 0)
		{
			m_nRandomNum = Random.Range(0, 100);
			if (m_nSelectIndex == 1)
			{
				m_nSelectIndex++;
			}
			else if (m_nSelectIndex == m_trsPosition.Length-1)
			{
				m_nSelectIndex--;
			}
			else
			{
				if (m_nRandomNum < 35)
				{
					m_nSelectIndex--;
				}
				else if (m_nRandomNum < 70)
				{
					m_nSelectIndex++;
				}
				else
				{
					m_nSelectIndex = 0;
				}
			}
		}
		else
		{
			m_nSelectIndex = Random.Range(2, m_trsPosition.Length-1);
		}

		m_hashMove.Clear();
		if (m_trsPosition.Length > 1)
		{
			m_hashMove.Add("position", m_trsPosition[m_nSelectIndex]);
			m_hashMove.Add("time", m_dwMoveTime);
			m_hashMove.Add("looktarget", m_trsPosition[m_nSelectIndex]);
			m_hashMove.Add("looktime", 1.0f);
			m_hashMove.Add("easetype", iTween.EaseType.linear);
			// When the move finishes, iTween calls PlayAnimation on this object, which continues
			// the loop.
			m_hashMove.Add("oncomplete", "PlayAnimation");
			m_hashMove.Add("oncompletetarget", this.gameObject);
			iTween.MoveTo(m_objRobots, m_hashMove);
		}
		
		// The walking clip starts together with the tween, so the robot animates while it travels.
		MoveAnimation();
	}

	private void MoveAnimation()
	{
		m_animation = m_objRobots.GetComponentInChildren<Animation>();
		if (m_animation == null)
			return;
		
		m_nSelectAnimation = Random.Range(0, m_Move.Length);
		if (m_animation.GetClip(m_Move[m_nSelectAnimation].name) == null)
		{
			m_animation.AddClip(m_Move[m_nSelectAnimation], m_Move[m_nSelectAnimation].name);
		}
		
		m_animation.Play(m_Move[m_nSelectAnimation].name);
	}

	private void PlayAnimation()
	{
		m_animation = m_objRobots.GetComponentInChildren<Animation>();
		if (m_animation == null)
		{
			MoveStart();
			return;
		}
		
		if (m_animation.isPlaying)
		{
			m_animation.Stop();
		}
		// The move tween is paused rather than stopped, so CheckAnimation can resume it after the
		// clip.
		iTween.Pause(m_objRobots);

		// m_nAnimationRange holds, per robot index, how many leading entries of m_Common that
		// robot may use; a value of 3 picks from clips 0 to 2.
		m_nSelectAnimation = Random.Range(0, m_nAnimationRange[m_RobotInfo.m_nSelected]);
		if (m_animation.GetClip(m_Common[m_nSelectAnimation].name) == null)
		{
			m_animation.AddClip(m_Common[m_nSelectAnimation], m_Common[m_nSelectAnimation].name);
		}
		m_animation.Play(m_Common[m_nSelectAnimation].name);
		
		StartCoroutine(CheckAnimation(m_animation));
	}

	public void TouchAnimation()
	{
		// m_bAnimation is set once a touch clip starts and cleared in CheckAnimation, so touches
		// during a touch clip are ignored.
		if (!m_bAnimation)
		{
			m_animation = m_objRobots.GetComponentInChildren<Animation>();
			if (m_animation == null)
			{
				MoveStart();
				return;
			}
			
			if (m_animation.isPlaying)
			{
				m_animation.Stop();
				m_animation.Rewind();
			}
			iTween.Pause(m_objRobots);
			
			m_nSelectAnimation = Random.Range(0, m_Touch.Length);
			if (m_animation.GetClip(m_Touch[m_nSelectAnimation].name) == null)
			{
				m_animation.AddClip(m_Touch[m_nSelectAnimation], m_Touch[m_nSelectAnimation].name);
			}
			m_animation.Play(m_Touch[m_nSelectAnimation].name);
			m_bAnimation = true;
			
			StartCoroutine(CheckAnimation(m_animation));
		}
	}

	private iTween _tweenTmp;
	/// <summary>
	/// Polls every frame until the clip stops or the Animation component is gone.
	/// </summary>
	IEnumerator CheckAnimation(Animation _ani)
	{
		while (true)
		{
			if (_ani == null)
				break;
			
			if (!_ani.isPlaying)
				break;
			
			yield return null;
		}

		m_bAnimation = false;

		_tweenTmp = m_objRobots.GetComponent<iTween>();
		// A robot that still has a running tween was paused mid-move and resumes that move. With
		// no iTween component on it, a new move starts instead.
		if (_tweenTmp != null)
		{
			if (_tweenTmp.isRunning)
			{
				iTween.Resume(m_objRobots);
			}
		}
		else
		{
			MoveStart();
		}

		yield return null;
	}
}
