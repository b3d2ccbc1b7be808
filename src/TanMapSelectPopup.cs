/*
 * Shows the middle and final special-map choices for one stage and routes a choice to either the
 * info popup or the lock popup. ShowWithInit records the stage index and the StartButtons caller.
 * When the popup was hidden, it activates it, replays its tweens and reads the remaining counts of
 * special maps Index*2 and Index*2+1. It then refreshes icons, name, counts and buttons, which
 * rely on those counts. MiddlePopup and FinalPopup pass those indices to ShowPopup. Close hides
 * the popup and hands control back to startInfo.
 */
using UnityEngine;

public class TanMapSelectPopup : MonoBehaviour
{
	public TanMapInfoPopup InfoPopup;
	
	public TanMapLockPopup LockPopup;

	public UIButton midButton;
	public UIButton finButton;
	
	public UISprite MidIconSprite;
	public UISprite FinIconSprite;

	public UILabel MapNameLabel;
	public UILabel MidCountLabel;
	public UILabel FinCountLabel;
	
	int Index = 0;
	
	bool isEnable = false;
	
	/// <summary>
	/// Stays at -1 until the first show; any value of zero or below disables the matching button.
	/// </summary>
	private int midCount = -1;
	private int finCount = -1;
	
	public bool isEnabled
	{
		get
		{
			if ( this.gameObject.activeSelf != isEnable )
				isEnable = this.gameObject.activeSelf;
			
			return isEnable;
		}
	}

	public string strStageSpriteFormat = "boss_cha_{0:00}{1}";
	public string strCountFormatM = string.Empty;
	public string strCountFormatF = string.Empty;
	
	private bool isMove = false;
	
	private StartButtons startInfo = null;

	private void OnEnable()
	{
		Debug.LogError("tan select");
		isEnable = true;
		
		// Pauses the shared Android back-key handling while this popup has its own Escape handler.
		// Close resets it, or the info popup's MoveScene where that popup takes over.
		MyAndroidBackKey.isInactive = true;

		MainMenu.Instance.CheckPopup(true);
	}

	private void OnDisable()
	{
		isEnable = false;
	}

	private void Update()
	{
		// While the lock popup is shown over this one, the back key is the lock popup's.
		if ( Input.GetKeyDown(KeyCode.Escape) && ( LockPopup == null || !LockPopup.isEnabled ) )
		{
			Close();
		}
	}

	public void Close()
	{
		// ShowPopup calls Close after opening the info popup, so in that case MainMenu's popup
		// state and the back-key suppression stay held for the info popup.
		if ( !this.InfoPopup.isEnabled )
		{
			MainMenu.Instance.CheckPopup(false);
			MyAndroidBackKey.isInactive = false;
		}

		this.gameObject.SetActive(false);
		
		// Lets the caller redraw for the stage just viewed.
		if ( startInfo != null )
		{
			startInfo.Init(Index);
		}
	}

	/// <summary>
	/// Reuses the StartButtons from the last ShowWithInit call.
	/// </summary>
	public bool ShowWithIndex(int _index)
	{
		return ShowWithInit(_index, startInfo);
	}

	public bool ShowWithInit(int _index, StartButtons _startInfo = null)
	{
		if ( MapManager.Instance == null )
			return false;

		Index = _index;
		startInfo = _startInfo;

		// When already shown, Index and startInfo are still replaced, but counts and widgets are
		// not refreshed and false is returned.
		if ( !isEnabled )
		{
			this.gameObject.SetActive(true);
			
			UITweener[] tweens = this.gameObject.GetComponentsInChildren<UITweener>();
			if ( tweens != null )
			{
				for ( int i = 0 ; i < tweens.Length ; i++ )
				{
					tweens[i].Reset();
					tweens[i].enabled = true;
					tweens[i].Play(true);
				}
			}

			// Stages past the end of m_SpecialMaps count as having no remaining entries.
			int specialCount = MapManager.Instance.m_SpecialMaps.Count;
			// Index 3 reads entries 6 and 7; with only 7 entries, finCount becomes 0 and the final
			// button is disabled.
			midCount = Index * 2 < specialCount ? MapManager.Instance.m_SpecialMaps[Index * 2].getRemainCount : 0;
			finCount = Index * 2 + 1 < specialCount ? MapManager.Instance.m_SpecialMaps[Index * 2 + 1].getRemainCount : 0;

			ChangeIcon ();
			ChangeLabel ();
			ChangeCount ();
			ChangeButton ();

			return true;
		}

		return false;
	}

	private void ChangeButton()
	{
		if ( midButton != null )
		{
			// Disables the button and recolours it as disabled.
			if ( midCount <= 0 )
			{
				midButton.enabled = false;
				midButton.UpdateColor(false, true);
			}
			else
			{
				midButton.enabled = true;
				midButton.UpdateColor(true, false);
			}
		}

		if ( finButton != null )
		{
			if ( finCount <= 0 )
			{
				finButton.enabled = false;
				finButton.UpdateColor(false, true);
			}
			else
			{
				finButton.enabled = true;
				finButton.UpdateColor(true, false);
			}
		}
	}
	
	private void ChangeIcon()
	{
		if ( MidIconSprite != null )
		{
			// Index 0 gives "boss_cha_01" for the middle icon and "boss_cha_01_2" for the final
			// one.
			MidIconSprite.spriteName = string.Format(strStageSpriteFormat, (Index+1), "");
		}
		
		if ( FinIconSprite != null )
		{
			FinIconSprite.spriteName = string.Format(strStageSpriteFormat, (Index+1), "_2");
		}
	}
	
	private void ChangeCount()
	{
		if ( MidCountLabel != null )
		{
			MidCountLabel.text = string.Format(Localization.instance.Get(strCountFormatM), midCount);
		}
		
		if ( FinCountLabel != null )
		{
			FinCountLabel.text = string.Format(Localization.instance.Get(strCountFormatF), finCount);
		}
	}

	private void ChangeLabel()
	{
		if ( MapNameLabel != null )
		{
			// m_Maps is indexed by stage directly, unlike m_SpecialMaps.
			MapNameLabel.text = Localization.instance.Get(MapManager.Instance.m_Maps[Index].MapName);
		}
	}
	
	public void MiddlePopup()
	{
		ShowPopup(Index * 2);
	}
	
	public void FinalPopup()
	{
		ShowPopup(Index * 2 + 1);
	}

	/// <summary>
	/// A test login or a negative m_nLimitTanMap opens the info popup with no checks. Otherwise an
	/// index beyond m_SpecialMaps shows lock type 2, a failed CheckLimitTan type 1, and a closed
	/// stage type 0. Only an open stage reaches the info popup.
	/// </summary>
	private void ShowPopup(int mapIndex)
	{
		if ( MapManager.Instance != null )
		{
			if ( LoginManager.Instance.isTest || MapManager.Instance.m_nLimitTanMap < 0 )
			{
				if ( InfoPopup != null && InfoPopup.isEnabled == false )
				{
					InfoPopup.ShowWithInit(mapIndex, this);
					// Must follow ShowWithInit so that Close sees the info popup as enabled.
					Close();
				}
			}
			else
			{
				if ( mapIndex < MapManager.Instance.m_SpecialMaps.Count )
				{
					if ( MapManager.Instance.CheckLimitTan() )
					{
						if ( MapManager.Instance.m_Maps[Index]._bOpen )
						{
							if ( InfoPopup != null && InfoPopup.isEnabled == false )
							{
								InfoPopup.ShowWithInit(mapIndex, this);
								Close();
							}
						}
						else
						{
							if ( LockPopup != null )
							{
								// The lock popup opens over this one, which stays active
								// underneath.
								LockPopup.ShowWithInit(0, mapIndex);
							}
						}
					}
					else
					{
						if ( LockPopup != null )
						{
							LockPopup.ShowWithInit(1, mapIndex);
						}
					}
				}
				else
				{
					if ( LockPopup != null )
					{
						LockPopup.ShowWithInit(2, mapIndex);
					}
				}
			}
		}
	}
}
