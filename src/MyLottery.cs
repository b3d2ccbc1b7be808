/*
 * Runs a single equipment draw. Init sets the category and type and updates the sprites.
 * StartLottery spends the matching card unless the draw is free, then Lottery picks a flag group,
 * an equipment and, for paid draws, a grade, and adds the result to the inventory. The drawn item
 * stays in _equip and its atlas in _atlas, for the info panel and for the popup that Complete
 * shows. Closing goes through DestroySelf, which tells an owning MyLotteryList to go on, so
 * several draws can run one after another.
 */
using UnityEngine;
using System.Collections;

public class MyLottery : MonoBehaviour
{
	public	int		m_TypeIndex ;
	public	bool	m_bRandomLevel ;
	public	GameObject[]	m_objStartHide ;
	public	MyPopupInfo m_FullPop ;
	public	MyPopupInfo m_CompletePop ;
	public	Vector3	m_vPopupPosition ;
	public	MyEquipListItem	m_MyEquipInfo ;
	public	GameObject	m_objBack ;

	/// <summary>
	/// Lottery picks m_Rates or m_RatesA by category and reads RateTable as a weight per
	/// special-flag value; m_GradeRates holds one row per grade, D to S, with RateTable indexed by
	/// type.
	/// </summary>
	[System.Serializable]
	public class RateInfo
	{
		public	string		Name ;
		public	float[]		RateTable ;
	}
	public	RateInfo[]	m_Rates ;
	public	RateInfo[]	m_RatesA ;
	public	RateInfo[]	m_GradeRates ;
	/// <summary>
	/// Category sprite names are indexed by m_CateIndex + 1, so slot 0 covers the all-random case
	/// (-1); type sprite names are indexed by m_TypeIndex.
	/// </summary>
	[System.Serializable]
	public class	SpriteInfo
	{
		public	UISprite	uiSprite ;
		public	string[] 	spriteName ;
		public	bool		isAutoHide ;
	}
	public	SpriteInfo[]		m_uiCateSprites ;
	public	SpriteInfo[]		m_uiTypeSprites ;

	public	bool	m_bFree ;

	public	bool	isAllLottery ;
	/// <summary>
	/// -1 means the category is drawn at random; 0 to 2 select one category.
	/// </summary>
	public	int		m_CateIndex = -1 ;
	public	bool	isAutoEquip ;

	BaseEquipment	_equip ;
	UIAtlas			_atlas ;
	MyEquipList		_listEquip ;
	MyLotteryList	m_LotteryList = null ;
	bool _isStart = false;

	public UIButtonMessage.Trigger	m_Trigger ;
	public	UIPlaySound		m_Sound ;

	/// <summary>
	/// Escape closes the draw only before it has started, and not while an owning list is in
	/// first-game mode.
	/// </summary>
	void Update() {
		if ( !_isStart && Input.GetKeyDown( KeyCode.Escape ) ) {

			if ( m_LotteryList == null )
				DestroySelf();
			else {
				if ( !m_LotteryList.m_bFirstGame )
					DestroySelf();
			}
		}
	}
	public void Init ( int _Cate , int _type, MyEquipList _list , MyLotteryList _LotteryList = null )
	{
		// -2 and -1 are sentinels that keep the value already set on the prefab, and MyLotteryList
		// calls Init this way; a category of -1 still counts and means all-random.
		if ( _Cate > -2 ) m_CateIndex = _Cate;
		if ( _type > -1 ) m_TypeIndex = _type;

		_listEquip = _list;

		m_LotteryList = _LotteryList;

		if ( m_CateIndex == -1 ) isAllLottery = true;
		else isAllLottery = false;

		ChangeSprite();
	}

	public	void	ChangeSprite() {
		
		// Suspends the global back-key handling until DestroySelf clears the flag again.
		MyAndroidBackKey.isInactive = true;

		int i;

		if ( m_uiCateSprites != null ) {
			for ( i = 0 ; i < m_uiCateSprites.Length ; i++ ) {
				if ( m_uiCateSprites[i].uiSprite == null ) continue;

				if ( m_uiCateSprites[i].spriteName != null ) {

					// Entries whose name array is too short are left as they are rather than
					// hidden.
					if ( m_uiCateSprites[i].spriteName.Length <= (m_CateIndex+1) ) continue;
					
					if( !string.IsNullOrEmpty( m_uiCateSprites[i].spriteName[m_CateIndex+1] ) ) 
						m_uiCateSprites[i].uiSprite.spriteName = Localization.instance.Get( m_uiCateSprites[i].spriteName[m_CateIndex+1] );
					else 
						if ( m_uiCateSprites[i].isAutoHide )
							m_uiCateSprites[i].uiSprite.gameObject.SetActive( false );
				}
			}
		}

		if ( m_uiTypeSprites != null ) {
			for ( i = 0 ; i < m_uiTypeSprites.Length ; i++ ) {
				if ( m_uiTypeSprites[i].uiSprite == null ) continue;

				if ( m_uiTypeSprites[i].spriteName != null ) {
					
					if ( m_uiTypeSprites[i].spriteName.Length <= m_TypeIndex ) continue;
					
					if ( !string.IsNullOrEmpty( m_uiTypeSprites[i].spriteName[m_TypeIndex] ) )
						m_uiTypeSprites[i].uiSprite.spriteName = Localization.instance.Get( m_uiTypeSprites[i].spriteName[m_TypeIndex] );
					else 
						if ( m_uiTypeSprites[i].isAutoHide )
							m_uiTypeSprites[i].uiSprite.gameObject.SetActive( false );
				}
			}
		}
	}

	public	void	StartLottery() {
		// Each instance allows one draw; _isStart also blocks Escape afterwards.
		if ( _isStart ) return;

		if ( isAllLottery ) {

			if ( !m_bFree && CashManager.Instance != null ) {
				// The card index is base + 4 × type, matching eCardType. For example, category 1
				// with type 1 spends card 6, which is WingCardA. A negative result means no card
				// was spent, so nothing is drawn.
				if ( CashManager.Instance.SpendCard( (int)MyLotteryButton.eCardType.RandomCard + (4*m_TypeIndex) ) < 0 ) return;
			}

			_equip = Lottery();

		} else {

			if ( !m_bFree && CashManager.Instance != null ) {

				// Categories 0, 1 and 2 use bases 1, 2 and 3, which are the body, wing and option
				// cards.
				if ( m_CateIndex == 0 ) {
					if ( CashManager.Instance.SpendCard( 1 + (4*m_TypeIndex) ) < 0 ) return;
				}
				else if ( m_CateIndex == 1 ) {
					if ( CashManager.Instance.SpendCard( 2 + (4*m_TypeIndex) ) < 0 ) return;
				}
				else if ( m_CateIndex == 2 ) {
					if ( CashManager.Instance.SpendCard( 3 + (4*m_TypeIndex) ) < 0 ) return;
				}
			}

			if ( m_CateIndex != -1 ) _equip = Lottery( m_CateIndex );

		}

		if ( m_objBack != null ) m_objBack.SetActive( false );

		if ( m_objStartHide != null ) {
			int i ;

			for ( i = 0 ; i < m_objStartHide.Length ; i++ )
				m_objStartHide[i].SetActive( false );
		}

		// _atlas is set inside Lottery, so this must run after the draw.
		if ( m_MyEquipInfo != null && _equip != null ) {
			m_MyEquipInfo.Initialize( MyEquipList.eShopListType.Lottery, _equip, _atlas );
		}

		_isStart = true;
		PlayAnimation();

		m_Sound.enabled = false;
	}

	public	void	PlayAnimation() {
		UITweener[] uil = GetComponentsInChildren<UITweener>();

		if ( uil != null && uil.Length > 0 ) {
			int i = 0;
			for ( i = 0 ; i < uil.Length ; i++ ) {
				uil[i].Play( true );
			}
		}

		PlaySoundEffect[] uis = GetComponentsInChildren<PlaySoundEffect>();

		if ( uis != null && uis.Length > 0 ) {
			int i = 0;
			for ( i = 0 ; i < uis.Length ; i++ ) {
				if ( !uis[i].isAutoPlay ) uis[i].Play();
			}
		}
	}

	public	void	Complete() {
		StartCoroutine( CompleteInvoke( 0.1f ) );
	}
	/// <summary>
	/// Confirming or cancelling the popup both close the draw; without a popup or a drawn item it
	/// closes right away.
	/// </summary>
	public	IEnumerator CompleteInvoke( float _dwDelay ) {
		yield return new WaitForSeconds( _dwDelay );

		if ( m_CompletePop != null && _equip != null ) {
			Debug.Log( "Get Parts : " + string.Format( "{1} ({0})", _equip.eEquipGrade.ToString(), _equip._Name ) );

			MyPopupDialog _dialog = m_CompletePop.SetInfo( gameObject,
									new MyPopupDialog.delegateDialogResult( DestroySelf)
									, new MyPopupDialog.delegateDialogResult( DestroySelf) );

			if ( _dialog != null ) {
				_dialog.m_uiDescription.text = string.Format( "{1} ({0})", _equip.eEquipGrade.ToString(), Localization.instance.Get(_equip._Name) ) + Localization.instance.Get(m_CompletePop.Decription);
				_dialog.transform.localPosition = m_vPopupPosition;
			}
		}
		else
		{
			Debug.Log( "Lottery Error" );
			DestroySelf();
		}
	}

	public	void	DestroySelf() {
		MyAndroidBackKey.isInactive = false;

		// Only a started draw asks the owning list to create the next one.
		if ( _isStart && m_LotteryList != null ) {
			m_LotteryList.Complete();
		}

		if ( _listEquip != null ) _listEquip.ChangeTypeWithIndex( 3 );

		if ( gameObject != null ) Destroy( gameObject );
	}

	/// <summary>
	/// Returns true only when DataManager exists, there is at least one non-hangar category and
	/// none of them reports CheckMax; otherwise it returns false.
	/// </summary>
	public	bool	CheckInventory() {
		if ( DataManager.Instance != null ) {
			System.Collections.Generic.List<BaseEquipCategory> llist = DataManager.Instance.MyEquipInventory.FindAll( c => !c.isHangar );

			if ( llist != null && llist.Count > 0 ) {
				foreach ( BaseEquipCategory cate in llist ) {
					if ( cate.CheckMax() ) {
						return false;
					}
				}

				return true;
			}
		}
		return false;
	}

	public	BaseEquipment	Lottery () {
		int		CateIndex;

		// Integer Random.Range excludes the upper bound, so the category is 0, 1 or 2.
		CateIndex = Random.Range( 0 , 3);
		
		return Lottery(CateIndex);
	}

	public	BaseEquipment	Lottery (int CateIndex ) {
		if ( DataManager.Instance == null ) return null;

		int					_nFlag = -1;
		// AllEquipments is the catalogue drawn from; the picked item is cloned and added to
		// MyEquipInventory at the same index.
		BaseEquipCategory	_CateData = DataManager.Instance.AllEquipments[CateIndex];

		if ( _CateData != null )
			_atlas = _CateData.EquipAtlas;

		Debug.Log( "CateIndex : " + CateIndex );

		RateInfo			_rateInfo;
		if ( m_TypeIndex == 0 )	_rateInfo = m_Rates[CateIndex];
		else _rateInfo = m_RatesA[CateIndex];

		int  i ;
		float _nTotalRate = 0f ;

		for ( i = 0 ; i < _rateInfo.RateTable.Length ; i++ ) {
			_nTotalRate += _rateInfo.RateTable[i];

			Debug.Log( "i:" + i  + " _rateInfo.RateTable[i]:" + _rateInfo.RateTable[i] + " _nTotalRate:" + _nTotalRate );
		}


		// This is a weighted pick: _rate falls in [0, total) and the loop walks the cumulative
		// sums. For example, weights {10, 30, 60} with Random.value 0.35 give a _rate of 35. The
		// test 35 < 10 fails and the sum becomes 10; the test 35 < 40 then succeeds, so the flag
		// is 1.
		float _rate	=  Random.value * _nTotalRate;
		float _nSumRate =0;
		
		
		Debug.Log( "Lottery Rate : " + _rate + " Random.value:" + Random.value );

		for ( i = 0 ; i < _rateInfo.RateTable.Length ; i++ ) {

			// Zero-weight flags are skipped, so they are never chosen and add nothing to the
			// running sum.
			if ( (_rateInfo.RateTable[i] / _nTotalRate)  <= 0.0f ) continue;	// Zero -> Skip


			Debug.Log( "Lottery Flag : " + i + " -> Rate : " + (_rateInfo.RateTable[i] +_nSumRate) );

			if ( _rate < (_rateInfo.RateTable[i]+_nSumRate) ) {
				_nFlag = i;
				break;
			} else {
				_nSumRate += _rateInfo.RateTable[i];
			}
		}

		Debug.Log( "CateIndex " + CateIndex + ", Lottery Flag : " + _nFlag + " _dwSumRate:" + _nSumRate );

		// If no flag was picked, or no equipment has that _SpecialFlag, the draw returns null and
		// Complete later logs an error.
		if ( _nFlag > -1 ) {
			System.Collections.Generic.List<BaseEquipment> llist;

			llist = _CateData.Equipments.FindAll( a => a._SpecialFlag.Equals( _nFlag ) );

			if ( llist != null && llist.Count > 0 ) {

				BaseEquipment	_equip = llist[Random.Range(0,llist.Count)].Clone();
				BaseEquipCategory	_myEquipData = DataManager.Instance.MyEquipInventory[CateIndex];

				_equip.eEquipState = BaseEquipment.EquipState.Purchased;

				float _nTotalGradeRate = 0f ;

				// Grades use column m_TypeIndex of each m_GradeRates row and the same cumulative
				// walk as above; row 0 gives D and row 4 gives S.
				for ( i = 0 ; i < m_GradeRates.Length ; i++ ) {
					_nTotalGradeRate += m_GradeRates[i].RateTable[m_TypeIndex];

					Debug.Log( "i:" + i + "m_TypeIndex : " + m_TypeIndex + " m_GradeRates[i].RateTable[m_TypeIndex]:" + m_GradeRates[i].RateTable[m_TypeIndex] + " _nTotalGradeRate:" + _nTotalGradeRate );
				}

				// Free draws skip the grade and level roll and keep the grade of the cloned
				// catalogue entry.
				if( !m_bFree ) {
					float _rate1	=  Random.value * _nTotalGradeRate;

					_nSumRate =0;
					
					
					Debug.Log( "Lottery GradeRate : " + _rate1 + " _nTotalGradeRate:" + _nTotalGradeRate );

					for ( i = 0 ; i < m_GradeRates.Length ; i++ ) {
						if ( (m_GradeRates[i].RateTable[m_TypeIndex] / _nTotalGradeRate)  <= 0.0f ) continue;	// Zero -> Skip


						Debug.Log( "Grade : " + (i+1) + " -> Grade Rate : " + (m_GradeRates[i].RateTable[m_TypeIndex] +_nSumRate) );

						if ( _rate1 < (m_GradeRates[i].RateTable[m_TypeIndex]+_nSumRate) ) {
							switch ( i + 1 ) {
							case 1 : _equip.eEquipGrade = BaseEquipment.EquipGrade.D; 	break;
							case 2 : _equip.eEquipGrade = BaseEquipment.EquipGrade.C; 	break;
							case 3 : _equip.eEquipGrade = BaseEquipment.EquipGrade.B; 	break;
							case 4 : _equip.eEquipGrade = BaseEquipment.EquipGrade.A; 	break;
							case 5 : _equip.eEquipGrade = BaseEquipment.EquipGrade.S; 	break;
							default : _equip.eEquipGrade = BaseEquipment.EquipGrade.D; 	break;
							}

							break;
						} else {
							_nSumRate += m_GradeRates[i].RateTable[m_TypeIndex];
						}
					}

					if ( m_bRandomLevel ) _equip.RandomStep();
				}

				if ( _myEquipData != null ) {
					// AddInventory's return value replaces _equip, so that object is the one
					// equipped, returned and shown.
					_equip = _myEquipData.AddInventory( _equip ); 
				}

				if ( isAutoEquip ) DataManager.Instance.EquipItem( _equip , false , true, false, 3, null );
				else DataManager.Instance.EquipItem( _equip , false , false, false, 2, null );

				Debug.Log( "Lottery Complete : " + _equip._Name );

				return _equip;

			}
		}

		return	null;
	}
}
