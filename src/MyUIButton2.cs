/*
 * Keeps an NGUI label's colour in step with a Unity UI Button on the same object: disabling this
 * component gives the label the button's disabled colour, and enabling it gives the normal colour.
 */
using UnityEngine;
using UnityEngine.UI;

public class MyUIButton2 : MonoBehaviour
{
	public UILabel defaultLabel;

	// Use this for initialization
	void Start ()
	{
	}
	
	// Update is called once per frame
	void Update ()
	{
	
	}

	void OnDisable()
	{
		if( defaultLabel != null )
		{
			Debug.LogError( "OnDisable 1" );
			ColorBlock recolor = GetComponent<Button>().colors;
			defaultLabel.color = recolor.disabledColor;
			Debug.LogError( "OnDisable 2" );
		}
	}

	void OnEnable()
	{
		if( defaultLabel != null )
		{
			Debug.LogError( "OnEnable 1" );
			ColorBlock recolor = GetComponent<Button>().colors;
			defaultLabel.color = recolor.normalColor;
			Debug.LogError( "OnEnable 2" );
		}
	}
}
