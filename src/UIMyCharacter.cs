/*
 * Declares serializable data for playable characters: store pay types, skill kinds, a character's
 * level, purchase and ability settings, per-level bullet prefabs with fire speeds, and reward
 * sets. CharacterBulletInfo picks the entry for a level and falls back to the last entry when the
 * level is past the end of the table.
 */
using System;
using UnityEngine;

public enum eStorePayType
{
    Gold,
    Diamond,
    Facebook,
    Video    
};

public enum eCharacterSkill
{
    Barrier,
    NextWeapon,
    Boost,
    Magnet,
    Mine,
    Brake,
    Max
};

[Serializable]
public class MyCharacterInfo
{
    public string _name = "CharacterName";
    public int _level = 1;
    public int _exp = 0;

    public bool _Purchase = false;
    public eStorePayType _payType = eStorePayType.Diamond;
    public int _price = 0;

    public GameObject _objThumb;
    public GameObject _objThumbGame;
    public GameObject _objThumbResult;

    public bool _bLevelAbility = false;
    public float _dwIncreaseAbility;

    // 레벨별 능력치. 일정 레벨이 되면 능력 상승하는 경우가 있다고 한다.
    public AddedAbility[] _ability;

    // Bullet
    public CharacterBulletInfo _BulletInfo;

    // Sub Bullet
    public GameObject _objSubBullet;
}

[Serializable]
public class CharacterBulletInfo
{
    public LevelBulletInfo[] _Info;

    private GameObject _objBullet;
    private LevelBullet _BulletInfo;

    /// <summary>
    /// Uses the level of MyCharacterManager's current character.
    /// </summary>
    public GameObject GetBullet()
    {
        return GetBullet(MyCharacterManager.Instance.m_CharacterInfo._level);
    }

    /// <summary>
    /// Levels start at 1: level 1 reads _Info[0], and with three entries level 5 reads the last
    /// one. The chosen prefab is cached in _objBullet for GetBulletInfo; when _Info is empty the
    /// earlier cached value is returned.
    /// </summary>
    public GameObject GetBullet(int _level)
    {
        if (_Info != null && _Info.Length > 0)
        {
            if (_Info.Length >= _level)
                _objBullet = _Info[_level - 1]._LevelBullet;
            else
                _objBullet = _Info[_Info.Length - 1]._LevelBullet;
        }

        return _objBullet;
    }

    /// <summary>
    /// Reads the LevelBullet component of the prefab last chosen by GetBullet, so GetBullet must
    /// run first; with no prefab it returns the previously cached component or null.
    /// </summary>
    public LevelBullet GetBulletInfo()
    {
        if (_objBullet != null)
            _BulletInfo = _objBullet.GetComponent<LevelBullet>();

        return _BulletInfo;
    }

    public float GetShootSpeed()
    {
        return GetShootSpeed(MyCharacterManager.Instance.m_CharacterInfo._level);
    }

    /// <summary>
    /// Scales the stored speed by 0.01, so 150 becomes 1.5, using the same level lookup as
    /// GetBullet; returns 0 when _Info is empty.
    /// </summary>
    public float GetShootSpeed(int _level)
    {
        float _speed = 0f;

        if (_Info != null && _Info.Length > 0)
        {
            if (_Info.Length >= _level)
                _speed = _Info[_level - 1]._ShootSpeed * 0.01f;
            else
                _speed = _Info[_Info.Length - 1]._ShootSpeed * 0.01f;
        }

        return _speed;
    }
}

[Serializable]
public class LevelBulletInfo
{
    // 총알 발사 속도
    public float _ShootSpeed;
    public GameObject _LevelBullet;
    public string _BulletIcon;
}

[Serializable]
public class RewardSet
{
    public RewardType _type;
    public int _value;
}

[Serializable]
public class LevelReward
{
    public RewardSet[] _rewards;
}
