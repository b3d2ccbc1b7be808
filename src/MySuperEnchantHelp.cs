/*
 * Plays every UITweener on this object forward on the first Update after enabling, and in reverse
 * when Close is called. It then waits for the one-shot tweens to finish, deactivates the object if
 * closing, and refreshes the enchant buttons. Disabling resets the start flag, so the next enable
 * replays the opening.
 */
using UnityEngine;
using System.Collections;

public class MySuperEnchantHelp : MonoBehaviour {


	public MySuperEnchant mSuperEnchant;

	
	bool isStart = false;
	
	bool isEnabled = false;
	
	private UITweener[] _tweens;
	
	public bool isEnable
	{
		get{return isEnabled;}
		set
		{
			isEnabled = value;
		}
	}
	
	// Use this for initialization
	void OnEnable()
	{
		isEnable = true;
	}
	
	void OnDisable()
	{
		isEnable = false;
		isStart = false;
	}
	
	// Update is called once per frame
	void Update () {
		if(!isStart)
		{
			isStart = true;
			StartCoroutine("Tween", true);
		}
	}
	
	public void Close()
	{
		StartCoroutine("Tween", false);
	}
	
	
	public IEnumerator Tween(bool isEnable)
	{
		if (_tweens == null) _tweens = GetComponents<UITweener>();
		
		if (_tweens != null)
		{
			for (int i = 0; i < _tweens.Length; ++i)
			{
				_tweens[i].Play(isEnable);
			}
			for (int i = 0; i < _tweens.Length; ++i)
			{
				// Looping tweens stay enabled, so only Once tweens are awaited.
				if (_tweens[i].style == UITweener.Style.Once)
				{
					while (_tweens[i].enabled) yield return null;
				}
			}
		}
		
		
		if(!isEnable)
			this.gameObject.SetActive(false);
		
		if(mSuperEnchant != null)
			mSuperEnchant.CheckButton();
		
		yield return null;
	}
}
