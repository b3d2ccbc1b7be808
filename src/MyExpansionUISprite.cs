/*
 * Keeps an NGUI sprite's image and tint in step with a chosen list index and an enabled flag.
 * ChangeSprite(int) takes a name from spriteNames when the index is in range, then ChangeSprite()
 * applies it, looking it up through Localization first when isLocalize is set. Both Change
 * overloads and the isEnable setter reapply the tint through ChangeColor.
 */
using UnityEngine;
using System.Collections.Generic;

// Sprite에 추가되는 스크립트이며, Sprite 스트링스테이블 대응.
[AddComponentMenu("NGUI/ExpensionUI/Sprite")]
[RequireComponent(typeof(UISprite))]
public class MyExpansionUISprite : MonoBehaviour
{
    public UISprite sprite;

    public string spriteName;
    
    public List<string> spriteNames;
    
    // 스트링스테이블 대응을 위한 체크
    public bool isLocalize;
    
    public Color defaultSpriteColor = Color.white;
    public Color disableSpriteColor = Color.gray;

    /// <summary>
    /// -1 selects no entry, so Change() keeps the spriteName set in the inspector.
    /// </summary>
    public int spriteIndex = -1;

    // 스프라이트 활성/비활성을 나타내는 변수, 실제 스프라이트 활성/비활성보다는 해당 스프라이트/색상만 비활성화 할 경우 사용한다. 
    public bool isEnabled = true;
    
    /// <summary>
    /// Reads false and ignores writes while sprite is null, leaving isEnabled unchanged.
    /// </summary>
    public bool isEnable
    {
        get
        {
            if (sprite == null)
                return false;
            else
                return isEnabled;
        }
        set
        {
            if (sprite != null)
            {
                isEnabled = value;
                ChangeColor();
            }
        }
    }

    public void Change(int _spriteIndex)
    {
        ChangeSprite(_spriteIndex);
        ChangeColor();
    }

    public void Change()
    {
        ChangeSprite(spriteIndex);
        ChangeColor();
    }
    
    // 스프라이트 컬러 변경
    public void ChangeColor()
    {
        if (sprite != null)
        {
            if (isEnabled)
            {
                sprite.color = defaultSpriteColor;
            }
            else
            {
                sprite.color = disableSpriteColor;
            }
        }
    }

    public void ChangeSprite(int _spriteIndex)
    {
        // An index of 3 with three names fails this check, so the old name is reapplied.
        if (spriteNames != null && _spriteIndex >= 0 && spriteNames.Count > _spriteIndex)
        {
            spriteIndex = _spriteIndex;
            spriteName = spriteNames[spriteIndex];
        }
        
        ChangeSprite();
    }
    
    // 스프라이트 이름 변경
    public void ChangeSprite()
    {
        if (sprite == null)
            return;

        if (isLocalize)
        {
            sprite.spriteName = Localization.instance.Get(spriteName);
        }
        else
        {
            sprite.spriteName = spriteName;
        }
    }
}
