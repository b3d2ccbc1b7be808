using UnityEngine;
using System.Collections.Generic;

// Button에 추가되는 스크립트이며, Button을 Enable 할때 참조되는 라벨, 스프라이트도 같이 Enable/Disable 해준다.
[AddComponentMenu("NGUI/ExpensionUI/Button")]
[RequireComponent(typeof(UIButton))]
public class MyExpansionUIButton : MonoBehaviour
{
	public UIButton button;
	
	public List<MyExpansionUILabel> buttonLabels;
	
	public List<MyExpansionUISprite> subSprites;
	
	// 버튼이 활성화 되어있는지 체크해주는 프로퍼티
    public bool isEnable
    {
        get
        {
            // The getter reports false when no button is set, even though the labels may still be
            // enabled.
            if (button == null)
                return false;
            else
                return button.isEnabled;
        }
        set
        {
            // With no button, the setter does nothing at all, and the labels and sprites keep
            // their current state.
            if (button != null)
            {
                button.isEnabled = value;
                // The second argument is always the opposite of the first, so both come from the
                // state just assigned, not from the value passed in.
                button.UpdateColor(button.isEnabled, !button.isEnabled);
                
                // 버튼 자체의 활성화에 따른 참조된 라벨의 활성/비활성도 조절해준다.
                if (buttonLabels != null)
                {
                    // Null entries are skipped, so empty slots left in the list do not stop the
                    // rest from being updated.
                    foreach(MyExpansionUILabel tempLabel in buttonLabels)
                    {
                        if (tempLabel != null)
                        {
                            tempLabel.isEnable = value;
                        }
                    }
                }
                
                // 버튼 자체의 활성화에 따른 참조된 스프라이트의 활성/비활성도 조절해준다.
                if (subSprites != null)
                {
                    foreach(MyExpansionUISprite tempSprite in subSprites)
                    {
                        if (tempSprite != null)
                        {
                            tempSprite.isEnable = value;
                        }
                    }
                }
            }
        }
    }
}
