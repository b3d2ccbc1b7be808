/*
 * The selectable robot in the hangar view. It swaps the head, body and hand meshes for the
 * selected robot, and a click on it asks RobotManager for a touch animation. GetCoin, usually
 * reached through an animation event, spawns a coin whose size depends on the robot's index. It
 * then asks LoginManager to store the new gold total. A flag blocks further coins until
 * CoinCallback credits the coin locally.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class RobotInfo : MonoBehaviour
{
	#region struct_and_static_member
	[System.Serializable]
	public class RobotMeshs
	{
		public string _Name;
		public Mesh _meshHead;
		public Mesh _meshBody;
		public Mesh _meshHandL;
		public Mesh _meshHandR;
	}
	#endregion
	
	#region public_member	
	public int m_nSelected = 0;

	public Camera MainCamera;
	public MeshFilter m_meshHead;
	public MeshFilter m_meshBody;
	public MeshFilter m_meshHandL;
	public MeshFilter m_meshHandR;

	public GameObject[] m_CoinPrefabs;
	public GameObject[] m_objParticles;

	public List<RobotMeshs> m_MeshList;
	#endregion
	
	#region private_member
	private Ray _ray;
	private RaycastHit _hit;
	private int _nTmp = 0;
	private int _nCoin = 0;
	private GameObject _tmpPrefabs;
	/// <summary>
	/// Coin amounts for coin tiers 0 to 3; a tier indexes both this table and m_CoinPrefabs.
	/// </summary>
	private int[] _nCoinValue = { 1, 2, 5, 10 };
	private bool _bGetCoin = false;
	private int _aniStep = 0;
	private Hashtable _aniHash = new Hashtable();
	#endregion
	
	#region unity_func
	void Start()
	{
		MeshChange(m_nSelected);
	}

	/// <summary>
	/// Only the upper bound is clamped: with 6 mesh entries an index of 9 becomes 5, but a negative
	/// index is passed through unchanged.
	/// </summary>
	public void MeshChange(int _index)
	{
		if (_index > m_MeshList.Count-1)
			_index = m_MeshList.Count-1;

		m_nSelected = _index;

		m_meshHead.mesh = m_MeshList[_index]._meshHead;
		m_meshBody.mesh = m_MeshList[_index]._meshBody;
		m_meshHandL.mesh = m_MeshList[_index]._meshHandL;
		m_meshHandR.mesh = m_MeshList[_index]._meshHandR;
	}

	// Update is called once per frame
	void Update()
	{
		if (MainCamera != null)
		{
			if (Input.GetMouseButtonDown(0))
			{
				_ray = MainCamera.ScreenPointToRay(Input.mousePosition);
				RayCheck(_ray);
			}
		}
	}

	void RayCheck(Ray ray)
	{
		// A touch only counts when the ray hits this robot's own object and the start button state
		// is false.
		if (Physics.Raycast(ray, out _hit, float.PositiveInfinity))
		{
			if (!StartManager.Instance.m_MainMenu.GetStartButtonState)
			{
				if (_hit.transform.gameObject.Equals(this.gameObject))
				{
					RobotManager.instance.TouchAnimation();
				}
			}
		}
	}

	void GetCoin()
	{
		// The flag stays set from here until CoinCallback runs, so only one coin is in progress at
		// a time.
		if (_bGetCoin)
			return;

		_nTmp = m_nSelected;

		// Robot indexes above 4 share the top rule. Random.Range on ints excludes its upper bound.
		// So robot 1 gets tier 0 to 2, robot 2 gets tier 1 to 3 (2, 5 or 10 coins), and robot 3
		// gets tier 2 or 3.
		if (_nTmp > 4)
			_nTmp = 4;

		switch (_nTmp)
		{
			case 0:
				_nCoin = 0;
				break;
			case 1:
				_nCoin = Random.Range(0, 3);
				break;
			case 2:
				_nCoin = Random.Range(1, 4);
				break;
			case 3:
				_nCoin = Random.Range(2, 4);
				break;
			case 4:
				_nCoin = 3;
				break;
			default:
				break;
		}
		
		_bGetCoin = true;

		if (m_CoinPrefabs.Length > 0 && m_CoinPrefabs[_nCoin] != null)
		{
			_tmpPrefabs = Instantiate(m_CoinPrefabs[_nCoin], transform.position, Quaternion.identity) as GameObject;
			_tmpPrefabs.transform.parent = transform.root;
			_tmpPrefabs.transform.localScale = Vector3.one * 0.2f;

			CoinAnimation(_tmpPrefabs);
		}

		if (LoginManager.Instance != null)
		{
			// The sent total is the current GameCoin plus this coin's value. The local balance
			// only changes later, in CoinCallback.
			uint _nID = LoginManager.Instance.setGoldCount(MyUtils.ChangeINT(CashManager.GameCoin+_nCoinValue[_nCoin]));
			LoginManager.Instance.setG(_nID, CoinCallback);
		}
	}

	public void CoinCallback()
	{
		// _nCoin still holds the tier chosen in GetCoin, because no new coin can start before this
		// line clears the flag.
		CashManager.Instance.EarnCoin(_nCoinValue[_nCoin]);

		_bGetCoin = false;
	}

	/// <summary>
	/// Each tween calls this method again when it finishes, passing the same coin, and _aniStep
	/// advances one step per call. The coin rises to local height 7.5, grows while starting an
	/// endless spin, shrinks to zero, and is then destroyed, resetting the step to 0.
	/// </summary>
	void CoinAnimation(GameObject _obj)
	{
		_aniHash.Add("oncomplete", "CoinAnimation");
		_aniHash.Add("oncompletetarget", this.gameObject);
		_aniHash.Add("oncompleteparams", _obj);

		switch (_aniStep)
		{
			case 0:
				_aniHash.Add("position", new Vector3(0f, 7.5f, 0f));
				_aniHash.Add("time", 0.2f);
				_aniHash.Add("islocal", true);
				iTween.MoveTo(_obj, _aniHash);
				_aniStep++;
				break;
			case 1:
				_aniHash.Add("amount", new Vector3(1f, 1f, 1f));
				_aniHash.Add("time", 0.3f);
				_aniHash.Add("islocal", true);
				_aniHash.Add("easetype", iTween.EaseType.linear);
				iTween.ScaleBy(_obj, _aniHash);
				// The spin tween is built from an emptied table, so it carries no completion
				// callback. The step only advances when the scale tween finishes.
				_aniHash.Clear();

				_aniHash.Add("amount", new Vector3(0f, 1f, 0f));
				_aniHash.Add("time", 1f);
				_aniHash.Add("easetype", iTween.EaseType.linear);
				_aniHash.Add("looptype", iTween.LoopType.loop);
				iTween.RotateBy(_obj, _aniHash);
				_aniStep++;
				break;
			case 2:
				_aniHash.Add("scale", new Vector3(0f, 0f, 0f));
				_aniHash.Add("time", 0.2f);
				_aniHash.Add("islocal", true);
				iTween.ScaleTo(_obj, _aniHash);
				_aniStep++;
				break;
			case 3:
				iTween.Stop(_obj);
				DestroyImmediate(_obj);
				_tmpPrefabs = null;
				_aniStep = 0;
				break;
			default:
				break;
		}
		// The shared table is emptied after every call so the next step starts without keys left
		// over from this one.
		_aniHash.Clear();
	}

	void ShowParticle(int _index)
	{
		// An index past the last particle is rejected; an index that is not past the end goes
		// straight to Instantiate.
		if (m_objParticles.Length > 0 && _index > m_objParticles.Length-1)
			return;

		Instantiate(m_objParticles[_index], this.transform.position, transform.parent.rotation);
	}

	void PlaySound(AudioClip _clip)
	{
		if (SoundManager.Instance != null)
		{
			SoundManager.Instance.PlayEffectSound(_clip, false);
		}
	}
	#endregion
}
