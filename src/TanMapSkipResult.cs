using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class TanMapSkipResult : NewResultManager
{
    TanMapInfoPopup infoPopup;
    SpecialMapInfo mapInfo = null;
    NewResultManager.ResultRewardInfo rewardInfo;

    bool isEnable = false;
    public bool isEnabled {
        get {
            if (gameObject.activeSelf != isEnable)
                isEnable = gameObject.activeSelf;

            return isEnable;
        }
    }

    bool isMove = false;
    bool isStart = false;

    void OnEnable() {
        isEnable = true;
        Debug.LogError("tan skip");
        MainMenu.Instance.CheckPopup(true);

        if (isStart)
            Start();
    }

    void OnDisable() {
        isEnable = false;
        MainMenu.Instance.CheckPopup(false);
    }

    public void Close () {
        if (!isMove) {
            gameObject.SetActive(false);

            if (infoPopup != null)
                infoPopup.ShowWithIndex(Index);
        }
    }

    float rewardDelay = 0.5f;

    void Update () {
        if(Input.GetKeyDown(KeyCode.Escape)) {
            Close ();
        }
    }

    int Index = -1;
    int enchantCount = 0;

    public bool ShowWithInit(int _index, TanMapInfoPopup _infoPop = null) {
        if (MapManager.Instance == null)
            return false;

        isMove = false;

        Index = _index;
        mapInfo = MapManager.Instance.GetSpecialMap(Index);
        infoPopup = _infoPop;

        if (!isEnabled) {
            gameObject.SetActive(true);
            
            UITweener[] tweens = gameObject.GetComponentsInChildren<UITweener>();
            if (tweens != null) {
                for (int i = 0; i < tweens.Length; i++) {
                    tweens[i].Reset ();
                    tweens [i].enabled = true;
                    tweens[i].Play (true);
                }
            }
        }

        return true;
    }

    public override void Start () {
        StartCoroutine("SkipResult");
        isStart = true;
    }

    public string defaultRewardSprite = "Tan_item_unknown";

    void Init(bool isFinal) {
        if (_RewardSprite != null)
            _RewardSprite.spriteName = defaultRewardSprite;

        if (_RewardCountLabel != null)
            _RewardCountLabel.text = string.Empty;

        if (_RewardResultLabel != null)
            _RewardResultLabel.text = string.Empty;

        if(rewardInfo != null && rewardInfo._EffectObject != null) {
            rewardInfo._EffectObject.SetActive(false);
        }

        int nTableKey = (Index < 28 ? 0 : 2) + (isFinal ? 1 : 0);
        if (rndValue == null || _rndTableKey != nTableKey) {
            if(Index < 28) {                
                SelectRandomItem ((isFinal ? FinalBossReward : MidBossReward));
            } else {                
                SelectRandomItem ((isFinal ? FinalBossReward2 : MidBossReward2));
            }   
            _selectIndex = 0;
            _rndTableKey = nTableKey;
        } else if(_selectIndex > rndValue.Length - 1) {
            if(Index < 28) {
                SelectRandomItem ((isFinal ? FinalBossReward : MidBossReward));
            } else {
                SelectRandomItem ((isFinal ? FinalBossReward2 : MidBossReward2));
            }
            _selectIndex = 0;
        }           

        if (mapInfo != null)
            enchantCount = mapInfo.EnchantCount;

        if (Index < 28) {
            rewardInfo = (isFinal ? FinalBossReward.RandomRewards[rndValue[_selectIndex]] : MidBossReward.RandomRewards[rndValue[_selectIndex]]);
        } else {
            rewardInfo = (isFinal ? FinalBossReward2.RandomRewards[rndValue[_selectIndex]] : MidBossReward2.RandomRewards[rndValue[_selectIndex]]);
        }
        
        rewardInfo.setDetailValue(this);
    }

    IEnumerator SkipResult() {
        isMove = true;

        if (mapInfo.StageType == eTanStageType.Normal) {
            Init (false);
        } else {
            Init (true);
        }

        CheckUI ();

        yield return new WaitForSeconds (rewardDelay);

        yield return StartCoroutine("SaveResult");

        if (_RewardSprite != null) {
            if(rewardInfo.RewardType != eResultReward.SpecialParts) {
                _RewardSprite.spriteName = rewardInfo.SpriteName;
            } else {
                if(DataManager.Instance != null && DataManager.Instance.AllEquipments.Count > 4)
                    _RewardSprite.spriteName = string.Format (rewardInfo.SpriteName, rewardInfo.getDetailValue);
            }
        }

        if(_RewardCountLabel != null) {
            if(rewardInfo.RewardType == eResultReward.Gold || rewardInfo.RewardType == eResultReward.Ruby || rewardInfo.RewardType == eResultReward.Enchant || rewardInfo.RewardType == eResultReward.Dice) {
                if(rewardInfo.getDetailValue > 0) {
                    _RewardCountLabel.gameObject.SetActive(true);
                    _RewardCountLabel.text = rewardInfo.getDetailValue.ToString ();
                } else {
                    _RewardCountLabel.gameObject.SetActive(false);
                }
            } else if (rewardInfo.RewardType == eResultReward.AdvanceCard || rewardInfo.RewardType == eResultReward.NormalCard || rewardInfo.RewardType == eResultReward.SpecialParts || rewardInfo.RewardType == eResultReward.LegendCard) {
                _RewardCountLabel.gameObject.SetActive(false);
            } else {
                Debug.LogError("This reward type is invaild type.");
            }
        }

        if(_RewardResultLabel != null) {
            _RewardResultLabel.text = string.Empty;
            if(rewardInfo.RewardType == eResultReward.AdvanceCard || rewardInfo.RewardType == eResultReward.NormalCard) {
                if(rewardInfo.DetailName != null)
                    _RewardResultLabel.text = string.Format(Localization.instance.Get(rewardInfo.ResultFormat), Localization.instance.Get(rewardInfo.DetailName[rewardInfo.getDetailValue]));
            } else if (rewardInfo.RewardType == eResultReward.SpecialParts) {
                if(DataManager.Instance != null && DataManager.Instance.AllEquipments.Count > 4)
                    _RewardResultLabel.text = string.Format(Localization.instance.Get(rewardInfo.ResultFormat), Localization.instance.Get(DataManager.Instance.AllEquipments[4].Equipments[rewardInfo.getDetailValue]._Name));
            } else if(rewardInfo.RewardType == eResultReward.LegendCard) {
                _RewardResultLabel.text = Localization.instance.Get(rewardInfo.ResultFormat);
            } else {
                _RewardResultLabel.text = string.Format (Localization.instance.Get(rewardInfo.ResultFormat), rewardInfo.getDetailValue);
            }
        }

        if(rewardInfo._EffectObject != null) {
            rewardInfo._EffectObject.SetActive(true);
        }

        yield return null;

        _selectIndex++;

        isMove = false;

        CheckUI ();
    }

    public override void CheckUI () {
        if (_MapNameLabel != null)
            _MapNameLabel.text = Localization.instance.Get (mapInfo.Name);

        if (_DefaultRewardLabel != null)
            _DefaultRewardLabel.text = enchantCount.ToString ();

        if (_ButtonOK != null) {
            _ButtonOK.isEnabled = !isMove;
            _ButtonOK.UpdateColor (_ButtonOK.isEnabled, !_ButtonOK.isEnabled);
        }
    }
    
    public override IEnumerator SaveResult() {
        while(rewardInfo == null) {
            yield return null;
        }

        _SHMUP_GAMEEND_DATA _data = new _SHMUP_GAMEEND_DATA();

        _data.bSuccess = true;

        if (!LoginManager.Instance.isTest) {
            mapInfo.PlayCount++;
        } else {
            mapInfo.PlayCount = 0;
        }

        _data.m_sMapNum = (short)Index;
        _data.m_sGameCount = (short)mapInfo.PlayCount;

        if (CashManager.Instance != null && DataManager.Instance != null && LoginManager.Instance != null) {
            int _getGold = 0;
            int _getRuby = 0;
            int _getBox = 0;
            int _getDice = 0;

            bool isLegend = false;

            _getBox += (int)enchantCount;

            if (rewardInfo.RewardType == eResultReward.Gold) {
                _getGold += rewardInfo.getDetailValue;
            } else if (rewardInfo.RewardType == eResultReward.Ruby) {
                _getRuby += rewardInfo.getDetailValue;
            } else if (rewardInfo.RewardType == eResultReward.Enchant) {
                _getBox += rewardInfo.getDetailValue;
            } else if(rewardInfo.RewardType == eResultReward.Dice) {
                _getDice += rewardInfo.getDetailValue;
            } else if(rewardInfo.RewardType == eResultReward.NormalCard) {
                _data.isCardChange = true;
                CashManager.Instance.EarnCard(rewardInfo.getDetailValue, 1);
                _data.m_sCardCount = CashManager.Instance.GetAllCardCount ();
            } else if(rewardInfo.RewardType == eResultReward.AdvanceCard) {
                _data.isCardChange = true;
                CashManager.Instance.EarnCard(4 + rewardInfo.getDetailValue, 1);
                _data.m_sCardCount = CashManager.Instance.GetAllCardCount ();
            } else if(rewardInfo.RewardType == eResultReward.SpecialParts) {
                BaseEquipment _equip = DataManager.Instance.AllEquipments[4].Equipments.Find (delegate(BaseEquipment a) {
                    return a._ITEMCODE.Equals(900 + rewardInfo.getDetailValue);
                }).Clone();

                if(_equip != null) {
                    DataManager.Instance.MyEquipInventory[4].AddInventory(_equip);
                    _data.isSpecialParts = true;
                    _data.strPartsInven = _equip.GetItemCode();
                    _data.partsSize = (short)_data.strPartsInven.Length;
                }
            } else if(rewardInfo.RewardType == eResultReward.LegendCard) {
                isLegend = true;
            }

            if(_getGold > 0) {
                CashManager.Instance.EarnCoin ((int)_getGold);
            }
            
            if(_getRuby > 0) {
                CashManager.Instance.EarnDiamond ((int)_getRuby);
            }
            
            if(_getBox > 0) {
                CashManager.Instance.EarnEnchant ((int)_getBox);
            }
            
            if(_getDice > 0) {
                BonusManager.BonusCount += _getDice;
            }
            
            _data.m_nGoldCount = LoginManager.Instance.setGoldCount((uint)CashManager.GameCoin);
            _data.m_sRubyCount = LoginManager.Instance.setRubyCount ((ushort)CashManager.GameDiamond);
            _data.m_sBoxCount = (ushort)CashManager.GameEnchant;
            _data.m_sDiceCount = (ushort)BonusManager.BonusCount;
            _data.m_sSkillCount = 0;

            if(ItemManager.Instance != null) {
                EffectItem m_SpecialSkillItem = ItemManager.Instance.SelectedItem.Find(delegate(EffectItem a) {
                    return a._type == eItemType.SpecialSkill;
                });
                
                if (m_SpecialSkillItem != null) {
                    _data.m_sSkillCount = (ushort)m_SpecialSkillItem.value;
                }
            }

            bool isSendData = false;

            LoginManager.Instance.ShmupGameEnd(_data, delegate() {
                isSendData = true;				
                Debug.Log("Shmup result data success");
            }, isLegend);
            
            while (!isSendData) {
                yield return null;
            }
        }

        yield return null;
    }
}
