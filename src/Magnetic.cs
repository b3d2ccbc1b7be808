/*
 * Pulls dropped items toward the player through a trigger whose size grows with magnet abilities
 * and, for a while, with magnet pickups. Start sets the base trigger scale and a visual effect
 * sized by the ability ratio. AddMagneticSize, called by ItemInfo on pickup, enlarges both and
 * sets m_bGetItem. Update then watches GameManager's magnet count and duration and, when the last
 * pickup runs out or the player crashes, shrinks the effect back with ResetMagnet or removes it
 * with HideMagnet. Their iTween completions call ResetMagnetSize or DestroyMagnet, which restore
 * the trigger scale.
 */
using System;
using UnityEngine;

public class Magnetic : MonoBehaviour
{
	private static Magnetic _instance;

	public GameObject m_objPlayer;

	public float m_dwSpeed = 1f;

	public float m_dwDelay = 0.1f;

	public float m_dwItemSize = 1f;

	public Vector3 m_vMagnetSize = Vector3.one;

	public float m_dwScaleSpeed = 1f;

	public float m_dwMaxScaleRate = 2f;

	/// <summary>
	/// Base trigger scale: the original scale grown by magnet abilities.
	/// </summary>
	private Vector3 m_vThisScale = Vector3.zero;

	private Vector3 m_vOriginSize = Vector3.zero;

	/// <summary>
	/// Effect size from abilities alone, the size ResetMagnet shrinks back to.
	/// </summary>
	private Vector3 m_vEffectSize = Vector3.zero;

	public GameObject m_objMagnetSize;

	private ItemInfo _info;

	private bool m_bGetItem;

	private GameObject m_objTempMagnet;

	/// <summary>
	/// True when abilities give a lasting magnet; decides whether the end of a pickup shrinks the
	/// effect or hides it.
	/// </summary>
	private bool m_bAddedMagnet;

	private bool m_bShowEffect;

	public static Magnetic Instance
	{
		get
		{
			return Magnetic._instance;
		}
	}

	private void Awake()
	{
		Magnetic._instance = this;
		this.m_vOriginSize = base.transform.localScale;
	}

	public void Start()
	{
		if (DataManager.Instance == null)
		{
			return;
		}
		if (base.collider != null)
		{
			// Abilities add to every axis: original (1,1,1) with 0.5 and 0.3 gives (1.8,1.8,1.8).
			this.m_vThisScale = this.m_vOriginSize + Vector3.one * (DataManager.Instance.getAbility(BaseAbility.eBaseAbilityType.Magnet) + MyCharacterManager.getAbilities[2]);
			if (!this.m_bGetItem)
			{
				base.transform.localScale = this.m_vThisScale;
			}
		}
		if (DataManager.Instance.getAbility(BaseAbility.eBaseAbilityType.Magnet) + MyCharacterManager.getAbilities[2] > 0f)
		{
			this.m_bAddedMagnet = true;
			// Effect size is m_vMagnetSize times the ability sum over m_dwMaxScaleRate, capped at
			// 1: a sum of 1 over 2 gives half size, and a sum of 3 gives full size.
			float num = (DataManager.Instance.getAbility(BaseAbility.eBaseAbilityType.Magnet) + MyCharacterManager.getAbilities[2]) / this.m_dwMaxScaleRate;
			if (num > 1f)
			{
				num = 1f;
			}
			this.m_vEffectSize = this.m_vMagnetSize * num;
			if (!this.m_bGetItem)
			{
				this.ShowMagnet(this.m_vEffectSize, this.m_dwScaleSpeed);
			}
		}
		else
		{
			this.m_bAddedMagnet = false;
		}
	}

	private void ShowMagnet(Vector3 _vMax, float _dwSpeed)
	{
		this.m_bShowEffect = true;
		if (this.m_objMagnetSize != null)
		{
			// The effect is created once, starts at zero scale and is parented here, so later
			// calls only retarget its tween.
			if (this.m_objTempMagnet == null)
			{
				this.m_objTempMagnet = (UnityEngine.Object.Instantiate(this.m_objMagnetSize, base.transform.position, base.transform.rotation) as GameObject);
				this.m_objTempMagnet.transform.localScale = Vector3.zero;
				this.m_objTempMagnet.transform.parent = base.transform;
			}
			if (this.m_objTempMagnet != null)
			{
				iTween.Stop(this.m_objTempMagnet, "ScaleTo");
				// Dividing by this object's scale turns the wanted world size into the child's
				// local scale: a wanted 4 under a parent scale of 2 gives 2.
				iTween.ScaleTo(this.m_objTempMagnet, new Vector3(_vMax.x / base.transform.localScale.x, _vMax.y / base.transform.localScale.y, _vMax.z / base.transform.localScale.z), _dwSpeed);
			}
		}
	}

	private void ResetMagnet(Vector3 _vMax, float _dwSpeed)
	{
		this.m_bShowEffect = false;
		if (this.m_objTempMagnet != null)
		{
			iTween.Stop(this.m_objTempMagnet, "ScaleTo");
			iTween.ScaleTo(this.m_objTempMagnet, iTween.Hash(new object[]
			{
				"scale",
				new Vector3(_vMax.x / base.transform.localScale.x, _vMax.y / base.transform.localScale.y, _vMax.z / base.transform.localScale.z),
				"time",
				_dwSpeed,
				"easetype",
				iTween.EaseType.linear,
				"oncomplete",
				"ResetMagnetSize",
				"oncompletetarget",
				base.gameObject,
				"oncompleteparams",
				this.m_vThisScale
			}));
		}
	}

	private void HideMagnet(bool _bDestroy, float _dwSpeed)
	{
		this.m_bShowEffect = false;
		if (this.m_objMagnetSize != null && this.m_objTempMagnet != null)
		{
			iTween.Stop(this.m_objTempMagnet, "ScaleTo");
			iTween.ScaleTo(this.m_objTempMagnet, iTween.Hash(new object[]
			{
				"scale",
				Vector3.zero,
				"time",
				_dwSpeed,
				"easetype",
				iTween.EaseType.linear,
				"oncomplete",
				"DestroyMagnet",
				"oncompletetarget",
				base.gameObject,
				"oncompleteparams",
				_bDestroy
			}));
		}
	}

	private void ResetMagnetSize(Vector3 _origin)
	{
		Debug.Log("Reset!!!!");
		base.transform.localScale = _origin;
		// The parent scale has just changed, so the child's local scale is recomputed to keep its
		// world size at m_vEffectSize.
		this.m_objTempMagnet.transform.localScale = new Vector3(this.m_vEffectSize.x / base.transform.localScale.x, this.m_vEffectSize.y / base.transform.localScale.y, this.m_vEffectSize.z / base.transform.localScale.z);
	}

	private void DestroyMagnet(bool _bDestroy)
	{
		iTween.Stop(base.gameObject);
		base.transform.localScale = this.m_vThisScale;
		// The base trigger scale is restored whether or not the effect is destroyed.
		if (this.m_objTempMagnet != null && _bDestroy)
		{
			UnityEngine.Object.Destroy(this.m_objTempMagnet.renderer.material);
			UnityEngine.Object.Destroy(this.m_objTempMagnet);
		}
	}

	private void Update()
	{
		if (GameManager.Instance == null)
		{
			return;
		}
		if (!Ani_Player.g_bCrash)
		{
			if (this.m_bGetItem && GameManager.Instance.GetMagnetCount() > 0)
			{
				if (this.m_bGetItem && GameManager.Instance.GetMagnetCount() <= 1)
				{
					// With the last pickup running, shrinking starts once the remaining duration
					// is within m_dwScaleSpeed, so the scale tween ends about when the magnet
					// does; m_bShowEffect keeps it from restarting each frame.
					if (this.m_bShowEffect && GameManager.Instance.GetMagnetDuration() <= this.m_dwScaleSpeed)
					{
						if (!this.m_bAddedMagnet)
						{
							this.HideMagnet(true, this.m_dwScaleSpeed);
						}
						else
						{
							float num = (DataManager.Instance.getAbility(BaseAbility.eBaseAbilityType.Magnet) + MyCharacterManager.getAbilities[2]) / this.m_dwMaxScaleRate;
							if (num > 1f)
							{
								num = 1f;
							}
							this.ResetMagnet(this.m_vEffectSize, this.m_dwScaleSpeed);
						}
					}
				}
				else if (!this.m_bShowEffect)
				{
					// While the magnet count is above 1, the effect is kept at pickup size, which
					// adds m_dwItemSize to the ability sum before the same ratio and cap.
					float num2 = (DataManager.Instance.getAbility(BaseAbility.eBaseAbilityType.Magnet) + MyCharacterManager.getAbilities[2] + this.m_dwItemSize) / this.m_dwMaxScaleRate;
					if (num2 > 1f)
					{
						num2 = 1f;
					}
					this.ShowMagnet(this.m_vMagnetSize * num2, this.m_dwScaleSpeed);
				}
				if (GameManager.Instance.GetMagnetDuration() <= 0f && GameManager.Instance.GetUsedMagnetCount() <= 0)
				{
					this.m_bGetItem = false;
				}
			}
		}
		else
		{
			// A crash ends the pickup at once, shrinks or hides the effect and resets
			// GameManager's magnet count.
			this.m_bGetItem = false;
			if (this.m_bShowEffect && !this.m_bAddedMagnet)
			{
				this.HideMagnet(true, this.m_dwScaleSpeed);
			}
			else if (this.m_bShowEffect)
			{
				float num3 = (DataManager.Instance.getAbility(BaseAbility.eBaseAbilityType.Magnet) + MyCharacterManager.getAbilities[2]) / this.m_dwMaxScaleRate;
				if (num3 > 1f)
				{
					num3 = 1f;
				}
				this.ResetMagnet(this.m_vEffectSize, this.m_dwScaleSpeed);
			}
			GameManager.Instance.GetMagnetItemInfo().ResetCount();
		}
	}

	public void AddMagneticSize(float _dwDuration)
	{
		// Every pickup reaches GameManager, but only the first enlarges the trigger, to
		// m_vThisScale plus m_dwItemSize on each axis (1.8 plus 1 gives 2.8); later pickups only
		// change GameManager's magnet state.
		GameManager.Instance.PlayMagnetAction(_dwDuration);
		if (!this.m_bGetItem)
		{
			base.transform.localScale = this.m_vThisScale + this.m_dwItemSize * Vector3.one;
			float num = (DataManager.Instance.getAbility(BaseAbility.eBaseAbilityType.Magnet) + MyCharacterManager.getAbilities[2] + this.m_dwItemSize) / this.m_dwMaxScaleRate;
			if (num > 1f)
			{
				num = 1f;
			}
			this.ShowMagnet(this.m_vMagnetSize * num, this.m_dwScaleSpeed);
			this.m_bGetItem = true;
		}
	}

	private void OnTriggerEnter(Collider other)
	{
		if (other.tag.Equals("DropItem"))
		{
			// Only objects tagged DropItem that carry ItemInfo are pulled.
			this._info = (other.GetComponent(typeof(ItemInfo)) as ItemInfo);
			if (this._info != null)
			{
				if (this.m_objPlayer != null)
				{
					Ani_Player ani_Player = this.m_objPlayer.GetComponent(typeof(Ani_Player)) as Ani_Player;
					if (ani_Player != null && ani_Player.getCrashState())
					{
						return;
					}
					// With a player set, items are pulled to the player after m_dwDelay. Without one,
					// they go to the magnet itself at once, and a crashed player pulls nothing.
					this._info.setMagnetic(this.m_objPlayer, this.m_dwSpeed, this.m_dwDelay);
				}
				else
				{
					this._info.setMagnetic(base.gameObject, this.m_dwSpeed, 0f);
				}
			}
		}
	}
}
