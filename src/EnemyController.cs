using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Keeps creating enemy groups by pattern while isCreate is set; the enemy counterpart of
/// MeteoController.
/// </summary>
[AddComponentMenu("MyScripts/Managers/EnemyController")]
public class EnemyController : MonoBehaviour
{
	[System.Serializable]
	public class EnemyPattern
	{
		public string Name;						//패턴 이름
		public GameObject[] Enemies;			//차례로 생성할 적
		public Vector3 StartPosition = Vector3.zero;	//생성 위치
		public Vector3 BetweenDistance = Vector3.zero;	//적의 간격
		public float DefaultDelay = 0.5f;		//적 사이 최소 딜레이
		public float MaxDelay = 1.0f;			//적 사이 최대 딜레이
	}

	public List<EnemyPattern> Patterns;

	public float m_dwStartDelay = 2.0f;
	private float m_dwDelay = 1.0f;

	public bool isCreate = false;	//생성중인지 판별
	private int[] m_nPattern;
	private bool isInit = false;
	private bool isReset = false;

	private IEnumerator StartEvent()
	{
		isCreate = true;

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

		while (isCreate)
		{
			yield return StartCoroutine(CreateEnemy(m_nPattern));
			yield return new WaitForSeconds(m_dwDelay);
		}
	}

	public void CreateStop()
	{
		StopAllCoroutines();
		isCreate = false;
	}

	/// <summary>
	/// Starts again after _delay with the patterns of the last start (after a boss).
	/// </summary>
	public void CreateStart(float _delay)
	{
		isReset = true;
		m_dwDelay = _delay;

		if (!isCreate)
		{
			StartCoroutine("StartEvent");
		}
	}

	/// <summary>
	/// An empty or null pattern list means every pattern.
	/// </summary>
	public void CreateStart(float _delay, int[] _nPattern)
	{
		m_dwDelay = _delay;
		m_nPattern = (_nPattern != null && _nPattern.Length > 0) ? _nPattern : MyUtils.GetIndexArray(Patterns);

		if (!isCreate)
		{
			StartCoroutine("StartEvent");
		}
	}

	private IEnumerator CreateEnemy(int[] _patterns)
	{
		if (Patterns == null || Patterns.Count == 0)
		{
			yield break;
		}

		if (_patterns == null || _patterns.Length == 0)
		{
			_patterns = MyUtils.GetIndexArray(Patterns);
		}

		int _patternNumber = Mathf.Clamp(_patterns[Random.Range(0, _patterns.Length)], 0, Patterns.Count - 1);
		EnemyPattern _pattern = Patterns[_patternNumber];

		for (int i = 0; _pattern.Enemies != null && i < _pattern.Enemies.Length; i++)
		{
			yield return new WaitForSeconds(Random.Range(_pattern.DefaultDelay, _pattern.MaxDelay));

			if (_pattern.Enemies[i] == null)	continue;

			GameObject _objTmp = Instantiate(_pattern.Enemies[i], _pattern.StartPosition + i * _pattern.BetweenDistance, _pattern.Enemies[i].transform.rotation) as GameObject;
			_objTmp.transform.parent = this.transform;
		}
	}
}
