using UnityEngine;

/// <summary>
/// Popup for one special boss stage: shows remaining plays, reward, star rating and wing cost, and
/// starts or skips the stage. Index is a stage index where Index/2 is the map and Index%2 picks
/// middle (even) or final (odd) boss.
/// </summary>
public class TanMapInfoPopup : MonoBehaviour
{
	/// <summary>
	/// Both cost arrays need at least four entries: [0] middle boss on maps 0-13, [1] middle boss
	/// on map 14 and later, [2] final boss on maps 0-13, [3] final boss on map 14 and later.
	/// </summary>
	public int[] m_nCostWingNormal;
	public int[] m_nCostWingSkip;
	
	public UILabel LabelWingNormal;
	public UILabel LabelWingSkip;
	
	public UILabel NameLabel;
	public UILabel CountLabel;
	public UILabel RewardLabel;
	public UILabel SkipPriceLabel;
	public UILabel RewardHelpLabel;
	
	public UISprite BossSprite;
	public UISprite LevelSprite;

	public UIButton StartButton;
	public UIButton SkipButton;

	public TanMapSkipResult SkipResultPop;
	public MyErrorPopupInfo _FullError;
	public string MiddleRewardHelp = string.Empty;
	public string MiddleRewardHelp2 = string.Empty;
	public string FinalRewardHelp = string.Empty;
	public string FinalRewardHelp2 = string.Empty;
	
	private SpecialMapInfo mapInfo = null;
	private TanMapSelectPopup selectPop = null;
	
	bool isEnable = false;
	
	int Index = 0;

	int RemainCount = 0;
	
	private bool isMove = false;
	
	/// <summary>
	/// Resyncs the cached flag with activeSelf, so it stays correct even if the object was toggled
	/// without OnEnable or OnDisable running.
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
	
	public string BossNameFormat = "boss_cha_{0:00}{1}";
	public string LevelNameFormat = "Tan_stars_{0:00}";
	
	public string SceneName = "Scene_Tan";
	
	private void OnEnable()
	{
		Debug.LogError ("tan info");
		isEnable = true;
		
		MainMenu.Instance.CheckPopup(true);
	}

	private void OnDisable()
	{
		isEnable = false;
	}

	private void Start()
	{
		ChangeUI();
	}

	private void Update()
	{
		if ( Input.GetKeyDown(KeyCode.Escape) )
		{
			Close();
		}
	}

	public bool ShowWithIndex(int _index)
	{
		return ShowWithInit(_index, selectPop);
	}

	/// <summary>
	/// Returns false when there is no MapManager or no map for the index; the popup then stays as
	/// it was. The wing labels and help text are written before the null check on mapInfo.
	/// </summary>
	public bool ShowWithInit(int _index, TanMapSelectPopup selector = null)
	{
		if ( MapManager.Instance == null )
			return false;
		
		Index = _index;
		
		mapInfo = MapManager.Instance.GetSpecialMap(Index);
		
		selectPop = selector;

		// Example: index 29 is odd with 29/2 = 14, so it uses cost slot [3], the final boss on a
		// later map.
		if((Index % 2) == 0)
		{
			if((_index / 2) < 14)
			{
				LabelWingNormal.text = string.Format("x" + m_nCostWingNormal[0]);
				LabelWingSkip.text = string.Format("x" + m_nCostWingSkip[0]);
			}
			else
			{
				LabelWingNormal.text = string.Format("x" + m_nCostWingNormal[1]);
				LabelWingSkip.text = string.Format("x" + m_nCostWingSkip[1]);
			}
		}
		else
		{
			if((_index / 2) < 14)
			{
				LabelWingNormal.text = string.Format("x" + m_nCostWingNormal[2]);
				LabelWingSkip.text = string.Format("x" + m_nCostWingSkip[2]);
			}
			else
			{
				LabelWingNormal.text = string.Format("x" + m_nCostWingNormal[3]);
				LabelWingSkip.text = string.Format("x" + m_nCostWingSkip[3]);
			}
		}

		if ( RewardHelpLabel != null )
		{
			if(mapInfo.StageType == eTanStageType.MiddleBoss)
			{
				if((_index / 2) < 14)
				{
					RewardHelpLabel.text = Localization.instance.Get(MiddleRewardHelp);
				}
				else
				{
					RewardHelpLabel.text = Localization.instance.Get(MiddleRewardHelp2);
				}
			}
			else
			{
				if((_index / 2) < 14)
				{
					RewardHelpLabel.text = Localization.instance.Get(FinalRewardHelp);
				}
				else
				{
					RewardHelpLabel.text = Localization.instance.Get(FinalRewardHelp2);
				}
			}
		}

		if ( mapInfo != null )
		{
			if ( !LoginManager.Instance.isTest )
			{
				// Can come out zero or negative once the play limit is used up; ChangeUI then
				// disables Start and Skip.
				RemainCount = mapInfo.LimitCount - mapInfo.PlayCount;
			}
			else
			{
				RemainCount = 9999;
			}
			
			ChangeUI();
			
			// Tweens replay only on the first open. Reopening while visible just refreshes the
			// labels.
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
			
			// Clears the lock that a previous skip or scene move left set.
			isMove = false;
			
			return true;
		}
		
		return false;
	}

	public void StartGame()
	{
		if ( isMove )
			return;
		
		StartShmup(false);
	}

	public void Skip()
	{
		if ( isMove )
			return;
		
		StartShmup(true);
	}

	/// <summary>
	/// The order of checks is: special parts inventory not full, then wing tickets, then coins for
	/// a skip. Any failure other than a full inventory returns without a message from here.
	/// </summary>
	private void StartShmup(bool isSkip = false)
	{
		if ( DataManager.Instance != null )
		{
			if ( DataManager.Instance.MyEquipInventory [ 4 ].CheckMax () )
			{
				Debug.LogError ("Special Parts Inventory is Full.");
				if ( _FullError != null && _FullError.Popup != null )
				{
					var popup = Instantiate(_FullError.Popup, this.transform.position, Quaternion.identity) as MyPopupDialog;
					
					if ( popup != null )
					{
						popup.transform.parent = this.transform;
						popup.transform.localScale = Vector3.one;
						popup.InitDialog(_FullError.WindowSize, _FullError.Title, _FullError.Decription, null, null);
					}
				}
			}
			else
			{
				if ( MapManager.Instance != null )
				{
					if ( ItemManager.Instance != null )
					{
						int idx = ItemManager.Instance.GetItemId(eItemType.SpecialSkill);
						if( idx != -1 )
						{
							if(ItemManager.Instance.items[idx].value > 0)
							{
								ItemManager.Instance.SelectItem(idx);
							}
						}
					}
					#region
					ushort sNeedWingCnt;

					// Must use the same slot choice as the labels in ShowWithInit, or the player
					// is charged a different amount than the one shown.
					if((Index % 2) == 0)
					{
						if((Index / 2) < 14)
						{
							if (isSkip)
							{
								sNeedWingCnt = (ushort)m_nCostWingSkip[0];
							}
							else
							{
								sNeedWingCnt = (ushort)m_nCostWingNormal[0];
							}
						}
						else
						{
							if (isSkip)
							{
								sNeedWingCnt = (ushort)m_nCostWingSkip[1];
							}
							else
							{
								sNeedWingCnt = (ushort)m_nCostWingNormal[1];
							}
						}
					}
					else
					{
						if((Index / 2) < 14)
						{
							if (isSkip)
							{
								sNeedWingCnt = (ushort)m_nCostWingSkip[2];
							}
							else
							{
								sNeedWingCnt = (ushort)m_nCostWingNormal[2];
							}
						}
						else
						{
							if (isSkip)
							{
								sNeedWingCnt = (ushort)m_nCostWingSkip[3];
							}
							else
							{
								sNeedWingCnt = (ushort)m_nCostWingNormal[3];
							}
						}
					}

					Debug.LogError("sNeedWingCnt:" + sNeedWingCnt);
					#endregion
					if(TicketCheck.CheckWingCount(sNeedWingCnt))
					{
						if ( LoginManager.Instance != null )
						{
							if ( isSkip )
							{
								if ( CashManager.Instance.CheckCoin(mapInfo.SkipPrice) )
								{
									// The gold and wing values after payment go to the server
									// first. Local coins are spent only in the success callback,
									// so a failed request does not deduct them.
									uint nAftergold = LoginManager.Instance.setGoldCount ((uint)(CashManager.GameCoin - mapInfo.SkipPrice) );
									ushort sAfterWing = LoginManager.Instance.setWingCount ( sNeedWingCnt );

									LoginManager.Instance.ShmupGameSkip(sAfterWing,nAftergold,
										delegate()
										{
											CashManager.Instance.SpendCoin(mapInfo.SkipPrice);

											if ( SkipResultPop != null )
											{
												SkipResultPop.ShowWithInit(Index, this);
												Hide();
												// Set after Hide, because Hide returns early once
												// isMove is true.
												isMove = true;
											}
										});
								}
							}
							else
							{
								ushort sAfterWing = LoginManager.Instance.setWingCount ( sNeedWingCnt );
								LoginManager.Instance.ShmupGameStart(sAfterWing,
									delegate()
									{
										MoveScene();
									});
							}
						}
						else
						{
							// Without a LoginManager the game starts straight away with no server
							// call.
							MoveScene();
						}
					}
				}
			}
		}
	}
	
	/// <summary>
	/// Sets isMove so that Close, Hide and further button presses are ignored while the camera
	/// rotation and scene load run.
	/// </summary>
	public void MoveScene()
	{
		Hide();
		
		isMove = true;

		StartManager.g_bOpenTanMap = true;
		MapManager.Instance.m_nSelectTanMap = Index;
		
		if ( MainMenu.Instance != null )
		{
			MainMenu.Instance.GameStartUpdateUI();
		}
		
		(Camera.mainCamera.GetComponent<CamControl>()).StartRotation(() => 
		{
			// Frees memory and unused assets before loading the stage scene.
			System.GC.Collect();
			Resources.UnloadUnusedAssets();
			
			Application.LoadLevelAsync(SceneName);
		});

		MyAndroidBackKey.isInactive = false;
	}

	public void Close()
	{
		if ( isMove )
			return;
		
		mapInfo = null;
		
		this.gameObject.SetActive(false);
		
		if ( selectPop != null )
		{
			// Returns to the map selection; the map index is Index/2.
			selectPop.ShowWithIndex(Index / 2);
		}
	}
	
	public void Hide()
	{
		if ( isMove )
			return;
		
		mapInfo = null;
		
		this.gameObject.SetActive(false);
	}

	/// <summary>
	/// Requires mapInfo to be set, so this throws if Start runs before ShowWithInit has assigned a
	/// map.
	/// </summary>
	public void ChangeUI()
	{
		int sStarCount = mapInfo.getLevel(string.Format("shmup_star_{0}", Index));
		Debug.Log("Star Count : " + sStarCount + ", -> " + (Index/2));

		if ( NameLabel != null )
		{
			NameLabel.text = Localization.instance.Get(mapInfo.Name);
		}

		if ( CountLabel != null )
		{
			CountLabel.text = string.Format(Localization.instance.Get(CountLabelFormat), RemainCount);
		}
		
		if ( RewardLabel != null )
		{
			RewardLabel.text = mapInfo.EnchantCount.ToString();
		}
		
		if ( SkipPriceLabel != null )
		{
			SkipPriceLabel.text = mapInfo.SkipPrice.ToString("#,##0");
		}
		
		if ( LevelSprite != null )
		{
			LevelSprite.spriteName = string.Format(LevelNameFormat, sStarCount);
		}

		if ( BossSprite != null )
		{
			if(mapInfo.StageType == eTanStageType.MiddleBoss)
			{
				BossSprite.spriteName = string.Format(BossNameFormat, (Index/2)+1, "");
			}
			else
			{
				BossSprite.spriteName = string.Format(BossNameFormat, (Index/2)+1, "_2");
			}
		}

		if ( this.StartButton != null )
		{
			if ( RemainCount <= 0 )
				StartButton.isEnabled = false;
			else
				StartButton.isEnabled = true;
			
			StartButton.UpdateColor(StartButton.isEnabled, !StartButton.isEnabled);
		}
		
		if ( SkipButton != null )
		{
			// Skipping needs three or more stars and at least one play left.
			if ( sStarCount < 3 || RemainCount <= 0 )
			{

				Debug.Log("Button Disable");
				SkipButton.isEnabled = false;
			}
			else
			{

				Debug.Log("Button Enable");
				SkipButton.isEnabled = true;
			}
			
			SkipButton.UpdateColor(SkipButton.isEnabled, !SkipButton.isEnabled);
		}
	}
}
