/*
 * Enemy behaviour that flies in along an iTween entry path, plays any attached animation, then
 * chains path moves from a list for as long as that list is non-empty, each move's completion
 * callback starting the next. The first time the chain starts, the enemy's shooters begin firing;
 * for a boss, this also re-enables the manager's bullet shooting and skill button, which Move
 * disabled for the entry. FixedUpdate drains a bonus score linearly over m_dwBonusTime.
 * OnCollisionEnter sorts contacts by tag into instant kills, once-per-object skill and axe hits,
 * bullet hits, and continuous laser or power-shot drain, which OnCollisionExit stops.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/**
 * itween 적용  시작 
 */
public class NewEnemyInfo : NewHealthInfo {
    /// <summary>
    /// One iTween path with its MoveTo settings. It is serializable so the entry path and the path
    /// list can be edited in the Inspector.
    /// </summary>
    [System.Serializable]
    public class itweenPathInfo
    {
        public string pathName = string.Empty;
        public float m_fSpeed;
        public iTween.EaseType _EaseType = iTween.EaseType.linear;
        public iTween.LoopType _LoopType = iTween.LoopType.none;
        public Color pathColor = Color.cyan;
        public int nodeCount;
        /// <summary>
        /// A new path starts with two nodes, both at the origin, until they are edited.
        /// </summary>
        public List<Vector3> nodes = new List<Vector3>() { Vector3.zero, Vector3.zero };
        public bool pathVisible = true;

        public itweenPathInfo(string _name) {
            pathName = _name;
            // Each path built through this constructor gets a random opaque colour, so several
            // paths drawn as gizmos can be told apart.
            pathColor = new Color(Random.Range(0f, 1f), Random.Range(0f, 1f), Random.Range(0f, 1f), 1f);
        }

        public Vector3[] GetPath() {
            return nodes.ToArray();
        }

        public Vector3[] GetPathReversed() {
            // GetRange copies the list, so reversing the copy leaves the stored node order
            // unchanged.
            List<Vector3> revNodes = nodes.GetRange(0, nodes.Count);
            revNodes.Reverse();
            return revNodes.ToArray();
        }

    }

    /// <summary>
    /// When set, RandomMove always replays the path at m_nPathIndex instead of choosing one at
    /// random.
    /// </summary>
    public bool isTest;
    public itweenPathInfo _itweenStartPath;
    public List<itweenPathInfo> _itweenPathInfo;

    public List<NewShooter> _listShooters;

    /// <summary>
    /// Stays false through the entry move and the animation; RandomMove sets it on its first call.
    /// It also holds back a boss's bonus drain until then.
    /// </summary>
    private bool isStart;

    #region Variable Methods

    private BaseBullet _baseBullet;
    /// <summary>
    /// The starting bonus, kept fixed as the base for the drain rate; _dwBonus is the fractional
    /// amount still left.
    /// </summary>
    private int _nBonus;
    private float _dwBonus;

    /// <summary>
    /// Times of the last damage and no-damage particle spawns. Each limits its particle to one per
    /// m_dwDamageTime seconds.
    /// </summary>
    private float _dwDamageTime;
    private float _dwNoDamageTime;

    /// <summary>
    /// The last skill object and the last axe object that dealt damage. Further contacts from that
    /// same object are ignored, so each one hits only once.
    /// </summary>
    private GameObject _specialSkill;
    private GameObject _specialBullet;

    #endregion

    #region Variable Public Methods

    /// <summary>
    /// Also chooses which loop path OnDrawGizmosSelected draws.
    /// </summary>
    [HideInInspector]
    public int m_nPathIndex = 0;

    #endregion


    #region MonoBehaviour Static Methods

    private void Start()
    {
        HealthInit();

        // The bonus starts equal to the score value and then counts down toward zero.
        m_nBonus = m_nScore;
        _nBonus = m_nBonus;
        _dwBonus = (float)_nBonus;

        Move();
    }


    public void FixedUpdate()
    {

        // Wakes a sleeping rigidbody every physics step, so the body is not left asleep while
        // iTween moves it.
        if (rigidbody != null) {
        	// Wake up the rigidbody
        	if (rigidbody.IsSleeping()) {
        		rigidbody.WakeUp();
        	}
        }


        // Non-boss enemies drain their bonus from spawn. Bosses start draining only after the
        // entry move and animation are done.
        if (isStart || isBoss == false) {
            if (_dwBonus > 0) {
                // Linear drain: with _nBonus 100, m_dwBonusTime 10 and fixedDeltaTime 0.02, each
                // step removes 0.2, so the bonus runs out after 500 steps, or 10 seconds. Rounding
                // up keeps it at 1 until the drain is fully done, and Max stops it from going
                // below 0.
                _dwBonus -= _nBonus * (Time.fixedDeltaTime / m_dwBonusTime);
                m_nBonus = Mathf.Max(0, Mathf.CeilToInt(_dwBonus));
            }
        }
    }

    #endregion

    private void Move() {
        // During a boss's entry, bullet shooting and the skill button are switched off. RandomMove
        // turns them back on once, when the entry finishes.
        if (isBoss && NewGameManager.Instance != null) {
            NewGameManager.Instance.isShootBullet = false;

            if (NewGameManager.Instance._SkillButton != null)
                NewGameManager.Instance._SkillButton.LockButton();
        }
        Debug.Log("StartMove");

        // iTween calls the "EndMove" callback by name through SendMessage on this object, which is
        // why a private method can receive it.
        iTween.MoveTo(gameObject, iTween.Hash("path", _itweenStartPath.GetPath(), "speed", _itweenStartPath.m_fSpeed, "easetype", _itweenStartPath._EaseType
            , "looptype", _itweenStartPath._LoopType, "oncomplete", "EndMove"));
    }

    /**
     * 진입 완료 시 
     */
    private void EndMove() {

        StartCoroutine("StartAnimationCheck");
    }

    /// <summary>
    /// Waits until the default animation stops playing, if there is one with clips, then one more
    /// frame, then hands control to RandomMove.
    /// </summary>
    IEnumerator StartAnimationCheck()
    {
        if (animation != null)
        {
            if(animation.GetClipCount() > 0)
            {
                animation.Play();
                while (animation.isPlaying)
                {
                    yield return null;
                }
            }
        }

        yield return null;

        RandomMove();
    }



    private void RandomMove() {
        int randI = -1;

        if (isTest) {
            randI = m_nPathIndex;
        } else {
            // Random.Range with int arguments excludes the upper bound, so the index falls between
            // 0 and Count - 1.
            randI = Random.Range(0, _itweenPathInfo.Count);
        }


        // The oncomplete callback calls RandomMove again, so each finished path starts the next
        // one. With an empty list no move starts, and the enemy stays at the end of its entry
        // path.
        if (_itweenPathInfo != null && _itweenPathInfo.Count > 0)
            iTween.MoveTo(gameObject, iTween.Hash("path", _itweenPathInfo[randI].GetPath(), "speed", _itweenPathInfo[randI].m_fSpeed, "easetype", _itweenPathInfo[randI]._EaseType
                , "looptype", _itweenPathInfo[randI]._LoopType, "oncomplete", "RandomMove"));

        // Runs only on the first call, so shooters are started and boss controls unlocked just
        // once.
        if (!isStart) {

            if (isBoss) {
                if (NewGameManager.Instance != null) {
                    NewGameManager.Instance.isShootBullet = true;
                }

                if (NewGameManager.Instance != null && NewGameManager.Instance._SkillButton != null)
                    NewGameManager.Instance._SkillButton.UnlockButton();
            }

            if (_listShooters != null) {
                for (int i = 0; i < _listShooters.Count; i++) {
                    _listShooters[i].AutoShootBullet();
                }
            }
            isStart = true;
        }
    }

    /**
     * 진입 경로 시각화 
     */
    void OnDrawGizmosSelected() {

        // Draws the entry path in the editor while this object is selected.
        if (_itweenStartPath != null && _itweenStartPath.pathVisible && _itweenStartPath.nodes.Count > 0) {
            iTween.DrawPath(_itweenStartPath.nodes.ToArray(), _itweenStartPath.pathColor);
        }

        if (_itweenPathInfo != null && (_itweenPathInfo.Count > 0 && _itweenPathInfo[m_nPathIndex].pathVisible) && _itweenPathInfo[m_nPathIndex].nodes.Count > 0)
            iTween.DrawPath(_itweenPathInfo[m_nPathIndex].nodes.ToArray(), _itweenPathInfo[m_nPathIndex].pathColor);

    }



    //충돌할때
    void OnCollisionEnter(Collision other) {
        // While the manager's isShootBullet is false, as Move sets it during a boss's entry, the
        // boss takes no damage. Non-laser bullets are removed, and any other object not tagged
        // Player is destroyed.
        if (NewGameManager.Instance != null && isBoss && NewGameManager.Instance.isShootBullet == false) {
            _baseBullet = other.gameObject.GetComponent(typeof(BaseBullet)) as BaseBullet;
            if (_baseBullet != null) {
                if (_baseBullet.m_eType != eBulletType.Laser)
                    _baseBullet.DestroyNotRoot();
            } else if (other.gameObject.tag.Equals("Player") == false) {
                Destroy(other.gameObject);
            }
            return;
        }

        // Contacts are checked in order. Most matching branches break out, so one collision
        // applies its effect at most once.
        foreach (var contact in other.contacts) {

            if (contact.otherCollider.tag.Equals("Player"))	// Player
            {
                if (isBoss == false) {
                    if (contact.thisCollider.tag.Equals("Bullet") == false) {
                        // Touching the player passes more than the remaining health to Damage,
                        // unless this contact is on the enemy's own Bullet-tagged collider. Bosses
                        // are unaffected.
                        Damage(m_dwHealth + 1f);
                    }

                }



                break;

            }

            else if (contact.otherCollider.tag.Equals("Wall"))
            {

                // A wall hit does not break the loop, so later contacts in the same collision are
                // still examined.
                if (isBoss == false) {
                    Damage(m_dwHealth + 1f);
                }
            }

            if (contact.otherCollider.tag.Equals("SpecialSkill"))
            {
                if (_specialSkill != null) {
                    if (_specialSkill == other.gameObject)
                        break;
                }
                if (isBoss == false) {
                    Damage(m_dwHealth + 1f);
                } else {
                    NewSkillInfo _skillItem = other.gameObject.GetComponent<NewSkillInfo>();
                    if (_skillItem != null)
                        Damage(m_dwHealthMax * _skillItem.m_dwDamageRate * m_dwBossHPRate);
                    else
                        Damage(m_dwHealthMax * m_dwBossHPRate);
                }
                _specialSkill = other.gameObject;
                break;
            } else if (contact.otherCollider.tag.Equals("AxePower"))
            {
                if (_specialBullet != null) {
                    if (_specialBullet == other.gameObject)
                        break;
                }
                // The axe deals a fixed fraction of maximum health, to bosses and regular enemies
                // alike.
                Damage(m_dwHealthMax * m_dwAxeDamage);
                _specialBullet = other.gameObject;
                break;
            }


            if (contact.otherCollider.tag.Equals("Bullet"))
            {
                _baseBullet = contact.otherCollider.GetComponent(typeof(BaseBullet)) as BaseBullet;
                if (_baseBullet != null) {
                    // A bullet counts as the player's when this enemy is not a boss, or when the
                    // boss's collider hit here has a tag containing "Enemy". Otherwise the
                    // enemy-bullet branch below applies and no damage is dealt.
                    if (isBoss == false || (isBoss && contact.thisCollider.tag.Contains("Enemy"))) {	// playerBullet
                        if (_baseBullet.m_eType != eBulletType.Tan)	{ // not tan
                            if (m_objDamageParticle != null)
                            {
                                // Limits the damage particle to one per m_dwDamageTime seconds,
                                // however many bullets land.
                                if(Time.time - _dwDamageTime >= m_dwDamageTime)
                                {
                                    _dwDamageTime = Time.time;
                                    Instantiate(m_objDamageParticle, contact.point, Quaternion.identity);
                                }
                            }
                            else if (_baseBullet.m_objParticle != null)
                            {
                                // The fallback particle uses the contact's x and y with the
                                // bullet's z, and is parented to the enemy so it moves with it.
                                _particle = Instantiate(_baseBullet.m_objParticle, new Vector3(contact.point.x, contact.point.y ,contact.otherCollider.transform.position.z), Quaternion.identity) as GameObject;
                                _particle.transform.parent = gameObject.transform;
                            }

                            // For non-bosses a laser drains health continuously until
                            // OnCollisionExit stops it; a boss instead takes the laser's power
                            // once per contact.
                            if (_baseBullet.m_eType == eBulletType.Laser) {
                                if (isBoss == false) {
                                    StartHPDecrease(_baseBullet);
                                } else {
                                    Damage(_baseBullet.m_dwPower);
                                }

                            } else if (_baseBullet.m_eType == eBulletType.Character) {

                                _baseBullet.m_bCrash = true;
                                Damage(_baseBullet.m_dwPower);
                                _baseBullet.DestroyNotRoot();
                            } else {
                                _baseBullet.m_bCrash = true;
                                Damage(_baseBullet.m_dwPower);
                                // Other bullet types are marked as crashed and then handed to
                                // their BulletInfo to act on.
                                contact.otherCollider.GetComponent<BulletInfo>().BulletAction(_baseBullet.m_eType);
                            }
                        } else { // tan
                            // Tan bullets only hurt when they are not enemy-owned, and they are
                            // removed after the hit.
                            if (_baseBullet.isEnemy == false) {
                                if (m_objDamageParticle != null)
                                {
                                    if(Time.time - _dwDamageTime >= m_dwDamageTime)
                                    {
                                        _dwDamageTime = Time.time;
                                        Instantiate(m_objDamageParticle, contact.point, Quaternion.identity);
                                    }
                                }
                                else if (_baseBullet.m_objParticle != null)
                                {
                                    _particle = Instantiate(_baseBullet.m_objParticle, new Vector3(contact.point.x, contact.point.y ,contact.otherCollider.transform.position.z), Quaternion.identity) as GameObject;
                                    _particle.transform.parent = gameObject.transform;
                                }

                                _baseBullet.m_bCrash = true;
                                Damage(_baseBullet.m_dwPower);
                                _baseBullet.DestroyNotRoot();
                            }
                        }
                    } else { // enemyBullet

                        // Enemy bullets never damage this enemy. They only show the no-damage
                        // particle, throttled by its own timestamp but the same interval, and are
                        // removed or told they crashed.
                        if (_baseBullet.m_eType != eBulletType.Tan) {
                            if (m_objNoDamageParticle != null)
                            {
                                if(Time.time - _dwNoDamageTime >= m_dwDamageTime)
                                {
                                    _dwNoDamageTime = Time.time;
                                    Instantiate(m_objNoDamageParticle, contact.point, Quaternion.identity);
                                }
                            }
                            else if (_baseBullet.m_objParticle != null)
                            {
                                _particle = Instantiate(_baseBullet.m_objParticle, new Vector3(contact.point.x, contact.point.y ,contact.otherCollider.transform.position.z), Quaternion.identity) as GameObject;
                                _particle.transform.parent = gameObject.transform;
                            }

                            if (_baseBullet.m_eType  == eBulletType.Laser) {
                                //nothing
                            } else if (_baseBullet.m_eType == eBulletType.Character) {
                                _baseBullet.m_bCrash = true;
                                _baseBullet.DestroyNotRoot();
                            } else {
                                _baseBullet.m_bCrash = true;
                                contact.otherCollider.GetComponent<BulletInfo>().BulletAction(_baseBullet.m_eType);
                            }

                        } // not tan
                        else {
                            if (_baseBullet.isEnemy == false) {
                                if (m_objNoDamageParticle != null)
                                {
                                    if(Time.time - _dwNoDamageTime >= m_dwDamageTime)
                                    {
                                        _dwNoDamageTime = Time.time;
                                        Instantiate(m_objNoDamageParticle, contact.point, Quaternion.identity);
                                    }
                                }
                                else if (_baseBullet.m_objParticle != null)
                                {
                                    _particle = Instantiate(_baseBullet.m_objParticle, new Vector3(contact.point.x, contact.point.y ,contact.otherCollider.transform.position.z), Quaternion.identity) as GameObject;
                                    _particle.transform.parent = gameObject.transform;
                                }
                                _baseBullet.DestroyNotRoot();
                            }
                        }
                    }
                }
                // After the first bullet contact the loop ends, whether or not the bullet had a
                // BaseBullet.
                break;
            } else if (contact.otherCollider.tag.Equals("PowerShot"))
            {
                // A power shot drains non-boss enemies continuously; bosses only get the hit
                // particle.
                PowershotInfo _bullet = contact.otherCollider.GetComponent(typeof(PowershotInfo)) as PowershotInfo;
                if (_bullet != null) {
                    if (isBoss == false) {
                        StartHPDecrease(_bullet);
                    }

                    if (_bullet.m_objParticle != null) {
                        _particle = Instantiate(_bullet.m_objParticle, new Vector3(contact.point.x, contact.point.y, contact.otherCollider.transform.position.z), Quaternion.identity) as GameObject;
                        _particle.transform.parent = gameObject.transform;
                    }
                }

                break;
            }
        } 		// Collision check
    }

    /// <summary>
    /// When a laser or power shot stops touching a non-boss enemy, the continuous drain started in
    /// OnCollisionEnter is stopped.
    /// </summary>
    void OnCollisionExit(Collision other) {
        Collider otherCollider = other.collider;
        {
            if (otherCollider != null) {
                if (otherCollider.tag.Equals("Bullet"))
                {
                    _baseBullet = otherCollider.GetComponent(typeof(BaseBullet)) as BaseBullet;
                    if (_baseBullet != null && _baseBullet.m_eType == eBulletType.Laser) {
                        if (isBoss == false)
                            StopDecrease();
                    }
                } else if (otherCollider.tag.Equals("PowerShot"))
                {
                    PowershotInfo _bullet = otherCollider.GetComponent(typeof(PowershotInfo)) as PowershotInfo;
                    if (_bullet != null) {
                        if (isBoss == false)
                            StopDecrease();
                    }
                }
            }
        }
    }
}
