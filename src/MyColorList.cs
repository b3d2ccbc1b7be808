/*
 * Lets the player preview another color of one equipment item and buy it with diamonds. Initialize
 * copies the item so previews change only the copy, while _indexOrigin and _indexPreview track the
 * owned and shown colors. Item buttons call PreviewColor, the change button calls IsColorChange,
 * the confirmed popup calls ChangeColor, and the server reply reaches Result. CloseButton drops
 * the copy, restores the camera and the equipped preview, and destroys the screen.
 */
using System;
using UnityEngine;

public class MyColorList : MonoBehaviour
{
	public UILabel m_WeaponNameLabel;

	public UIGrid m_Grid;

	public GameObject m_objMyParent;

	public GameObject m_ColorItem;

	public UILabel m_uiCostLabel;

	public UILabel m_uiEquipLabel;

	public UIButton m_uiReplace;

	public UIButton m_uiChange;

	public Vector3 CameraPosition;

	public Vector3 CameraRotation;

	private BaseEquipment m_EquipInfo;

	/// <summary>
	/// Copy used for previews, so trying colors leaves the owned item's color as it was.
	/// </summary>
	private BaseEquipment m_EquipClone;

	private MyEquipList m_EquipList;

	/// <summary>
	/// Color owned when the screen opened; a change is pending whenever it differs from
	/// _indexPreview.
	/// </summary>
	private int _indexOrigin;

	private int _indexPreview;

	public void Initialize(BaseEquipment _info, MyEquipList _list)
	{
		this.m_EquipInfo = _info;
		this.m_EquipList = _list;
		this.m_EquipClone = _info.Clone();
		this._indexOrigin = _info._ColorIndex;
		this._indexPreview = this._indexOrigin;
		if (this.m_EquipList != null)
		{
			this.m_EquipList.ChangeCameraPosition(this.CameraPosition, Quaternion.Euler(this.CameraRotation));
		}
		if (DataManager.Instance != null)
		{
			DataManager.Instance.PreviewEquipment(this.m_EquipClone, false);
		}
		if (this.m_EquipInfo != null)
		{
			if (this.m_uiCostLabel != null)
			{
				this.m_uiCostLabel.gameObject.SetActive(false);
				// The owned color's price is set, but the label stays hidden until a different
				// color is previewed.
				this.m_uiCostLabel.text = this.m_EquipInfo._Color[this._indexOrigin]._Cost.ToString();
			}
			if (this.m_uiReplace != null)
			{
				this.m_uiReplace.isEnabled = false;
			}
			if (this.m_uiChange != null)
			{
				this.m_uiChange.isEnabled = false;
			}
			// Makes one button per color except the owned one; with three colors and index 1
			// owned, buttons are made for 0 and 2.
			for (int i = 0; i < this.m_EquipInfo._Color.Count; i++)
			{
				if (this.m_EquipClone._ColorIndex != i)
				{
					GameObject gameObject = NGUITools.AddChild(this.m_Grid.gameObject, this.m_ColorItem);
					MyColorListItem component = gameObject.GetComponent<MyColorListItem>();
					if (component != null)
					{
						component.Initialize(i, this.m_EquipInfo._Color[i]._Name, this);
					}
				}
			}
			this.WeaponNameLabel();
			this.m_Grid.Reposition();
		}
	}

	public void WeaponNameLabel()
	{
		if (this.m_WeaponNameLabel != null)
		{
			// The first character of the ID picks the title key, "0", "1" or "2"; any other prefix
			// leaves the label unchanged. The text is appended to what the label already holds.
			if (this.m_EquipInfo._ID.Substring(0, 1) == "0")
			{
				this.m_WeaponNameLabel.text += string.Format(Localization.instance.Get("COLOR_CHANGE_TITLE_01"), Localization.instance.Get(this.m_EquipInfo._Name));
			}
			if (this.m_EquipInfo._ID.Substring(0, 1) == "1")
			{
				this.m_WeaponNameLabel.text += string.Format(Localization.instance.Get("COLOR_CHANGE_TITLE_02"), Localization.instance.Get(this.m_EquipInfo._Name));
			}
			if (this.m_EquipInfo._ID.Substring(0, 1) == "2")
			{
				this.m_WeaponNameLabel.text += string.Format(Localization.instance.Get("COLOR_CHANGE_TITLE_03"), Localization.instance.Get(this.m_EquipInfo._Name));
			}
		}
	}

	public void ReplaceColor()
	{
		// Nothing to undo when the owned color is already shown.
		if (this._indexOrigin == this._indexPreview)
		{
			return;
		}
		this.PreviewColor(this._indexOrigin);
	}

	public void PreviewColor(int _index)
	{
		if (this.m_EquipClone != null)
		{
			this._indexPreview = _index;
			this.m_EquipClone._ColorIndex = this._indexPreview;
			// The cost and both buttons appear only while the previewed color differs from the
			// owned one, so picking the owned color again hides them.
			if (this.m_uiCostLabel != null)
			{
				this.m_uiCostLabel.gameObject.SetActive(this._indexOrigin != this._indexPreview);
				this.m_uiCostLabel.text = this.m_EquipInfo._Color[this._indexPreview]._Cost.ToString();
			}
			if (this.m_uiReplace != null)
			{
				this.m_uiReplace.isEnabled = (this._indexOrigin != this._indexPreview);
			}
			if (this.m_uiChange != null)
			{
				this.m_uiChange.isEnabled = (this._indexOrigin != this._indexPreview);
			}
			if (DataManager.Instance != null)
			{
				DataManager.Instance.PreviewEquipment(this.m_EquipClone, false);
			}
		}
	}

	public void IsColorChange()
	{
		if (this._indexOrigin == this._indexPreview)
		{
			return;
		}
		// The popup opens only if the diamond check for the previewed color's cost passes;
		// confirming it calls ChangeColor.
		if (this.m_EquipInfo != null && CashManager.Instance != null && CashManager.Instance.CheckDiamond(this.m_EquipInfo._Color[this._indexPreview]._Cost))
		{
			CashManager.Instance.ShowPopup("CHANGE_COLOR", new string[]
			{
				this.m_EquipInfo._Color[this._indexPreview]._Cost.ToString(),
				string.Format("{0} ({1})", Localization.instance.Get(this.m_EquipInfo._Name), this.m_EquipInfo.eEquipGrade.ToString()),
				Localization.instance.Get(this.m_EquipInfo._Color[this._indexPreview]._Name)
			}, new MyPopupDialog.delegateDialogResult(this.ChangeColor), null);
		}
	}

	public void ChangeColor()
	{
		if (this.m_EquipInfo != null)
		{
			// Equipped items send their own item code, others the category's current ID. Both
			// paths write the new color index before reading these codes and send the cost with
			// the request.
			if (this.m_EquipInfo.eEquipState == BaseEquipment.EquipState.Equiped)
			{
				if (LoginManager.Instance != null)
				{
					this.m_EquipInfo._ColorIndex = this._indexPreview;
					int num = this.m_EquipInfo.CateIndex();
					string itemCode = this.m_EquipInfo.GetItemCode();
					string invenList = DataManager.Instance.MyEquipInventory[num].GetInvenList();
					UnityEngine.Debug.Log("Cate Index : " + num + ", curId : " + itemCode + ", invenId : " + invenList);
					LoginManager.Instance.SetEquipColor((ushort)num, itemCode, invenList, this.m_EquipInfo._Color[this._indexPreview]._Cost, new LoginManager.ReceiveCallback(this.Result));
				}
			}
			else if (LoginManager.Instance != null)
			{
				this.m_EquipInfo._ColorIndex = this._indexPreview;
				int num2 = this.m_EquipInfo.CateIndex();
				string currentID = DataManager.Instance.MyEquipInventory[num2].GetCurrentID();
				string invenList2 = DataManager.Instance.MyEquipInventory[num2].GetInvenList();
				UnityEngine.Debug.Log("Cate Index : " + num2 + ", curId : " + currentID + ", invenId : " + invenList2);
				LoginManager.Instance.SetEquipColor((ushort)num2, currentID, invenList2, this.m_EquipInfo._Color[this._indexPreview]._Cost, new LoginManager.ReceiveCallback(this.Result));
			}
		}
	}

	public void Result()
	{
		// Diamonds are deducted locally only when the server callback arrives; if SpendDiamond
		// fails, the list is not refreshed.
		int index = this.m_EquipInfo._ColorIndex;
		if (CashManager.Instance != null && CashManager.Instance.SpendDiamond(this.m_EquipInfo._Color[index]._Cost))
		{
			this._indexOrigin = index;
			this.PreviewColor(this._indexPreview);
			if (this.m_EquipList != null)
			{
				this.m_EquipList.Refresh(true);
			}
		}
	}

	public void CloseButton()
	{
		// Clearing the clone and calling EquipedUpdate puts the equipped items back in place of
		// the preview before the screen is destroyed.
		this.m_EquipClone = null;
		if (this.m_EquipList != null)
		{
			this.m_EquipList.CameraReset();
			this.m_EquipList.ShowList(false, true, true);
		}
		if (DataManager.Instance != null)
		{
			DataManager.Instance.EquipedUpdate();
		}
		if (this.m_objMyParent != null)
		{
			UnityEngine.Object.Destroy(this.m_objMyParent);
		}
	}
}
