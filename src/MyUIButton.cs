/*
 * Drives an NGUI button's look and its click dispatch. Each state (normal, pressed, disabled)
 * picks its sprite through a localization key and sets matching label colours. The enabled state
 * is the collider's enabled flag, and UpdateImage reads it on every refresh. A click sends a named
 * message to a chosen object, and a static lock shared by all instances ignores further clicks
 * until Update releases it after a short delay.
 */
using UnityEngine;

public class MyUIButton : MonoBehaviour
{
	/// <summary>
	/// Shared by every MyUIButton: once any non-toggle button is clicked, all of them ignore clicks
	/// until Update resets this.
	/// </summary>
	static public bool isActive = false;

	public UISprite target;
	public string normalSprite;
	public string pressedSprite;
	public string disabledSprite;

	public bool isSetPrefix;
	public string AddedSpriteName; // 키값에서 제외하고 여기에 넣어준다.

	[System.Serializable]
	public class LabelColorSet
	{
		public Color labelColor;
		public Color effectColor;

		public LabelColorSet(Color label, Color effect)
		{
			this.labelColor = label;
			this.effectColor = effect;
		}
	}
	public LabelColorSet normalLabelColor = new LabelColorSet(Color.white, Color.white);
	public LabelColorSet pressLabelColor = new LabelColorSet(Color.magenta, Color.white);
	public LabelColorSet disableLabelColor = new LabelColorSet(Color.gray, Color.white);

	public UILabel defaultLabel;

	public GameObject eventReciever;
	public string eventName;

	public enum eEventOption
	{
		_string,
		_float,
		_int,
		_none
	}

	public eEventOption m_Option = eEventOption._string;
	public string eventOptionName;

	public bool isToggle = false;

	private string strSpriteName = string.Empty;
	/// <summary>
	/// Update releases the lock only once the accumulated time exceeds this; at 60 fps that takes 7
	/// frames, about 0.117 seconds.
	/// </summary>
	private float _dwDelay = 0.1f;
	private static float _dwTime = 0.0f;
	private static int _nFrame = -1;

	/// <summary>
	/// Mirrors the collider's enabled flag, so with no collider it reads false and the setter does
	/// nothing; the image refreshes only when the value actually changes.
	/// </summary>
	public bool isEnabled
	{
		get
		{
			Collider col = collider;
			return col && col.enabled;
		}
		set
		{
			Collider col = collider;
			if (!col) return;

			if (col.enabled != value)
			{
				col.enabled = value;
				UpdateImage();
			}
		}
	}


	void OnEnable()
	{
		UpdateImage();
		isActive = false;
	}


	void Awake()
	{
		if (target == null) target = GetComponentInChildren<UISprite>();
	}

	void OnPress(bool pressed)
	{
		if( pressed )
		{
			if (target != null)
			{
                // With isSetPrefix the suffix is appended after the lookup, so key "a" localized
                // to "b" with suffix "_c" gives sprite "b_c".
                if (!isSetPrefix)
				    strSpriteName = Localization.instance.Get(pressedSprite);
                else
					strSpriteName = Localization.instance.Get(pressedSprite) + AddedSpriteName;
				// An empty lookup result leaves the current sprite in place, but MakePixelPerfect
				// still runs.
				if (!string.IsNullOrEmpty(strSpriteName))
                    target.spriteName = strSpriteName;
                target.MakePixelPerfect ();
			}

			if (defaultLabel != null)
			{
				defaultLabel.color = pressLabelColor.labelColor;
				defaultLabel.effectColor = pressLabelColor.effectColor;
			}
		}
		else
		{
			UpdateImage();
		}
	}


	public void RefreshSprite()
	{
		UpdateImage();
	}
	

	public void OnClick()
	{
		// isActive연결에 대한 체크
		Debug.Log( "OnClick -> " + isActive.ToString() );

		if( !isActive && isEnabled )
		{
			Debug.Log( "OnClick -> " + isActive.ToString() );
			if( isToggle )
			{
				// A toggle button disables its own collider instead of taking the shared lock, so
				// it stays unclickable until isEnabled is set true again.
				isEnabled = false;
			}
			else
			{
				isActive = true;
			}
			UpdateImage();

			if (eventReciever != null && !string.IsNullOrEmpty(eventName))
			{
				// The option text must parse as the chosen type; with _none, or with no option
				// text, the message is sent without an argument.
				if( !string.IsNullOrEmpty( eventOptionName ) )
				{
					switch( m_Option )
					{
					case eEventOption._string: 	eventReciever.SendMessage( eventName, eventOptionName ); break;
					case eEventOption._float: 	eventReciever.SendMessage( eventName, float.Parse( eventOptionName, System.Globalization.CultureInfo.InvariantCulture ) ); break;
					case eEventOption._int: 	eventReciever.SendMessage( eventName, int.Parse( eventOptionName ) ); break;
					default: 					eventReciever.SendMessage( eventName ); break;
					}
				}
				else
				{
					eventReciever.SendMessage(eventName);
				}
			}
		}
	}


	void Update()
	{
		if( isActive )
		{
			if( _nFrame != Time.frameCount )
			{
				_nFrame = Time.frameCount;
				_dwTime += Time.deltaTime;
			}
			if( _dwTime > _dwDelay )
			{
				_dwTime = 0.0f;
                isActive = false;
			}
		}
		else if( _dwTime > 0.0f )
		{
			_dwTime = 0.0f;
		}
	}


	void UpdateImage()
	{
		if (target != null)
		{
			if (isEnabled)
			{
                if (!isSetPrefix)
				    strSpriteName = Localization.instance.Get(normalSprite);
                else
					strSpriteName = Localization.instance.Get(normalSprite) + AddedSpriteName;
			}
			else
			{
                if (!isSetPrefix)
                    strSpriteName = Localization.instance.Get(disabledSprite);
                else
					strSpriteName = Localization.instance.Get(disabledSprite) + AddedSpriteName;
			}

			if (!string.IsNullOrEmpty(strSpriteName))
                target.spriteName = strSpriteName;
            target.MakePixelPerfect ();
		}

		if (defaultLabel != null)
		{
			if (isEnabled)
			{
				defaultLabel.color = normalLabelColor.labelColor;
				defaultLabel.effectColor = normalLabelColor.effectColor;
			}
			else
			{
				defaultLabel.color = disableLabelColor.labelColor;
				defaultLabel.effectColor = disableLabelColor.effectColor;
			}
		}
	}
}
