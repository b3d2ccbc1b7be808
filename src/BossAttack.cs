/*
 * Runs a boss's repeating charge-and-fire visual cycle. StartAttack launches StartReadyAnimation
 * once; after a start delay it grows a ready effect, shrinks it while growing a shoot effect,
 * shrinks the shoot effect back to its first scale, waits a random level-based pause and restarts
 * itself. The clones are parented to the boss and kept in fields, which CancelAttack reads to tear
 * down whatever stage m_eShootStep reports. CheckSpecialSkill polls Ani_Player's special-skill
 * state, cancelling the cycle when the skill starts and restarting it when it ends. Timing comes
 * from level / 10 used as an array index, clamped to the last entry.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;



public class BossAttack : MonoBehaviour
{

    /// <summary>
    /// Read with m_dwAttackMaxDelay at the same level-band index; the pair bounds the random pause
    /// between cycles, e.g. level 15 gives index 1 and a pause of 1 to 2.5 seconds.
    /// </summary>
    public float[] m_dwAttackMinDelay = {1f,1f,1f};
    public float[] m_dwAttackMaxDelay = { 5f, 2.5f, 2.5f };

    public UnityEngine.Vector3 m_vReadyScaleTo = Vector3.one;
    public float m_dwReadyTime = 1.0f;
    public UnityEngine.Vector3 m_vShootScaleTo = Vector3.one;
    /// <summary>
    /// Tween time per level band: level 7 uses index 0 (0.2 s); level 45 gives index 4, past the
    /// end, so the last entry (0.3 s) is used.
    /// </summary>
    public float[] m_dwShootTime = { 0.2f, 0.2f, 0.3f };


    /// <summary>
    /// Read from MyCharacterManager in Start; only its value divided by 10 is used, as an index
    /// into the delay and shoot-time arrays.
    /// </summary>
    private int m_nLevel = 1;

    public float m_dwStartDelay = 0;

    public GameObject m_objReady;
    public iTween.EaseType m_eReadyEase;
    public GameObject m_objShoot;
    public iTween.EaseType m_eShootEase;

    public enum eShootStep
    {
        None = 0,
        Ready,
        Shoot,
        End
    }
    public eShootStep m_eShootStep;
    private Hashtable m_Hash;
    /// <summary>
    /// The shoot clone's local scale as instantiated, which is the target when it shrinks back at
    /// the End stage or on cancel.
    /// </summary>
    private Vector3 m_vSizeTemp;
    private GameObject m_objReadyClone;
    private GameObject m_objShootClone;

    private bool m_bStartAttack = false;
    /// <summary>
    /// Set while the player's special skill runs; a cycle that reaches its check in that state ends
    /// without rescheduling itself.
    /// </summary>
    private bool m_bUsedSpecialSkill = false;

    void Start()
    {
        m_nLevel = MyCharacterManager.Instance.m_CharacterInfo._level;
        m_eShootStep = eShootStep.None;
    }

    public void StartAttack()
    {
        if (!m_bStartAttack)
        {
            m_bStartAttack = true;
            // Started by name so that StopCoroutine with the same string, used in CancelAttack,
            // can stop it.
            StartCoroutine("StartReadyAnimation");
        }
    }

    IEnumerator StartReadyAnimation()
    {        
        yield return new WaitForSeconds(m_dwStartDelay);

        // With the special skill active the cycle ends here; CheckSpecialSkill starts it again
        // once the skill ends.
        if (!m_bUsedSpecialSkill)
        {
            iTween _tween = null;

            if (m_objReady != null)
            {
                m_eShootStep = eShootStep.Ready;
                // Parenting makes the clone follow the boss and be destroyed along with it.
                m_objReadyClone = Instantiate(m_objReady, transform.position, Quaternion.identity) as GameObject;
                m_objReadyClone.transform.parent = transform;

                // Clones with a legacy particle emitter are sized by tweening a number from 0 to
                // m_vReadyScaleTo.x, which SizeUpdate on this object writes into the particle
                // sizes; other clones scale their transform.
                if (m_objReadyClone.particleEmitter != null)
                {
                    m_Hash = new Hashtable();
                    m_Hash.Add("from", 0f);
                    m_Hash.Add("to", m_vReadyScaleTo.x);
                    m_Hash.Add("time", m_dwReadyTime);
                    m_Hash.Add("easetype", iTween.EaseType.easeInOutCubic);

                    m_Hash.Add("onupdate", "SizeUpdate");
                    m_Hash.Add("onupdatetarget", gameObject);

                    iTween.ValueTo(m_objReadyClone, m_Hash);
                }
                else
                {
                    m_Hash = new Hashtable();
                    m_Hash.Add("scale", m_vReadyScaleTo);
                    m_Hash.Add("time", m_dwReadyTime);
                    m_Hash.Add("islocal", true);
                    m_Hash.Add("easetype", m_eReadyEase);

                    iTween.ScaleTo(m_objReadyClone, m_Hash);
                }       
            }

            if (m_objReadyClone != null)
            {
                // iTween adds itself as a component on the tweened object and removes itself when
                // the tween ends, so this reference tracks the running tween.
                _tween = m_objReadyClone.GetComponent<iTween>();
            }

            // Waits frame by frame until the tween component is destroyed, since a destroyed Unity
            // object compares equal to null; with no tween found the loop is skipped.
            while (_tween != null)
            {
                yield return null;
            }


            if (m_objReadyClone != null)
            {
                if (m_objReadyClone.particleEmitter != null)
                {
                    m_Hash = new Hashtable();
                    m_Hash.Add("from", m_vReadyScaleTo.x);
                    m_Hash.Add("to", 0f);

                    // With three entries, level 23 gives 23 / 10 = 2 and selects 0.3 s, and level
                    // 30 or above falls back to the last entry.
                    if (m_nLevel / 10 < m_dwShootTime.Length)
                        m_Hash.Add("time", m_dwShootTime[m_nLevel / 10]);
                    else
                        m_Hash.Add("time", m_dwShootTime[m_dwShootTime.Length - 1]);

                    m_Hash.Add("easetype", iTween.EaseType.easeInOutCubic);

                    m_Hash.Add("onupdate", "SizeUpdate");
                    m_Hash.Add("onupdatetarget", gameObject);

                    iTween.ValueTo(m_objReadyClone, m_Hash);
                }
                else
                {
                    m_Hash = new Hashtable();
                    m_Hash.Add("scale", Vector3.zero);
                    if (m_nLevel / 10 < m_dwShootTime.Length)
                        m_Hash.Add("time", m_dwShootTime[m_nLevel / 10]);
                    else
                        m_Hash.Add("time", m_dwShootTime[m_dwShootTime.Length - 1]);

                    m_Hash.Add("islocal", true);
                    m_Hash.Add("easetype", m_eReadyEase);

                    iTween.ScaleTo(m_objReadyClone, m_Hash);
                }
            }
            // Change step to shoot
            m_eShootStep = eShootStep.Shoot;

            // The shoot clone's grow starts in the same frame as the ready clone's shrink, so the
            // two overlap.
            m_Hash = new Hashtable();
            m_Hash.Add("scale", m_vShootScaleTo);
            if (m_nLevel / 10 < m_dwShootTime.Length)
                m_Hash.Add("time", m_dwShootTime[m_nLevel / 10]);
            else
                m_Hash.Add("time", m_dwShootTime[m_dwShootTime.Length - 1]);

            m_Hash.Add("islocal", true);
            m_Hash.Add("easetype", m_eShootEase);
            if (m_objShoot != null)
            {
                m_objShootClone = Instantiate(m_objShoot, transform.position, Quaternion.identity) as GameObject;
                m_objShootClone.transform.parent = transform;

                // Stored before scaling so the End stage and CancelAttack can return the clone to
                // it.
                m_vSizeTemp = m_objShootClone.transform.localScale;

                iTween.ScaleTo(m_objShootClone, m_Hash);
            }            
            
            // With no ready clone, _tween is still null or the already finished tween, so this
            // wait passes at once.
            if (m_objReadyClone != null)
            {
                _tween = m_objReadyClone.GetComponent<iTween>();
            }

            while (_tween != null)
            {
                yield return null;
            }

            Destroy(m_objReadyClone);           

            if (m_objShootClone != null)
            {
                _tween = m_objShootClone.GetComponent<iTween>();
            }
            // The shoot clone must finish growing before the End stage begins.
            while (_tween != null)
            {
                yield return null;
            }

            // Change step to end
            m_eShootStep = eShootStep.End;

            // Shrinks the shoot clone back to its instantiated scale over the same level-based
            // time.
            m_Hash = new Hashtable();
            m_Hash.Add("scale", m_vSizeTemp);
            if (m_nLevel / 10 < m_dwShootTime.Length)
                m_Hash.Add("time", m_dwShootTime[m_nLevel / 10]);
            else
                m_Hash.Add("time", m_dwShootTime[m_dwShootTime.Length - 1]);

            m_Hash.Add("islocal", true);
            m_Hash.Add("easetype", m_eShootEase);
            if (m_objShootClone != null)
            {
                iTween.ScaleTo(m_objShootClone, m_Hash);
            }         

            if (m_objShootClone != null)
            {
                _tween = m_objShootClone.GetComponent<iTween>();
            }
            
            while (_tween != null)
            {
                yield return null;
            }
        
            Destroy(m_objShootClone);            

            m_Hash = null;

            // Level 52 gives 5, which is clamped to 2 when the min-delay array has three entries;
            // the max-delay array is read at the same index.
            int DelayIndex = m_nLevel / 10;
            if (m_dwAttackMinDelay.Length <= DelayIndex) DelayIndex = m_dwAttackMinDelay.Length - 1;

            Debug.LogWarning("Attack Delay Index : " + DelayIndex);

            // Float Random.Range includes both ends, so the pause lies within the band's min and
            // max.
            float _randomDelay = Random.Range(m_dwAttackMinDelay[DelayIndex], m_dwAttackMaxDelay[DelayIndex]);
            yield return new WaitForSeconds(_randomDelay);
            // Restarting by name creates a new coroutine each cycle, which a stop by the same name
            // can still reach.
            StartCoroutine("StartReadyAnimation");
        }        
    }

    /// <summary>
    /// Callback for the ValueTo tweens; writes the value as both min and max particle size so every
    /// particle shares one size.
    /// </summary>
    void SizeUpdate(float _value)
    {
        if (m_objReadyClone != null)
        {
            m_objReadyClone.particleEmitter.minSize = _value;
            m_objReadyClone.particleEmitter.maxSize = _value;
        }
    }

    /// <summary>
    /// Unwinds the current stage with fast 0.1 s tweens, walking the stages with goto. None and
    /// Ready shrink and destroy the ready clone, then continue to Shoot if a shoot clone exists.
    /// Shoot and End return the shoot clone to its stored scale and destroy it.
    /// </summary>
    public IEnumerator CancelAttack()
    {
        // Stops the cycle first so it spawns no new clones while this coroutine unwinds the
        // current ones.
        StopCoroutine("StartReadyAnimation");

        iTween _tween = null;

        switch (m_eShootStep)
        {
            case eShootStep.None:
                Debug.LogError("Boss : None -> Special Skill");
                StopCoroutine("StartReadyAnimation");
                goto case eShootStep.Ready;

            case eShootStep.Ready:                
                if (m_objReadyClone != null)
                {
                    Debug.LogError("Boss : Ready -> Special Skill");
                    iTween.Stop(m_objReadyClone);
                    // Removes any tween component left on the clone before the quick shrink is
                    // added.
                    if (m_objReadyClone.GetComponent<iTween>() != null)
                        Destroy(m_objReadyClone.GetComponent<iTween>());

                    if (m_objReadyClone.particleEmitter != null)
                    {
                        m_Hash = new Hashtable();
                        m_Hash.Add("from", m_vReadyScaleTo.x);
                        m_Hash.Add("to", 0f);
                        m_Hash.Add("time", 0.1f);
                        m_Hash.Add("easetype", iTween.EaseType.easeInOutCubic);

                        m_Hash.Add("onupdate", "SizeUpdate");
                        m_Hash.Add("onupdatetarget", gameObject);

                        iTween.ValueTo(m_objReadyClone, m_Hash);
                    }
                    else
                    {
                        m_Hash = new Hashtable();
                        m_Hash.Add("scale", Vector3.zero);
                        m_Hash.Add("time", 0.1f);
                        m_Hash.Add("islocal", true);
                        m_Hash.Add("easetype", m_eReadyEase);

                        iTween.ScaleTo(m_objReadyClone, m_Hash);
                    }
                    m_Hash = null;
                }

                if (m_objReadyClone != null)
                {
                    _tween = m_objReadyClone.GetComponent<iTween>();
                }

                while (_tween != null)
	            {
	                yield return null;
	            }

                Destroy(m_objReadyClone);
                // Cleared so that the Shoot case, entered next, does not jump back to Ready for a
                // clone already destroyed.
                m_objReadyClone = null;
                if (m_objShootClone != null)
                    goto case eShootStep.Shoot;
                break;

            case eShootStep.Shoot:                
                // Reached from End or directly: a ready clone that is still alive is unwound first
                // through Ready, which then comes back here.
                if (m_objReadyClone != null)
                {
                    goto case eShootStep.Ready;
                }
                else if (m_objShootClone != null)
                {
                    Debug.LogError("Boss : Shoot -> Special Skill");
                    iTween.Stop(m_objShootClone);                    
                    m_Hash = new Hashtable();
                    m_Hash.Add("scale", m_vSizeTemp);
                    m_Hash.Add("time", 0.1f);
                    m_Hash.Add("islocal", true);
                    m_Hash.Add("easetype", m_eShootEase);
                    if (m_objShootClone != null)
                    {
                        iTween.ScaleTo(m_objShootClone, m_Hash);
                    }                                               
                    
                    m_Hash = null;
                }
                if (m_objShootClone != null)
                {
                    _tween = m_objShootClone.GetComponent<iTween>();
                }

                while (_tween != null)
                {
                    yield return null;
                }
                Destroy(m_objShootClone);
                break;

            case eShootStep.End:
                goto case eShootStep.Shoot;

            default:
                break;
        }

        yield return null;
    }

    /// <summary>
    /// Polls the skill state every frame. When the skill starts, it marks the boss halted and waits
    /// for CancelAttack to finish; when the skill ends, it clears the mark and restarts the cycle.
    /// Either change, or a missing Ani_Player, ends the loop, and the method restarts itself one
    /// frame later so polling goes on.
    /// </summary>
    IEnumerator CheckSpecialSkill()
    {
        while (true)
        {
            if(Ani_Player.Instance != null)
            {
                if (m_bUsedSpecialSkill && !Ani_Player.Instance.GetSpecialSkillState())
                {
                    // 보스 원래대로..
                    m_bUsedSpecialSkill = false;
                    Debug.LogError("Boss : Stop Special Skill -> Restart Shoot");
                    StartCoroutine("StartReadyAnimation");
                    break;
                }
                else if (!m_bUsedSpecialSkill && Ani_Player.Instance.GetSpecialSkillState())
                {
                    // 보스 멈춰뜨리기..
                    m_bUsedSpecialSkill = true;
                    Debug.LogError("Boss : Start Special Skill -> Cancel Shoot");
                    // Yielding on the named coroutine resumes this one only after the teardown has
                    // completed.
                    yield return StartCoroutine("CancelAttack");
                    break;
                }
                    
                yield return null;
            }
           
            else
            {
                break;
            }
        }
        yield return null;
       
        StartCoroutine("CheckSpecialSkill");
    }

    #region ObjectPool Settup
    public void DestroyObject(GameObject obj)
    {
        if (obj != null)
        {
            Destroy(obj);
        }
        else
        {
            Debug.LogError("Boss : Destroy object is not found.");
        }
    }

    #endregion

    /// <summary>
    /// Stops the special-skill polling when the boss is destroyed.
    /// </summary>
    public void OnDestroy()
    {
		CancelAttack();
        StopCoroutine("CheckSpecialSkill");
    }    
}
