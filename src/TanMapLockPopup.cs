/*
 * Fills in and shows a popup explaining why a special map cannot be entered yet. ShowWithInit
 * branches on _type: for any value other than 2 it loads the special map entry and fills the name,
 * reward count, star sprite and a description naming the map that must be cleared. For 2 it hides
 * those widgets and shows only the prepare text. The popup is then activated and its tweens
 * replayed only if it was hidden. OnEnable and OnDisable report the popup to MainMenu, and Escape
 * or Close hides it.
 */
using UnityEngine;

public class TanMapLockPopup : MonoBehaviour
{
	public UILabel NameLabel;
	public UILabel DescriptionLabel;
	public UILabel RewardLabel;
	
	public UISprite LevelSprite;

	public ShowHelpWindowButton RewardHelpButton;
	public MyErrorPopupInfo _FullError;
	public string MiddleRewardHelp = string.Empty;
	public string FinalRewardHelp = string.Empty;
	
	private SpecialMapInfo mapInfo = null;
	
	bool isEnable = false;
	
	int Index = 0;
	
	/// <summary>
	/// Returns the object's own active flag, copying it into isEnable when the two differ, so the
	/// result follows SetActive even where OnEnable or OnDisable did not run.
	/// </summary>
	public bool isEnabled
	{
		get
		{
			if ( this.gameObject.activeSelf != isEnable )
				isEnable = this.gameObject.activeSelf;
			
			return isEnable;
		}
	}
	
	public string CountLabelFormat = "{0}";
	
	public string LevelNameFormat = "Tan_stars_{0:00}";
	
	public string PrevMapFormat = "{0} map {1} clear";
	public string LimitMapFormat = "{0} map {1} clear";
	
	public string PrepareFormat = string.Empty;
	
	private void OnEnable()
	{
		isEnable = true;
		
		MainMenu.Instance.CheckPopup(true);
	}

	private void OnDisable()
	{
		isEnable = false;
		
		MainMenu.Instance.CheckPopup(false);
	}

	private void Update()
	{
		if ( Input.GetKeyDown(KeyCode.Escape) )
		{
			Close();
			// Clears input for the rest of the frame so that later Update calls, such as the
			// select popup's Escape check, do not also act on the same key press.
			Input.ResetInputAxes();
		}
	}

	/// <summary>
	/// _index is a special-map index; _index / 2 is the stage it belongs to, because each stage
	/// owns two consecutive entries.
	/// </summary>
	public void ShowWithInit(int _type, int _index)
	{
		if ( MapManager.Instance == null )
			return;
		
		Index = _index;

		if(_type != 2)
		{
			mapInfo = MapManager.Instance.GetSpecialMap(Index);

			if ( RewardHelpButton != null )
			{
				RewardHelpButton.gameObject.SetActive(true);

				if(mapInfo.StageType == eTanStageType.MiddleBoss)
				{
					RewardHelpButton.strDescription = MiddleRewardHelp;
				}
				else
				{
					RewardHelpButton.strDescription = FinalRewardHelp;
				}
			}

			if ( NameLabel != null )
			{
				NameLabel.gameObject.SetActive(true);
				NameLabel.text = Localization.instance.Get(mapInfo.Name);
			}
			
			if ( RewardLabel != null )
			{
				RewardLabel.gameObject.SetActive(true);
				RewardLabel.text = mapInfo.EnchantCount.ToString();
			}
			
			if ( LevelSprite != null )
			{
				LevelSprite.gameObject.SetActive(true);
				// For _index 5 the star key is "shmup_star_3" (5 / 2 + 1), and a returned level of
				// 2 with the default format gives "Tan_stars_02".
				LevelSprite.spriteName = string.Format(LevelNameFormat, mapInfo.getLevel(string.Format("shmup_star_{0}", Index/2+1)));
			}
			
			if ( DescriptionLabel != null )
			{
				UnityEngine.Debug.Log("aaaa : " + _type);
				if(_type == 0)
				{
					// Type 0 names the stage itself, numbered from 1: _index 5 shows "3" with the
					// name of m_Maps[2].
					DescriptionLabel.text = string.Format(Localization.instance.Get(PrevMapFormat), ((_index / 2) + 1), Localization.instance.Get(MapManager.Instance.m_Maps[_index/2].MapName));
				}
				else
				{
					// Other types name the limit map, m_nLimitTanMap, shown one-based.
					DescriptionLabel.text = string.Format(Localization.instance.Get(LimitMapFormat), (MapManager.Instance.m_nLimitTanMap + 1), Localization.instance.Get(MapManager.Instance.m_Maps[MapManager.Instance.m_nLimitTanMap].MapName));
				}
			}
		}
		else
		{
			if ( RewardHelpButton != null )
			{
				RewardHelpButton.gameObject.SetActive(false);
			}
			
			if ( NameLabel != null )
			{
				NameLabel.gameObject.SetActive(false);
			}
			
			if ( RewardLabel != null )
			{
				RewardLabel.gameObject.SetActive(false);
			}
			
			if ( LevelSprite != null )
			{
				LevelSprite.gameObject.SetActive(false);
			}

			if ( DescriptionLabel != null )
			{
				// mapInfo is not loaded here, so only the stage number and name are used.
				DescriptionLabel.text = string.Format(Localization.instance.Get(PrepareFormat), ((_index / 2) + 1), Localization.instance.Get(MapManager.Instance.m_Maps[_index/2].MapName));
			}
		}

		// A call while the popup is already visible refreshes the content without replaying the
		// tweens.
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
		}
	}
	
	public void Close()
	{
		mapInfo = null;
		this.gameObject.SetActive(false);
	}
}
