/*
 * Holds a player's running play statistics, completes missions as counters reach their targets,
 * and saves them to a file under the app's persistent data folder. Each Update method adds to one
 * counter, caps it, and then asks MissionManager to complete matching accumulate missions; boss
 * kills go through BossMissionCheck instead. SaveInfo writes each stat as a Base64-encoded UTF-8
 * "Name:value" line, and LoadInfo parses that format back, so the name strings in both must stay
 * in step. Reset allocates _nBossCount, which SaveInfo and the BossCount branch of LoadInfo index
 * into.
 */
using System;
using System.IO;
using UnityEngine;

[Serializable]
public class RecordInfo
{
    /// <summary>
    /// Joined to Application.persistentDataPath in SaveInfo and LoadInfo to form the full file
    /// path.
    /// </summary>
    public string _strRecordSaveName = "RecordInfo.calvotor";

    private string _strPath = String.Empty;
    private string _strEquipedState = String.Empty;
    /// <summary>
    /// Line prefixes written by SaveInfo, paired by position with the _nValues array it builds;
    /// LoadInfo compares against the same names without the colon, because it splits each line on
    /// ':'.
    /// </summary>
    private readonly String[] _names = new String[] { "ExplosionMeteo:", "GetTreasure:", "DieCount:", "EnemyKill:", "UsedSpecialSkill:", "GetNitro:", "GetMagnet:", "GetLaser:", "PlayCount:", "UsedCash:" };
    private String _strData = String.Empty;

    public int _nPlayCount;
    public int _nHighDistance;
    public int _nTotalHighScore;
    public int _nExplosionMeteo;
    public int _nGetTreasure;
    public int _nCrashCount;
    public int _nEnemyKill;
    public int _nUsedSpecialSkill;
    public int _nGetNitroItem;
    public int _nGetMagnetItem;
    public int _nGetLaserItem;
    /// <summary>
    /// One count per map, sized by Reset and saved as a single colon-joined line.
    /// </summary>
    public int[] _nBossCount;
    public int _nBossTotalCount;
    /// <summary>
    /// Stored in the file as hundredths in an int: 12.5 is saved as 1250 and loaded back as 12.5.
    /// </summary>
    public float _dwUsedCash;

    public RecordInfo()
    {
    }

    public void Reset()
    {
        _nPlayCount = 0;
        _nHighDistance = 0;
        _nTotalHighScore = 0;
        _nExplosionMeteo = 0;
        _nGetTreasure = 0;
        _nCrashCount = 0;
        _nEnemyKill = 0;
        _nUsedSpecialSkill = 0;
        _nGetNitroItem = 0;
        _nGetMagnetItem = 0;
        _nGetLaserItem = 0;

        // Falls back to 17 boss slots when no MapManager exists; otherwise there is one slot per
        // map. Replacing the array discards any boss counts already loaded.
        int length = 17;
        if (MapManager.Instance)
        {
            length = MapManager.Instance.m_Maps.Count;
        }

        _nBossCount = new int[length];
        _nBossTotalCount = 0;
        _dwUsedCash = 0f;
    }

    /// <summary>
    /// Keeps the larger of the stored best and _score and returns it; a lower or equal score leaves
    /// the record unchanged.
    /// </summary>
    public int UpdateTotalHighScore(int _score)
    {
        if (_score > _nTotalHighScore)
        {
            _nTotalHighScore = _score;

            if (_nTotalHighScore > 2147483646)
                _nTotalHighScore = int.MaxValue;
        }

        return _nTotalHighScore;
    }

    public int UpdateHighDistance(int _distance)
    {
        if (_distance > _nHighDistance)
        {
            _nHighDistance = _distance;

            if (_nHighDistance > 2147483646)
                _nHighDistance = int.MaxValue;
        }

        return _nHighDistance;
    }

    /// <summary>
    /// Adds _value, caps the total at 30000, then checks play-count missions against the new total;
    /// for example, 29995 plus 10 stores 30000. The counters below follow the same pattern.
    /// </summary>
    public int UpdatePlayCount(int _value)
    {
        _nPlayCount += _value;

        if (_nPlayCount > 30000)
            _nPlayCount = 30000;

        // Runs after the cap so missions see the capped total.
        MissionCheck(MissionType.PlayCount, _nPlayCount);

        return _nPlayCount;
    }

    public int UpdateExplosionMeteo(int _value)
    {
        _nExplosionMeteo += _value;

        if (_nExplosionMeteo > 30000)
            _nExplosionMeteo = 30000;

        MissionCheck(MissionType.ExplosionMeteo, _nExplosionMeteo);

        return _nExplosionMeteo;
    }

    public int UpdateGetTreasure(int _value)
    {
        _nGetTreasure += _value;

        if (_nGetTreasure > 30000)
            _nGetTreasure = 30000;

        MissionCheck(MissionType.GetTreasure, _nGetTreasure);

        return _nGetTreasure;
    }

    public int UpdateGetNitroItem(int _value)
    {
        _nGetNitroItem += _value;

        if (_nGetNitroItem > 30000)
            _nGetNitroItem = 30000;

        MissionCheck(MissionType.GetNitroItem, _nGetNitroItem);

        return _nGetNitroItem;
    }

    public int UpdateGetMagnetItem(int _value)
    {
        _nGetMagnetItem += _value;

        if (_nGetMagnetItem > 30000)
            _nGetMagnetItem = 30000;

        MissionCheck(MissionType.GetMagnetItem, _nGetMagnetItem);

        return _nGetMagnetItem;
    }

    public int UpdateGetLaserItem(int _value)
    {
        _nGetLaserItem += _value;

        if (_nGetLaserItem > 30000)
            _nGetLaserItem = 30000;

        MissionCheck(MissionType.GetLaserItem, _nGetLaserItem);

        return _nGetLaserItem;
    }

    public int UpdateCrashCount(int _value)
    {
        _nCrashCount += _value;

        if (_nCrashCount > 30000)
            _nCrashCount = 30000;

        // Crash counts are checked under the DieCount mission type and saved under the DieCount
        // name.
        MissionCheck(MissionType.DieCount, _nCrashCount);

        return _nCrashCount;
    }

    public int UpdateEnemyKill(int _value)
    {
        _nEnemyKill += _value;

        // Enemy kills have a cap ten times higher than the other counters, 300000.
        if (_nEnemyKill > 300000)
            _nEnemyKill = 300000;

        MissionCheck(MissionType.EnemyKill, _nEnemyKill);

        return _nEnemyKill;
    }

    public int UpdateUsedSpecialSkill(int _value)
    {
        _nUsedSpecialSkill += _value;

        if (_nUsedSpecialSkill > 30000)
            _nUsedSpecialSkill = 30000;

        MissionCheck(MissionType.UseSpecialSkill, _nUsedSpecialSkill);

        return _nUsedSpecialSkill;
    }

    /// <summary>
    /// Only the total is added to; index picks which Boss mission BossMissionCheck completes. The
    /// return value is always 1.
    /// </summary>
    public int UpdateBossCount(int index, int _value)
    {
        _nBossTotalCount += _value;
        BossMissionCheck(MissionType.Boss, index);
        return 1;
    }

    /// <summary>
    /// Caps the spent cash at 30000 and runs no mission check.
    /// </summary>
    public int UpdateUsedCash(float _value)
    {
        _dwUsedCash += _value;

        if (_dwUsedCash > 30000f)
            _dwUsedCash = 30000f;

        return _nUsedSpecialSkill;
    }

    /// <summary>
    /// Completes each not-yet-complete mission of _type in the accumulate list whose target _value
    /// the total has reached; with a target of 100, a total of 100 completes it. Does nothing
    /// without a MissionManager.
    /// </summary>
    public void MissionCheck(MissionType _type, int _value)
    {
        if (MissionManager.Instance != null)
        {
            foreach (Mission m in MissionManager.Instance.m_listAccumulate.FindAll(a => a._type == _type))
            {
                if (!m._bComplete && _value >= m._value)
                    m.MissionComplete();
            }
        }
    }

    /// <summary>
    /// Completes the Boss mission in m_listTotal whose _index matches, if one exists, then
    /// completes each incomplete BossTotal mission in m_BossMission whose target is at or below
    /// _nBossTotalCount.
    /// </summary>
    public void BossMissionCheck(MissionType _type, int index)
    {
        if (MissionManager.Instance != null)
        {
            Mission m = MissionManager.Instance.m_listTotal.Find(a => (a._type == MissionType.Boss) && (a._index == index));
            if (m != null)
                m.MissionComplete();

            foreach (Mission t in MissionManager.Instance.m_BossMission.FindAll(a => a._type == MissionType.BossTotal))
            {
                if (t != null && !t._bComplete && t._value <= _nBossTotalCount)
                    t.MissionComplete();
            }
        }
    }

    public void SaveInfo()
    {
        // StreamWriter creates the file if it is absent and otherwise overwrites it, so each save
        // replaces the whole record.
        _strPath = Application.persistentDataPath + "/" + _strRecordSaveName;

        _writer = new StreamWriter(_strPath);

        // Order must match _names, since position i is written under _names[i]; adding a stat
        // means adding it to both at the same index. Cash is multiplied by 100 and truncated so
        // that two decimals fit in an int.
        _nValues = new int[] { _nExplosionMeteo, _nGetTreasure, _nCrashCount, _nEnemyKill, _nUsedSpecialSkill, _nGetNitroItem, _nGetMagnetItem, _nGetLaserItem, _nPlayCount, (int)(_dwUsedCash * 100f) };

        for (int i = 0; i < _names.Length; i++)
        {
            // For example, an enemy-kill total of 42 becomes "EnemyKill:42", which is UTF-8
            // encoded and written as one Base64 line.
            _strEquipedState = _names[i] + _nValues[i].ToString();

            bytesToEncode = System.Text.Encoding.UTF8.GetBytes(_strEquipedState);
            encodedText = Convert.ToBase64String(bytesToEncode);
            _writer.WriteLine(encodedText);

            _strEquipedState = null;
        }

        // All boss counts share one line: with three maps holding 1, 0 and 2 it reads
        // "BossCount:1:0:2".
        _strEquipedState = "BossCount";
        for (int i = 0; i < _nBossCount.Length; i++)
            _strEquipedState = _strEquipedState + ":" + _nBossCount[i].ToString();

        bytesToEncode = System.Text.Encoding.UTF8.GetBytes(_strEquipedState);
        encodedText = Convert.ToBase64String(bytesToEncode);
        _writer.WriteLine(encodedText);

        _strEquipedState = "BossTotal:" + _nBossTotalCount.ToString();
        bytesToEncode = System.Text.Encoding.UTF8.GetBytes(_strEquipedState);
        encodedText = Convert.ToBase64String(bytesToEncode);
        _writer.WriteLine(encodedText);

        _strEquipedState = null;

        _writer.Flush();
        _writer.Close();
        _writer.Dispose();

        Debug.Log(_strPath + " : Saved.");
    }

    private StreamWriter _writer;
    private byte[] bytesToEncode;
    private string encodedText;
    private int[] _nValues;

    /// <summary>
    /// Returns false and changes no field when the file is missing; otherwise overwrites each stat
    /// whose name appears in the file and leaves the others as they were.
    /// </summary>
    public bool LoadInfo()
    {
        _strPath = Application.persistentDataPath + "/" + _strRecordSaveName;

        if (!File.Exists(_strPath))
        {
            Debug.Log(_strPath + " : File is not found.");
            return false;
        }

        _reader = new StreamReader(_strPath);
        try
        {

        while (!_reader.EndOfStream)
        {
            _strData = _reader.ReadLine();

            // Each line must be valid Base64 and each value a valid integer, or the exception
            // leaves the method; the finally block still closes the reader.
            decodedBytes = Convert.FromBase64String(_strData);
            decodedText = System.Text.Encoding.UTF8.GetString(decodedBytes);

            // Splitting on ':' puts the name at index 0 and the value at index 1, or the boss
            // values from index 1 onward.
            _strTemp = decodedText.Split(':');

            if (_strTemp[0].Equals("ExplosionMeteo"))
            {
                _nExplosionMeteo = int.Parse(_strTemp[1]);
            }
            else if (_strTemp[0].Equals("GetTreasure"))
            {
                _nGetTreasure = int.Parse(_strTemp[1]);
            }
            else if (_strTemp[0].Equals("DieCount"))
            {
                _nCrashCount = int.Parse(_strTemp[1]);
            }
            else if (_strTemp[0].Equals("EnemyKill"))
            {
                _nEnemyKill = int.Parse(_strTemp[1]);
            }
            else if (_strTemp[0].Equals("UsedSpecialSkill"))
            {
                _nUsedSpecialSkill = int.Parse(_strTemp[1]);
            }
            else if (_strTemp[0].Equals("GetNitro"))
            {
                _nGetNitroItem = int.Parse(_strTemp[1]);
            }
            else if (_strTemp[0].Equals("GetMagnet"))
            {
                _nGetMagnetItem = int.Parse(_strTemp[1]);
            }
            else if (_strTemp[0].Equals("GetLaser"))
            {
                _nGetLaserItem = int.Parse(_strTemp[1]);
            }
            else if (_strTemp[0].Equals("PlayCount"))
            {
                _nPlayCount = int.Parse(_strTemp[1]);
            }
            else if (_strTemp[0].Equals("UsedCash"))
            {
                // Reverses the hundredths encoding from SaveInfo: 1250 loads back as 12.5.
                _dwUsedCash = int.Parse(_strTemp[1]) / 100f;
            }
            else if (_strTemp[0].Equals("BossCount"))
            {
                // Reads no more values than the current array holds, and only those present in the
                // line: with four slots and "BossCount:3:1" only the first two slots change, and
                // extra saved values are dropped.
                for (int i = 1; i <= _nBossCount.Length; i++)
                {
                    if (_strTemp.Length > i)
                    {
                        _nBossCount[i - 1] = int.Parse(_strTemp[i]);
                    }
                }
            }
            else if (_strTemp[0].Equals("BossTotal"))
            {
                _nBossTotalCount = int.Parse(_strTemp[1]);
            }
            else
            {
                // 알수없는 데이타.. 예기치않은 행위.. 추가 데이타.. pass    
            }
        }

        }
        finally
        {
            _reader.Close();
            _reader.Dispose();
        }

        Debug.Log(_strPath + " : Loaded.");

        return true;
    }

    StreamReader _reader;
    byte[] decodedBytes;
    string decodedText;
    string[] _strTemp;
}
