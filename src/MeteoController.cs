using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using AssemblyCSharp;

[AddComponentMenu("MyScripts/Managers/MeteoController")]
public class MeteoController : MonoBehaviour
{
	[System.Serializable]
	public class MeteoPattern
	{
		public string Name;//패턴 이름
		public int CreateCount = 1;//운석생성 개수
		public Vector3 StartPosition = Vector3.zero;//패턴의 시작점
		public Vector3 BetweenDistance = Vector3.zero;//운석의 간격
		public float DefaultDelay = 1.0f;//운석의 딜레이 타임
		public float MaxDelay = 2.0f;//운석의 최대 딜레이 타임
	}
	
	public bool isTest;
	public float m_dwTestDelay = 1.0f;

	public int m_nTestMeteo;
	public int m_nTestPattern;

	public int m_nSelected;			// 화살표 스크립트에서 변경함. 화살표 적용 순서가 Awake에서 먼저 불림. 
	public List<GameObject> Meteo;	// 생성할 운석을 넣는다.
	public List<MeteoPattern> Patterns;//생성될 운석의 패턴들을 넣는다.

	public Vector3 m_vMinPosition;//운석이 생성될 최소 범위
	public Vector3 m_vMaxPosition;//운석이 생성될 최대 범위

	public float m_dwStartDelay = 2.0f;
	private float m_dwDelay = 1.0f;

	public bool isCreate = false;//생성중인지 판별
	private GameObject m_objTmp;
	private int createCount = 0;//생성횟수 (특수 처리)
	private int[] m_nPattern;

	private bool isInit = false;
	private bool isReset = false;

	void Start()
	{
		if (isTest)
		{
			MeteoNumber = m_nTestMeteo;
			CreateStart(m_dwTestDelay, m_nTestPattern);
		}
	}
	
	/// <summary>
	/// Coroutine that keeps creating meteors
	/// </summary>
	private IEnumerator StartEvent()
	{
		isCreate = true;

		while (true)
		{
		if (isReset)
		{
			isReset = false;
			yield return new WaitForSeconds(m_dwDelay);
		}

		if (!isInit)
		{
			isInit = true;
			yield return new WaitForSeconds(m_dwStartDelay);
		}
		
		//갯수증가
		yield return StartCoroutine(CreateMeteo(m_nPattern));
		createCount++;

		//일정 딜레이 이후 다시 실행 또는 탈출
		yield return new WaitForSeconds(m_dwDelay);
		}
	}

	/// <summary>
	/// Event that is called when stop creating obstacle
	/// </summary>
	public void CreateStop()
	{
		StopAllCoroutines();
		isCreate = false;
	}
	
	/// <summary>
	/// Event that is called when create start
	/// </summary>
	public void CreateStart()
	{
		if (!isCreate)
		{
			StartCoroutine(StartEvent());
		}
	}
	
	/// <summary>
	/// Event that is called when created again
	/// </summary>
	/// <param name="_delay"> Start Delay Time </param>
	public void CreateStart(float _delay)
	{
		isReset = true;
		m_dwDelay = _delay;

		if (!isCreate)
		{
			StartCoroutine("StartEvent");
		}
	}

	public void CreateStart(float _delay, int _nPattern)
	{
		m_dwDelay = _delay;
		if (_nPattern < 0)
		{
			m_nPattern = new int[]{Random.Range(0, Patterns.Count)};
		}
		else if (_nPattern > this.GetPatternCount-1)
		{
			m_nPattern = new int[]{GetPatternCount-1};
		}
		else
		{
			m_nPattern = new int[]{_nPattern};
		}
		
		CreateStart();
	}

	public void CreateStart(float _delay, int[] _nPattern)
	{
		if (_nPattern != null)
		{
			if (_nPattern.Length > 0)
			{
				m_dwDelay = _delay;
				m_nPattern = _nPattern;
				CreateStart();
			}
			else
			{
				m_dwDelay = _delay;
				m_nPattern = MyUtils.GetIndexArray(Patterns);
				CreateStart();
			}
		}
		else
		{
			m_dwDelay = _delay;
			m_nPattern = MyUtils.GetIndexArray(Patterns);
			CreateStart();
		}
	}
	
	
	/// <summary>
	/// Gets the pattern count.
	/// </summary>
	/// <value>The pattern count.</value>
	public int GetPatternCount
	{
		get 
		{	
			if( Patterns == null) 
				return -1;
		
			return Patterns.Count;
		}
	}
	
	
	
	
	//무작위로 운석을 생성한다.
	private IEnumerator CreateMeteo( int[] _patterns)
	{
#if UNITY_EDITOR
		Debug.Log("- _nMeteo : "+MeteoNumber);
#endif
		
		if (_patterns == null)
		{
#if UNITY_EDITOR
			Debug.Log("- No Pattern return");
#endif
			_patterns = MyUtils.GetIndexArray(Patterns);
		}

		int _patternNumber = _patterns[Random.Range(0, _patterns.Length)];

		if (_patternNumber > GetPatternCount-1)
		{
			_patternNumber = GetPatternCount-1;
		}
		else if (_patternNumber < 0)
		{
			_patternNumber = Random.Range(0, Patterns.Count);
		}
		//운석이 생성될 수 있는 최대 갯수를 구하고
		int _MaxCount = (int)((m_vMaxPosition.x-m_vMinPosition.x)/Patterns[_patternNumber].BetweenDistance.x);
		
		//운석이 생성될 장소를 랜덤으로 추출
		int[] _RndIndex = MyUtils.RandomNumbers(0, _MaxCount, Patterns[_patternNumber].CreateCount);
		
		if(Patterns != null && Patterns.Count > _patternNumber)
		{
			//패턴에 적힌 갯수만큼 겹치지 않는 위치에 운석 생성 이벤트 실행
			for(int i=0; i<Patterns[_patternNumber].CreateCount; i++)
			{
				yield return new WaitForSeconds(Random.Range(Patterns[_patternNumber].DefaultDelay, Patterns[_patternNumber].MaxDelay));
				
				
				m_objTmp = Instantiate(Meteo[m_nSelected], 
			                   Patterns[_patternNumber].StartPosition+_RndIndex[i]*Patterns[_patternNumber].BetweenDistance, 
			                   Meteo[m_nSelected].transform.rotation) as GameObject;

				m_objTmp.transform.parent = this.transform;
				
			}
		}
		yield return null;
	}
	
	public int MeteoNumber
	{
		get {return m_nSelected;}
		set {m_nSelected = value;}
	}	
}
