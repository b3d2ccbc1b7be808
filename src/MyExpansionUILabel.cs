using UnityEngine;
using System.Collections.Generic;

// Label에 추가되는 스크립트이며, Label 활성/비활성, 텍스트 스트링스테이블 대응, 활성/비활성화시 라벨의 색상을 맞추기 위함.
[RequireComponent(typeof(UILabel))]
[AddComponentMenu("NGUI/ExpensionUI/Label")]
public class MyExpansionUILabel : MonoBehaviour
{
	// 라벨 텍스트 형식 체크를 위한 타입, 싱글인지, 멀티(리스트)인지
	public enum eTextType
    {
        SingleText = 0,
        MultiText,
    }
    public eTextType textType = eTextType.SingleText;
    
    // 스트링스테이블 대응을 위한 체크
    public bool isLocalize;

    // 라벨(UILabel) 자체
    public UILabel Label;

    // 라벨 텍스트 포맷 ("{0} {1} / {2}"), ChangeText()함수 대치(재)하용시 활용(예: 0/10 -> 10/10)
    public string textFormat;
    public string text;
    
    // 라벨 리스트
    public List<string> textList;
    
    /// <summary>
    /// -1 means no entry from textList has been chosen yet. Change() then shows the current text as
    /// it is.
    /// </summary>
    public int textIndex = -1;
    
    // 라벨 활성/비활성을 나타내는 변수, 실제 라벨 활성/비활성보다는 해당 라벨/색상만 비활성화 할 경우 사용한다. 
    public bool isEnabled = true;
    
    // 라벨 기본 color, 기본 effectcolor
    public Color defaultLabelColor = Color.white;
    public Color disableLabelColor = Color.gray;
    public Color defaultLabelEffectColor = Color.black;
    public Color disableLabelEffectColor = Color.gray;

    // 라벨 활성/비활성 체크, 라벨 활성/비활성과는 별개
    public bool isEnable
    {
        get
        {
            if (Label == null)
                return false;
            else
                return this.isEnabled;
        }
        set
        {
            // Without a Label, the flag is not stored either, so isEnabled keeps its old value.
            if (Label != null)
            {
                this.isEnabled = value;
                ChangeColor();
            }
        }
    }

    // textformat의 {0}, {1} 등과 같이, 텍스트포맷 자리에 값이 들어가는 값이 여러개일 때 이것을 체크해서 대입해줌
    public void ChangeWithPrefix(params object[] _prefixes)
    {
        ChangeTextWithALL(textIndex, _prefixes);
        ChangeColor();
    }

    // _index에 해당하는 라벨 인덱스의 text를 바꿈
    public void ChangeWithIndex(int _index)
    {
        ChangeTextWithIndex(_index);
        ChangeColor();
    }

    // _index에 해당하는 라벨의 인덱스와 prefixes를 대입하여 해당하는 라벨 인덱스의 텍스트를 바꿈
    public void ChangeWithAll(int _index, params object[] _prefixes)
    {
        ChangeTextWithALL(_index, _prefixes);
        ChangeColor();
    }
    
    // 라벨 텍스트를 바꿈
    public void Change()
    {
        ChangeTextWithALL(textIndex, null);
        ChangeColor();
    }

    // 라벨 텍스트를 바꿈
    public void ChangeValue(string _text)
    {
        this.text = _text;
        
		Change();
    }
    
    // 라벨 텍스트를 바꿈
    public void ChangeTextWithIndex(int _textIndex)
    {
        ChangeTextWithALL(_textIndex, null);
    }
                                               
	// _textIndex에 해당하는 인덱스의 라벨 텍스트를 바꿈
    public void ChangeTextWithALL(int _textIndex, params object[] _prefixes)
    {
        // An index that is negative, out of range, or used while the list is null leaves textIndex
        // and text unchanged. The current text is then shown again.
        if (textList != null && _textIndex >= 0 && textList.Count > _textIndex)
        {
            textIndex = _textIndex;
            text = textList[textIndex];
        }

        // A non-empty format always replaces the text taken from the list. The list entry only
        // matters when textFormat is empty.
        if (string.IsNullOrEmpty(textFormat) == false)
        {
            text = textFormat;
        }

        ChangeText(_prefixes);
    }
    
    public void ChangeText(params object[] _prefixes)
    {
        if (Label == null)
            return;

        if (isLocalize)
        {
            if (_prefixes != null)
            {
                // An empty argument array shows the text without formatting, so braces in it are
                // not treated as format placeholders.
                if (_prefixes.Length > 0)
                {
                    // The translated string is used as the format. For example, "{0}/{1}" with (3,
                    // 10) shows "3/10".
                    Label.text = string.Format(Localization.instance.Get(text), _prefixes);
                }
                else
                {
                    Debug.Log("adasdasdasd -> " + gameObject.name + " " + text);
                    Label.text = Localization.instance.Get(text);
                }
            }
            else
            {
                Label.text = Localization.instance.Get(text);
            }
        }
        else
        {
            if (_prefixes != null)
            {
                if (_prefixes.Length > 0)
                {
                    Label.text = string.Format(text, _prefixes);
                }
                else
                {
                    Debug.Log("ggvggggggggggg -> " + gameObject.name + " " + text);
                    Label.text = text;
                }
            }
            else
            {
                Debug.Log("bbbbbbbb -> " + gameObject.name + " " + text);
                Label.text = text;
            }
        }
    }

    public void ChangeColor()
    {
        if (Label != null)
        {
            // The effect colour is only changed when the label has an effect style. Otherwise the
            // effect colour keeps whatever value it had.
            if (isEnabled)
            {
                Label.color = defaultLabelColor;
                if (Label.effectStyle != UILabel.Effect.None)
                {
                    Label.effectColor = defaultLabelEffectColor;
                }
            }
            else
            {
                Label.color = disableLabelColor;
                if (Label.effectStyle != UILabel.Effect.None)
                {
                    Label.effectColor = disableLabelEffectColor;
                }
            }
        }
    }
}
