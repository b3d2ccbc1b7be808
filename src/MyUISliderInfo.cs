/*
 * Turns an NGUI slider into a stepped setting from MinValue to MaxValue in steps of 0.1. Start
 * loads a saved value into the slider and label. ChangeValue snaps each move up to the next step,
 * updates the label, saves the value to PlayerPrefs under strSaveName and sends it by SendMessage.
 */
using UnityEngine;

public class MyUISliderInfo : MonoBehaviour
{
    public UISlider mSlider;
    public float MinValue;
    public float MaxValue = 1f;
    public string strLabelType = "{0:0.0#}";
    public UILabel mLabel;
    public GameObject EventReciever;
    public string EventName;
    public bool isSave = true;
    public string strSaveName = "MoveRateValue";

    private int _Count;
    private float _SliderValue = 0.1f;
    private float _CeilValue = -1;

    void Start()
    {
        if(MaxValue <= MinValue)
        {
            MaxValue = MinValue + 1;
        }
        if(mSlider != null)
        {
            // Number of 0.1 steps; example: Min 0 and Max 2 give 20.
            _Count = (int)Mathf.Ceil((MaxValue - MinValue) * 10.0f);
            if(_Count <= 0)
            {
                _Count = 1;
            }
            if(isSave && PlayerPrefs.HasKey(strSaveName))
            {
                // Turns the saved value back into a step count. The label and receiver are updated
                // only when a saved value exists.
                float fValue = (PlayerPrefs.GetFloat(strSaveName) - MinValue)  * 10;
                Debug.Log("Value => "+fValue+", Get Value : "+fValue/_Count);
                if(fValue < 0)
                {
                    fValue = 0;
                }
                _SliderValue = fValue / _Count;
                _CeilValue = fValue;
                mSlider.value = _SliderValue;

                float realValue = MinValue + fValue / 10.0f;

                if(mLabel != null)
                {
                    mLabel.text = string.Format(strLabelType, realValue);
                }
                
                if(EventReciever != null && !string.IsNullOrEmpty(EventName))
                {
                    EventReciever.SendMessage(EventName, realValue);
                }
            }
        }
    }

    public void ChangeValue()
    {
        if(mSlider != null)
        {
            // Example: 20 steps with the slider at 0.33 give step 7, so the slider is set to 0.35
            // and, with Min 0, the value is 0.7.
            float fValue = Mathf.Ceil(mSlider.value * _Count);
            // Returns if the slider already holds the snapped value or the step is unchanged. This
            // also ends any call triggered by setting the slider below.
            if( _SliderValue == mSlider.value || _CeilValue == fValue)
            {
                return;
            }
            _CeilValue = fValue;

            _SliderValue = fValue / _Count;
            mSlider.value = _SliderValue;

            float realValue = MinValue + fValue / 10.0f;
            Debug.Log("Count => "+_Count+", Value => "+fValue / _Count+", Real Value => "+realValue);
            if(mLabel != null)
            {
                mLabel.text = string.Format(strLabelType, realValue);
            }
            if(isSave)
            {
                PlayerPrefs.SetFloat(strSaveName, realValue);
                PlayerPrefs.Save();
            }
            if(EventReciever != null && !string.IsNullOrEmpty(EventName))
            {
                EventReciever.SendMessage(EventName, realValue);
            }
            
        }
    }
}
