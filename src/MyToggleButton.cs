/*
 * Two-state toggle: each click flips the state, swaps the button sprite to the checked or
 * unchecked name, and sends the new state as a bool to the method named functionName on
 * eventReceiver.
 */
using UnityEngine;

public class MyToggleButton : MonoBehaviour
{
    public string functionName = "OnActivate";

    public UISprite ButtonSprite;

    public string CheckedSpriteName;

    public string UnCheckedSpriteName;

    public bool startsChecked;

    public GameObject eventReceiver;

    public OnStateChange onStateChange;

    bool isChecked;

    private void Start()
    {
        isChecked = startsChecked;

        Set(isChecked);
    }

    /// <summary>
    /// NGUI sends OnClick to this object when it is clicked.
    /// </summary>
    void OnClick()
    {
        isChecked = !isChecked;

        Set(isChecked);
    }

    void Set(bool _isChecked)
    {
        if (ButtonSprite != null)
        {
            if (_isChecked)
            {
                // An empty sprite name leaves the current sprite as it is.
                if (!string.IsNullOrEmpty(CheckedSpriteName))
                {
                    ButtonSprite.spriteName = CheckedSpriteName;
                }
            }
            else
            {
                if (!string.IsNullOrEmpty(UnCheckedSpriteName))
                {
                    ButtonSprite.spriteName = UnCheckedSpriteName;
                }
            }
        }

        if (eventReceiver != null && !string.IsNullOrEmpty(functionName))
        {
            // With DontRequireReceiver, nothing fails if the receiver has no method by that name.
            eventReceiver.SendMessage(functionName, _isChecked, SendMessageOptions.DontRequireReceiver);
        }
    }

    public void Reset()
    {
        isChecked = false;
        Set(isChecked);
    }

    public delegate void OnStateChange(bool state);
}
