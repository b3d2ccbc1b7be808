using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;

public class MyUtils
{
	#region Number
	/// <summary>
	/// 최소값과 최대값을 포함하는 정수형 난수를 생성합니다.
	/// </summary>
	/// <param name="_Min">최소 숫자</param>
	/// <param name="_Max">최대 숫자</param>
	/// <param name="Count">반환 카운트</param>
	public static int[] RandomNumbers(int _Min, int _Max, int Count)
	{
		int[] DebugRate = new int[Count];						// 반환될 임시 난수 리스트
		
		// Max is exclusive here: the pool holds Min..Max-1, so Min 3 and Max 7 gives 3,4,5,6.
		// Count must not exceed Max-Min or Random.Range(0,0) returns 0 and indexing the empty list
		// throws.
		int nCount = _Max - _Min;								// 수
		List<int> _RemainingList = new List<int>();				// 사용할 난수 리스트
		for (int i = 0; i < nCount; i++)
			_RemainingList.Add(i + _Min);
		
		// Each pick is removed from the pool, so the returned values never repeat within one call.
		for (int i = 0; i < Count; i++)
		{
			int _seed = UnityEngine.Random.Range(0, _RemainingList.Count);	// 난수 씨앗
			DebugRate[i] = _RemainingList[_seed];							// 난수 대입
			_RemainingList.RemoveAt(_seed);								// 리스트에서 해당 숫자 목록 제거
		}
		
		return DebugRate;
	}

	/// <summary>
	/// 최소값과 최대값을 포함하는 정수의 난수를 반환
	/// </summary>
	public static int RandomNumber(int _Min, int _Max, int _Remove)
	{
		int nReturn = -1;
		
		// The candidate pool is Min..Max-1, with Remove left out when it falls inside that range.
		int nCount = _Max - _Min;
		List<int> Remaining = new List<int>();
		for (int i = 0; i < nCount; i++)
			if(i + _Min != _Remove)
				Remaining.Add(i + _Min);

		// Either way the pick is drawn from the entries actually left in Remaining.
		if(_Remove < 0){
			return Remaining[UnityEngine.Random.Range(0, Remaining.Count)];
		}
		else{
			return Remaining[UnityEngine.Random.Range(0, Remaining.Count)];
		}
	}

	/// <summary>
	/// 난수를 섞어서 반환 합니다.
	/// </summary>
	/// <param name="_Min">최소 숫자</param>
	/// <param name="_Max">최대 숫자</param>
	/// <param name="Count">반환 카운트</param>
	/// <returns>난수 배열수 만큼의 숫자 반환</returns>
	public static int[] SRandomNumbers(int _Min, int _Max, int Count)
	{
		int[] DebugRate = new int[Count];						// 반환될 임시 난수 리스트
		// The pool is pre-shuffled before the same draw-without-repeat loop as RandomNumbers, so
		// Max is again exclusive and Count must be at most Max-Min.
		int[] arrIndex = ShufflingNumbers(_Min, _Max);
		int nCount = arrIndex.Length;							// 수
		List<int> _RemainingList = new List<int>();				// 사용할 난수 리스트
		for (int i = 0; i < nCount; i++)
			_RemainingList.Add(arrIndex[i]);
		
		for (int i = 0; i < Count; i++)
		{
			int _seed = UnityEngine.Random.Range(0, _RemainingList.Count);	// 난수 씨앗
			DebugRate[i] = _RemainingList[_seed];							// 난수 대입
			_RemainingList.RemoveAt(_seed);								// 리스트에서 해당 숫자 목록 제거
		}
		
		return DebugRate;
	}

	/// <summary>
	/// 출연 확률을 입력 받으면 입력된 출현 확률 테이블을 정의된 순서대로 반환합니다.
	/// </summary>
	/// <param name="Total">불어서 반환될 확률의 최대 수</param>
	/// <param name="Rates">반환될 확률의 순서</param>
	public static int[] SelectRandomNumber(int[] Rates, int Total = 0)
	{
		// Returns null for a null or empty rate table, or when the summed rates are zero or less.
		if (Rates != null && Rates.Length > 0)
		{
			int bExist = -1;			
			int nMaxValue = -1;
			int nTotal = 0;
			// A positive Total fixes the output length; otherwise the length is the sum of Rates,
			// e.g. {5,3,2} gives 10 entries.
			if(Total > 0)	nTotal = Total;
			for (int i = 0; i < Rates.Length; i++)
			{
				if (Rates[i] > nMaxValue)	
					nMaxValue = Rates[i];
				
				if (Total <= 0)
					nTotal += Rates[i];
			}
				
			if (nTotal > 0)
			{
				int[] arrReturn = new int[nTotal];

				for (int _nContainIndex = 0; _nContainIndex < nTotal; ++_nContainIndex)
				{
					// Rejection sampling: a random index is kept when a roll in 0..max-1 is under
					// its rate, so index i is chosen in proportion to Rates[i]. With rates
					// {5,3,2}, index 0 is kept every time and index 2 two times in five. The loop
					// repeats while no index passes, so all rates at zero or below never end.
					do
					{
						bExist = UnityEngine.Random.Range(0, Rates.Length);
					} while (!(UnityEngine.Random.Range(0, nMaxValue) < Rates[bExist]));

					// Entries are indices into Rates, not the rate values.
					arrReturn[_nContainIndex] = bExist;
				}
				
				return arrReturn;
			}
		}

		return null;
	}

	public static void SelectRandomNumberTest(int[] Rates, int Total = 0)
	{
		int[] _info = SelectRandomNumber(Rates, Total);
		if (_info != null)
		{
			Debug.Log("Select Random Number Test");
			for (int i = 0; i < _info.Length; i++)
				Debug.Log(string.Format("Rate {0} : {1}", i, _info[i]));
		}
	}
	
	public static int[] ShufflingNumbers(int _Min, int _Max)
	{
		// Max is exclusive: Min 0 and Max 4 gives 0,1,2,3 before shuffling.
		int[] _numbers = new int[_Max - _Min];
		for(int i = 0; i < _numbers.Length; ++i)
			_numbers[i] = i + _Min;
		
		return ShufflingNumbers(_numbers);
	}

	/// <summary>
	/// The array is shuffled in place and the same instance is returned. Each slot swaps with a
	/// slot at or after it, so orderings are equally likely.
	/// </summary>
	public static int[] ShufflingNumbers(int[] _numbers)
	{
		int _cnt = _numbers.Length;
		for(int i = 0; i < _cnt; ++i)
		{
			int ind = UnityEngine.Random.Range(i, _cnt);
			int temp = _numbers[i];
			
			_numbers[i] = _numbers[ind];
			_numbers[ind] = temp;
		}
		
		return _numbers;
	}
	#endregion
	#region IndexArray
	public static int[] GetIndexArray(System.Collections.IList _list)
	{
		int[] _index = new int[_list.Count];
		for(int i = 0; i < _index.Length; i++){
			_index[i] = i;
		}

		return _index;
	}
	/// <summary>
	/// Returns 0.._nMax-1 without the given indices; duplicates and out-of-range entries in
	/// _arrIndex are ignored. A null _arrIndex throws only when _nMax is positive.
	/// </summary>
	public static int[] GetRemoveIndexArray(int[] _arrIndex, int _nMax)
	{
		List<int> _list = new List<int>();
		for(int i = 0; i < _nMax; ++i)
		{
			_list.Add(i);
		}
		if(_list.Count > 0){
			for(int i = 0; i < _arrIndex.Length; i++){
				_list.Remove(_arrIndex[i]);
			}
		}
		return _list.ToArray();
	}
	public static int[] GetIndexArray(int[] _array)
	{
		int[] _index = new int[_array.Length];
		for(int i = 0; i < _index.Length; i++){
			_index[i] = i;
		}
		
		return _index;
	}
	#endregion

	#region DebugLog
	/// <summary>
	/// These only write to the log inside the editor, so player builds print nothing through them.
	/// </summary>
	public static void Log(string _log){
		if(Application.isEditor)
			Debug.Log (_log);
	}

	public static void LogWarning(string _log){
		if(Application.isEditor)
			Debug.LogWarning (_log);
	}

	public static void LogError(string _log){
		if(Application.isEditor)
			Debug.LogError (_log);
	}
	#endregion

	/// <summary>
	/// 입력된 문자열을 길이별로 개행 합니다.
	/// </summary>
	public static string AutoReturn(string _value, int _count)
	{
		if(_value.Length <= _count){
			return _value;
		}

		StringBuilder _builder = new StringBuilder (_value);
		// One break per full chunk: 25 characters with count 10 gives 2 breaks, after characters
		// 10 and 20.
		int _return = _value.Length / _count;
		for(int i = 0; i < _return; ++i)
		{
			Debug.Log("String Count : "+ _builder.Length + ", Auto Return Start Index : " + ((i+1) * _count + ((i)*2 + -1)) + ", Return Count : " + _return);
			// Each earlier "\n" shifts later positions by one, so the i-th break goes at
			// (i+1)*count+i; for count 10 that is 10, then 21. When the length is an exact
			// multiple, a trailing newline is added.
			_builder = _builder.Insert((i+1)*_count+(i)*1, "\n");
		}

		return _builder.ToString();
	}

	public static ushort ChangeSHORT(int _value){
		// The value is limited to the ushort range before casting, so negatives become 0 and
		// large values are clamped to 32767.
		return ChangeSHORT ((ushort)Math.Max(0, Math.Min(_value, ushort.MaxValue)));
	}
	public static ushort ChangeSHORT(uint _value){
		return ChangeSHORT ((ushort)Math.Min(_value, ushort.MaxValue));
	}
	public static ushort ChangeSHORT(short _value){
		return ChangeSHORT ((ushort)_value);
	}
	/// <summary>
	/// An unsigned value is never below zero, so only the upper clamp to short.MaxValue has any
	/// effect.
	/// </summary>
	public static ushort ChangeSHORT(ushort _value){
		if(_value < 0){
			return 0;
		}
		if(_value > short.MaxValue){
			return 32767;
		}
		return _value;
	}

	public static uint ChangeINT(short _value){
		return ChangeINT ((uint)_value);
	}
	public static uint ChangeINT(ushort _value){
		return ChangeINT ((uint)_value);
	}
	public static uint ChangeINT(int _value){
		// Negatives are raised to 0 before casting to uint, so they do not wrap.
		return ChangeINT ((uint)Math.Max(0, _value));
	}
	public static uint ChangeINT(uint _value){
		if(_value < 0){
			return 0;
		}
		if(_value > int.MaxValue){
			return 2147483647;
		}
		return _value;
	}


	public static string ChangeNumberToAlphabet( string data )
	{
		// Nums and Als are matched by index and must stay the same length and order, or
		// ChangeAlphabetToNumber stops reversing this mapping.
		string[] Nums = { "0", "1", "2", "3", "4", "5", "6", "7", "8", "9", "."};
		string[] Als = { "B", "S", "L", "H", "A", "Z", "K", "D", "X", "E", "O"};
		
		string ret = string.Empty;
		
		if( !string.IsNullOrEmpty(data) )
		{
			for( int i = 0; i < data.Length; i ++ )
			{
				for( int j = 0; j < Nums.Length; j ++ )
				{
					// Characters not in the table are dropped silently.
					if( data[i] == Nums[j][0] )
					{
						ret += Als[j];
						break;
					}
				}
			}
		}
		else
		{
			// Null or empty input maps to the code for "0".
			ret = Als[0];
		}
		
		return ret;
	}
	
	
	public static string ChangeAlphabetToNumber( string data )
	{
		string[] Nums = { "0", "1", "2", "3", "4", "5", "6", "7", "8", "9", "."};
		string[] Als = { "B", "S", "L", "H", "A", "Z", "K", "D", "X", "E", "O"};
		
		string ret = string.Empty;
		
		if( !string.IsNullOrEmpty(data) )
		{
			for( int i = 0; i < data.Length; i ++ )
			{
				for( int j = 0; j < Als.Length; j ++ )
				{
					if( data[i] == Als[j][0] )
					{
						ret += Nums[j];
						break;
					}
				}
			}
		}
		else
		{
			// Null or empty input maps to "0", so encoding an empty string and decoding does not
			// round-trip.
			ret = Nums[0];
		}
		return ret;
	}

	/// <summary>
	/// 입력된 바이트 배열을 플랫폼별로 다르게 반환합니다.
	/// </summary>
	/// <returns>The decoded string.</returns>
	/// <param name="value">Value.</param>
	public static string ConvertEncoding(byte[] value)
	{
		// iOS reads UTF-8 and every other platform reads EUC-KR; the peer must use the same rule,
		// and EncodingToBytes must stay in step with this.
		if (Application.platform == RuntimePlatform.IPhonePlayer) {
			return Encoding.UTF8.GetString (value);
		}
		return Encoding.GetEncoding("EUC-KR").GetString (value);
	}
	/// <summary>
	/// 문자열을 플랫폼별로 다르게 입력된 문자를 바이트로 반환합니다.
	/// </summary>
	/// <returns>The encoded bytes.</returns>
	/// <param name="value">Value.</param>
	public static byte[] EncodingToBytes(string value)
	{
		if (Application.platform == RuntimePlatform.IPhonePlayer) {
			return Encoding.UTF8.GetBytes (value);
		}
		return Encoding.GetEncoding("EUC-KR").GetBytes (value);
	}







	/// <summary>
	/// 메모리 풀
	/// </summary>
	public class MemoryPool : System.IDisposable, System.Collections.IEnumerable
	{
		Item[] table;

		public System.Collections.IEnumerator GetEnumerator()
		{
			// Only items marked active are enumerated, in table order.
			if (table == null)	yield break;
			else
			{
				int count = table.Length;

				for (int i = 0; i < count; ++i)
				{
					Item item = table[i];

					if(item.isActive)
						yield return item.gameObject;
				}
			}
		}
		
		/// <summary>
		/// 메모리 풀 생성
		/// </summary>
		/// <param name="original">프리팹</param>
		/// <param name="count">생성 개수</param>
		public void Create(UnityEngine.Object original, int count, Transform parent = null)
		{
			// Any earlier table is destroyed first, so objects from a previous Create are not
			// kept.
			Dispose();
			
			table = new Item[count];

			for(int i = 0; i < count; i++)
			{
				Item item = new Item();
				
				item.gameObject = UnityEngine.Object.Instantiate(original) as GameObject;
				item.gameObject.name = string.Format("Item_{0:00}", i);
				if (parent != null)
				{
					// Scale is reset after reparenting so the parent's scale does not shrink or
					// grow the instance.
					item.gameObject.transform.parent = parent;
					item.gameObject.transform.localScale = Vector3.one;
				}
				// The setter also deactivates the GameObject, so new items start hidden.
				item.isActive = false;

				table[i] = item;
			}		
		}
		
		/// <summary>
		/// 비활성화 상태의 게임 오브젝트 리턴
		/// </summary>
		/// <returns>The item.</returns>
		public GameObject NewItem()
		{
			if(table == null)	return null;
			
			int count = table.Length;
			
			for(int i = 0; i < count; i++)
			{
				Item item = table[i];
				
				if(!item.isActive)
				{
					item.isActive = true;
					return item.gameObject;
				}
			}
			
			// Returns null when every item is in use; the pool never grows.
			return null;
		}

		public GameObject GetItemObject(int index)
		{
			if (GetItem (index) == null) {
				return null;
			}
			return GetItem (index).gameObject;
		}

		public Item GetItem(int index)
		{
			if(table == null)	return null;
			if(index < 0 || table.Length <= index)	return null;
			
			return table[index];
		}
		
		public void RemoveItem(GameObject gameObject)
		{
			if (table == null || gameObject == null)	return;
			
			int count = table.Length;
			
			for(int i = 0; i < count; i++)
			{
				Item item = table[i];
				
				// The search continues after a match, so every entry holding this object is
				// released.
				if(item.gameObject == gameObject)
				{
					item.isActive = false;
				}
			}		
		}
		
		public void ClearItem()
		{
			if (table == null)	return;
			
			int count = table.Length;
			
			for(int i = 0; i < count; i++)
			{
				Item item = table[i];

				if(item != null && item.isActive)
				{
					item.isActive = false;
				}
			}				
		}
		
		public void Dispose()
		{
			if(table == null)	return;
			
			int count = table.Length;
			
			for(int i = 0; i < count; i++)
			{
				Item item = table[i];
				// Destroy takes effect at the end of the frame, so the objects linger until then.
				UnityEngine.Object.Destroy(item.gameObject);
			}
			
			table = null;
		}
		
		public class Item
		{
			bool active;
			public GameObject gameObject;
			
			public bool isActive
			{
				set
				{
					// If the GameObject has been destroyed, the item is forced inactive so it is
					// not handed out again.
					if (gameObject == null) {
						this.active = false;
					} else {
						this.active = value;
						gameObject.SetActive (value);
					}
				}
				get
				{
					return this.active;
				}
			}
		}
	}
}
