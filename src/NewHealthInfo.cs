/*
 * Tracks the health of the player or an enemy and reacts to each drop. Damage lowers m_dwHealth,
 * then CheckStatus compares it with the previous value: a drop to zero or below starts dying, and
 * any other drop on an enemy flashes its material red and shows its health bar. Dying plays the
 * optional death animation, spawns the explosion, drops items and adds score once each for
 * enemies, removes the player, and finally destroys the object. HealthInit must run before any
 * damage, because the health bar divides by m_dwHealthMax. Coroutines are started and stopped by
 * name, so each one can be restarted or stopped from another method.
 */
using UnityEngine;
using System.Collections;

public class NewHealthInfo : MonoBehaviour
{
    public float m_dwHealth = 1.0f;
    [HideInInspector]
    public float m_dwHealthMax;
    public bool isPlayer;
    public bool isBoss;
    public int m_nScore = 10;
    public int m_nBonus;
    public bool m_bUseCrashCheck;
    public float m_dwBonusTime = 10.0f;
    public float m_dwBossHPRate = 1.0f;
    public float m_dwAxeDamage = 0.5f;
    public float m_dwDamageTime = 0.15f;

    public GameObject m_objExplosion;
    public GameObject m_objDamageParticle;
    public GameObject m_objNoDamageParticle;
    public GameObject m_objDecreaseParticle;

    public string m_strDieAnimation;
    public ItemCreator _ItemCreator;
    public BossItem _BossItemCreator;

    private bool isDie;
    private bool isBlink;
    private bool isDecrease;

    private Color _color;
    private Material _mat;

    private float m_dwHealthTmp = 1.0f;

    private UISlider HealthBar;

    public Vector3 HealthBarOffset = Vector3.zero;

    [HideInInspector]
    public GameObject _particle;

    private bool isCreateItem;

    private bool addScore;

    private bool isExploded;

    private UICamera uiCamera;

    /// <summary>
    /// Records the starting health as the maximum; for example, a starting value of 10 makes every
    /// later bar value health divided by 10.
    /// </summary>
    public void HealthInit()
    {
        m_dwHealthMax = m_dwHealth;
        m_dwHealthTmp = m_dwHealth;
        ColorInit();
    }

    /// <summary>
    /// Only enemies that use the crash check get a private material, so tinting one enemy red never
    /// changes others that share the same material.
    /// </summary>
    public void ColorInit()
    {
        if (!isPlayer && m_bUseCrashCheck)
        {
            // The clone keeps the original colour in _color, so the flash can restore it
            // afterwards.
            _mat = Instantiate(renderer.sharedMaterial) as Material;

            if(_mat != null)
            {
                _color = _mat.color;

                // Reading renderer.material makes a per-object copy in Unity, so that copy is
                // destroyed before the clone replaces it.
                Destroy(renderer.material);
                renderer.material = _mat;
            }
        }
    }

    /// <summary>
    /// Reacts only when health fell since the last check, and then stores the current value. A
    /// heal, or no change, only updates the stored value.
    /// </summary>
    public void CheckStatus()
    {
        if (m_dwHealthTmp > m_dwHealth)
        {
            if (m_dwHealth <= 0)
            {
                Die();
            }
            else
            {
                if (!isPlayer)
                {
                    Blink();

                    // Restarting the coroutine means an enemy that keeps getting hit keeps its bar
                    // visible until 3 seconds after the last hit.
                    StopCoroutine("CheckHealthBar");
                    StartCoroutine("CheckHealthBar", 3.0f);
                }
            }
        }

        m_dwHealthTmp = m_dwHealth;
    }

    /// <summary>
    /// The first call starts the death sequence. A second call, made for example by more damage
    /// while the animation plays, stops that sequence and does all of its steps at once. The
    /// isCreateItem and addScore flags keep the items and score from being given twice.
    /// </summary>
    public void Die()
    {
        if (!isDie)
        {
            StartCoroutine("StartDieAnimation");
            
            isDie = true;
        }
        else
        {
            StopCoroutine("StartDieAnimation");
            if (!isExploded)
            {
                ShowExplosion();
            }

            if (isPlayer)
            {
                if (NewController.Instance != null && !isExploded)
                {
                    NewController.Instance.RemovePlayer();
                }
            }
            else
            {
                if (!isCreateItem)
                {
                    if (!isBoss)
                    {
                        if (_ItemCreator != null)
                        {
                            _ItemCreator.CreateItem(transform.position);
                            isCreateItem = true;
                        }
                    }
                    else
                    {
                        if (_BossItemCreator != null)
                        {
                            _BossItemCreator.DropStart();
                            isCreateItem = true;
                        }
                    }
                }

                if (!addScore)
                {
                    if (NewGameManager.Instance != null)
                    {
                        // A negative bonus counts as zero, so a score of 10 with a bonus of -5
                        // still adds 10.
                        if (m_nBonus < 0)
                        {
                            m_nBonus = 0;
                        }

                        NewGameManager.Instance.AddScore(m_nScore + m_nBonus);

                        addScore = true;
                    }
                }
            }

            if (HealthBar != null)
            {
                StopCoroutine("CheckHealthBar");

                // The boss bar is a shared scene object, so only a per-enemy bar is destroyed
                // here.
                if (!isBoss)
                {
                    Destroy(HealthBar.gameObject);
                }

                HealthBar = null;
            }

            Destroy(gameObject);
        }
    }

    /// <summary>
    /// Restarting the flash makes it last the full delay from the latest hit, not from the first
    /// one.
    /// </summary>
    public void Blink()
    {
        if (m_bUseCrashCheck)
        {
            if (isBlink)
            {
                StopCoroutine("StartBlinkAnimation");
            }

            StartCoroutine("StartBlinkAnimation", 0.1f);
        }
    }

    /// <summary>
    /// Starts draining health only if no drain is already running, so a second bullet does not
    /// double the rate.
    /// </summary>
    public void StartHPDecrease(BaseBullet _bullet)
    {
        if (!isDecrease)
        {
            StartCoroutine("ContinueHPDecrease", _bullet);
        }
    }

    public void StopDecrease()
    {
        if(isDecrease)
        {
            StopCoroutine("ContinueHPDecrease");

            isDecrease = false;
        }
    }

    /// <summary>
    /// Waits until the death animation ends, but only when one is named and the Animation component
    /// is present and enabled; otherwise the explosion and cleanup happen at once.
    /// </summary>
    public IEnumerator StartDieAnimation()
    {
        if(animation != null && animation.enabled && !string.IsNullOrEmpty(m_strDieAnimation))
        {
            animation.Play(m_strDieAnimation);
            while(animation.isPlaying)
            {
                yield return null;
            }
        }

        ShowExplosion();

        if (isPlayer)
        {
            if (NewController.Instance != null)
            {
                NewController.Instance.RemovePlayer();
            }
        }
        else
        {
            if (!isCreateItem)
            {
                if (!isBoss)
                {
                    if (_ItemCreator != null)
                    {
                        _ItemCreator.CreateItem(transform.position);
                        isCreateItem = true;
                    }
                }
                else
                {
                    if (_BossItemCreator != null)
                    {
                        _BossItemCreator.DropStart();
                        isCreateItem = true;
                    }
                }
            }

            if (!addScore)
            {
                if (NewGameManager.Instance != null)
                {
                    if (m_nBonus < 0)
                    {
                        m_nBonus = 0;
                    }

                    NewGameManager.Instance.AddScore(m_nScore + m_nBonus);

                    addScore = true;
                }
            }
        }

        isExploded = true;

        // The one-frame wait comes after the explosion, items and score, and before the bar and
        // the object are destroyed.
        yield return null;

        if (HealthBar != null)
        {
            StopCoroutine("CheckHealthBar");

            if (!isBoss)
            {
                Destroy(HealthBar.gameObject);
            }

            HealthBar = null;
        }

        Destroy(gameObject);
    }

    private void OnDestroy()
    {
        if (_mat != null)
        {
            Destroy(_mat);
        }
    }

    public void ShowExplosion()
    {
        if (m_objExplosion != null)
        {
            Instantiate(m_objExplosion, transform.position, Quaternion.identity);
        }
    }

    public void Damage(float _damage)
    {
        m_dwHealth -= _damage;

        CheckStatus();
    }

    /// <summary>
    /// Deals the bullet's power once per physics step until StopDecrease clears isDecrease or the
    /// bullet is destroyed. For example, a power of 0.05 with a 0.02 s step removes 2.5 health per
    /// second.
    /// </summary>
    public IEnumerator ContinueHPDecrease(BaseBullet _bullet)
    {
        if (!isDecrease)
        {
            isDecrease = true;

            while(isDecrease)
            {
                if (_bullet == null)
                {
                    break;
                }

				Damage(_bullet.m_dwPower);

                if (m_objDecreaseParticle != null)
                {
                    _particle = Instantiate(m_objDecreaseParticle, transform.position, m_objDecreaseParticle.transform.rotation) as GameObject;
                    // Parenting makes the drain effect follow this object.
                    _particle.transform.parent = gameObject.transform;
                    _particle = null;
                }

                yield return new WaitForSeconds(Time.fixedDeltaTime);
            }
        }

        yield return null;
    }

    /// <summary>
    /// Tints the material red for _delay seconds and then restores the colour stored by ColorInit.
    /// isBlink stays true until one frame later.
    /// </summary>
    public IEnumerator StartBlinkAnimation(float _delay)
    {
        if (m_bUseCrashCheck)
        {
            if (_mat != null)
            {
                isBlink = true;
                _mat.SetColor("_Color", Color.red);

                yield return new WaitForSeconds(_delay);

                _mat.SetColor("_Color", _color);
            }
        }

        yield return null;

        isBlink = false;
    }

    /// <summary>
    /// Finds or creates the bar on first use. A normal enemy gets its own bar under the UI centre
    /// object, which tracks this transform at HealthBarOffset. A boss uses the shared boss bar,
    /// which is reset to full.
    /// </summary>
    public IEnumerator CheckHealthBar(float _delay)
    {
        if (HealthBar == null)
        {
            if (NewGameManager.Instance != null)
            {
                if (!isBoss)
                {
                    if (NewGameManager.Instance.m_objCenter != null)
                    {
                        HealthBar = NGUITools.AddChild(NewGameManager.Instance.m_objCenter, NewGameManager.Instance.m_objHPBar.gameObject).GetComponent<UISlider>();
						
						NGUIUnitHUD hud = HealthBar.GetComponent<NGUIUnitHUD>();
						
						if(hud != null) {
							hud.target = transform;
							hud.offset = HealthBarOffset;
						}
                    }
                }
                else
                {
                    if (NewGameManager.Instance.m_objBossHPBar != null)
                    {
                        HealthBar = NewGameManager.Instance.m_objBossHPBar.GetComponentInChildren<UISlider>();

                        if(HealthBar != null)
                        {
                            HealthBar.value = 1.0f;
                        }
                    }
                }
            }
        }

        if (HealthBar != null)
        {
            if (!isBoss)
            {
                HealthBar.gameObject.SetActive(true);

                // The bar shows the remaining fraction: 3 health out of a maximum of 10 gives 0.3.
                // The bar is then hidden after _delay seconds.
                HealthBar.value = m_dwHealth / m_dwHealthMax;

                yield return new WaitForSeconds(_delay);

                HealthBar.gameObject.SetActive(false);
            }
            else
            {
                // The boss bar stays visible and is only refreshed.
                HealthBar.value = m_dwHealth / m_dwHealthMax;
            }
        }

        yield return null;
    }
}
