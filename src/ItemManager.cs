/*
 * Keeps a fixed array of effect items with their owned counts, plus a list of selected items, in a
 * singleton that survives scene loads. The static save and load methods both work through
 * Instance, so Awake must have run first. Saving writes one Base64-encoded UTF-8 line per record:
 * first a "type:count" line for each item, then a "SelectedItem:type" line for each selection.
 * Loading reverses this by matching type names against the items array. Purchases check the
 * balance through CashManager, raise the count, report the new counts and balances to
 * LoginManager, and then select the item.
 */
using System.Collections.Generic;
using UnityEngine;

public class ItemManager : MonoBehaviour
{
	public enum ItemType { NitroItem, SkillItem, CoinDouble, ExpDouble }
	private static ItemManager instance;
	public EffectItem[] items;
	public List<EffectItem> SelectedItem;
	public string m_strSaveData = "ItemInfo.aone";
	/// <summary>
	/// Set from m_strSaveData in Awake, so the inspector value decides which file the static save
	/// and load methods use.
	/// </summary>
	private static string g_strFileName = "ItemInfo.aone";
	public static ItemManager Instance
	{
		get
		{
			return instance;
		}
	}

	// 저장
	public static void SaveItemInfo()
	{
		string strFilePath =
			Application.persistentDataPath + "/" + g_strFileName;
		var writer = new System.IO.StreamWriter(strFilePath);

		// 아이템에 넣어준 정보 기입
		byte[] byteTextToBytes;
		string strEncodedData;
		string strWriteText = string.Empty;
		for (int i = 0; i < Instance.items.Length; i++)
		{
			// For example, a NitroItem holding "3" becomes "NitroItem:3" before encoding, so each
			// record sits on one line with no raw separators.
			strWriteText = Instance.items[i]._type.ToString() +
				":" + Instance.items[i]._value;
			byteTextToBytes =
				System.Text.Encoding.UTF8.GetBytes(strWriteText);
			strEncodedData =
				System.Convert.ToBase64String(byteTextToBytes);

			writer.WriteLine(strEncodedData);
			strWriteText = null;
		}

		// 선택된 인덱스 정보 기입
		for (int i = 0; i < Instance.SelectedItem.Count; i++)
		{
			strWriteText = "SelectedItem" +
				":" + Instance.SelectedItem[i]._type.ToString();
			byteTextToBytes =
				System.Text.Encoding.UTF8.GetBytes(strWriteText);
			strEncodedData =
				System.Convert.ToBase64String(byteTextToBytes);

			writer.WriteLine(strEncodedData);
			strWriteText = null;
		}

		// 만들어진 stream(일단 만들어진 파일) 이런걸 비우고 그 일을 끝마친다
		writer.Flush();
		writer.Close();
		Debug.Log(strFilePath + " : Saved.");
	}

	// 불러들이기
	public static bool LoadItemInfo()
	{
		string strFilePath =
			Application.persistentDataPath + "/" + g_strFileName;

		if (!System.IO.File.Exists(strFilePath))
		{
			Debug.Log(strFilePath + " : File is not found.");
			return false;
		}

		string strReadText = string.Empty;

		var reader = new System.IO.StreamReader(strFilePath);
		try
		{
		// An invalid Base64 line or a line without ':' throws here; the finally block still closes
		// the reader, but LoadItemInfo does not return in that case.
		while (!reader.EndOfStream)
		{
			strReadText = reader.ReadLine();

			byte[] decodedBytes =
				System.Convert.FromBase64String(strReadText);
			string strDecodedText =
				System.Text.Encoding.UTF8.GetString(decodedBytes);
			string[] strDecodedTextArray = strDecodedText.Split(':');

			if (strDecodedTextArray[0].Equals("SelectedItem"))
			{
				for (int i = 0; i < Instance.items.Length; i++)
				{
					if (Instance.items[i]._type.ToString()
						.Equals(strDecodedTextArray[1]))
					{
						// Selections are appended to the existing list, which is not cleared
						// first. Type names that match no item are ignored.
						Instance.SelectedItem.Add(Instance.items[i]);
						break;
					}
				}
			}
			else
			{
				for (int i = 0; i < Instance.items.Length; i++)
				{
					if (Instance.items[i]._type.ToString()
						.Equals(strDecodedTextArray[0]))
					{
						// The count is stored as the raw string from the file, so the value
						// getter's int.Parse fails later if that text is not numeric.
						Instance.items[i]._value = strDecodedTextArray[1];
						break;
					}
				}
			}
		}
		}
		finally
		{
			reader.Close();
		}
		Debug.Log(strFilePath + " : Loaded.");

		return true;
	}

	void Awake()
	{
		// The first instance to wake becomes the singleton and sets the shared file name.
		if (instance != null && instance != this)
		{
			Destroy(gameObject);
		}
		else
		{
			instance = this;
			g_strFileName = m_strSaveData;
		}
		DontDestroyOnLoad(gameObject);
	}

	public EffectItem GetItemInfo(eItemType _type)
	{
		EffectItem _temp = null;

		// Only selected items are searched, so an owned but unselected type still returns null.
		if (SelectedItem != null && SelectedItem.Count > 0)
		{
			for (int i = 0; i < SelectedItem.Count; i++)
			{
				if (SelectedItem[i]._type.Equals(_type))
				{
					_temp = SelectedItem[i];
					break;
				}
			}
		}

		return _temp;
	}

	public bool SelectedCheck(int _index)
	{
		// Selection is matched by type, not by reference. An index at or past the array length
		// gives false, while a negative index throws.
		if (items.Length > _index
			&& SelectedItem.Find(item => item._type == items[_index]._type)
			!= null)
		{
			return true;
		}

		return false;
	}

	public bool PurchaseItem(int _index)
	{
		return PurchaseItem(items[_index]);
	}

	public bool PurchaseItem(EffectItem item)
	{
		// The count must stay below _MaxValue. For example, with a maximum of 99, a count of 98
		// can buy one more and reaches 99.
		if (item != null && item._MaxValue > item.value)
		{
			if (item._payType.Equals(ePayType.Coin))
			{
				if (CashManager.Instance.CheckCoin(item._price)
					&& LoginManager.Instance != null)
				{
					ushort[] itemValue = new ushort[5];
					// Balances are computed before SpendCoin runs, so nCoin is the expected
					// balance after paying.
					ushort nDiamond =
						MyUtils.ChangeSHORT(CashManager.GameDiamond);
					uint nCoin =
						MyUtils.ChangeINT(CashManager.GameCoin -
							item._price);

					item.value += 1;
					// Exactly five slots are sent: counts past the fifth item are dropped, and
					// missing items are sent as 0.
					for (int i = 0; i < itemValue.Length; i++)
					{
						if (i < items.Length)
						{
							itemValue[i] = (ushort)items[i].value;
						}
						else
						{
							itemValue[i] = 0;
						}
					}

					CashManager.Instance.SpendCoin(item._price);

					LoginManager.Instance.BuyItem(itemValue, nDiamond, nCoin, null);

					// The purchase still returns true when the item was already selected and
					// SelectItem declines.
					SelectItem(GetItemId(item));
					return true;
				}
			}
			else if (item._payType.Equals(ePayType.Diamond))
			{
				if (CashManager.Instance.CheckDiamond(item._price)
					&& LoginManager.Instance != null)
				{
					ushort[] itemValue = new ushort[5];
					ushort nDiamond =
						MyUtils.ChangeSHORT(
							CashManager.GameDiamond - item._price);
					uint nCoin =
						MyUtils.ChangeINT(CashManager.GameCoin);

					item.value += 1;
					for (int i = 0; i < itemValue.Length; i++)
					{
						if (i < items.Length)
						{
							itemValue[i] = (ushort)items[i].value;
						}
						else
						{
							itemValue[i] = 0;
						}
					}

					CashManager.Instance.SpendDiamond(item._price);

					LoginManager.Instance.BuyItem(itemValue, nDiamond, nCoin, null);

					SelectItem(GetItemId(item));
					return true;
				}
			}
		}

		Debug.Log("Not Enough coin | Max Item");
		return false;
	}

	public bool SelectItem(int _index)
	{
		if (SelectedCheck(_index) == false)
		{
			// Indexes the array directly, so the index must be valid; SelectedCheck guards only
			// the upper bound.
			items[_index]._isUsed = true;
			SelectedItem.Add(items[_index]);
			return true;
		}

		Debug.Log("Already Selected.");
		return false;
	}

	public bool ReplaceItem(int _index)
	{
		if (SelectedCheck(_index))
		{
			items[_index]._isUsed = false;
			SelectedItem.Remove(items[_index]);
			return true;
		}

		Debug.Log("Already Selected.");
		return false;
	}

	public EffectItem GiveItem(eItemType _type)
	{
		EffectItem _temp = null;
		for (int i = 0; i < items.Length; i++)
		{
			// Raises the count without the _MaxValue check that PurchaseItem applies. Returns null
			// when no item has this type.
			if (items[i]._type == _type)
			{
				Debug.Log(items[i]._type.ToString());
				_temp = items[i];
				_temp.value += 1;
				break;
			}
		}

		return _temp;
	}

	public bool RemoveItem(EffectItem item, int _count)
	{
		if (item != null && item.value > 0 && _count <= item.value)
		{
			if (item._payType.Equals(ePayType.Coin))
			{
				CashManager.Instance.EarnCoin(item._price * _count);
				item.value -= _count;
			}
			else if (item._payType.Equals(ePayType.Diamond))
			{
				CashManager.Instance.EarnCoin(item._price * _count);
				item.value -= _count;
			}

			// Returns true only when the item ran out or is single-use. For example, a count of 3
			// minus 2 leaves 1, so the result is true only if _UseLimit is 1 or less.
			if (item.value <= 0 || item._UseLimit <= 1)
			{
				return true;
			}
		}

		return false;
	}

	public bool UseItem(EffectItem item)
	{
		if (item != null && item.value > 0)
		{
			item.value -= 1;
			// A _UseLimit of 1 or less deselects the item even if some count remains.
			if (item._UseLimit <= 1)
			{
				item._isUsed = false;
				SelectedItem.Remove(item);
			}
			return true;
		}

		return false;
	}

	public int GetItemId(EffectItem item)
	{
		return GetItemId(item._type);
	}

	public int GetItemId(eItemType _type)
	{
		// Returns the first matching index, or -1 when no item has the type.
		int nIndex = -1;
		for (int i = 0; i < items.Length; i++)
		{
			if (items[i]._type == _type)
			{
				nIndex = i;
				break;
			}
		}
		return nIndex;
	}
}

[System.Serializable]
public class EffectItem
{
	public eItemType _type;
	public ePayType _payType;
	public int _price;
	public string _name = "item";
	public string _text = "Description";
	public string _value = "0";
	public int _MaxValue = 99;
	public int _UseLimit = 3;
	public bool _isUsed;
	public GameObject _thumb;

	/// <summary>
	/// The count lives in the serialized _value string. Each get parses it again, and each set
	/// stores the string form of what MyUtils.ChangeSHORT returns.
	/// </summary>
	public int value
	{
		get
		{
			return int.Parse(_value);
		}
		set
		{
			_value = MyUtils.ChangeSHORT(value).ToString();
		}
	}
}
