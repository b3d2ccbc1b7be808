/*
 * Shows a small menu that offers a grade union or a collaboration union for the category selected
 * in MyEquipList. On each enable after the first it rechecks the category and resets the one-shot
 * guard. Choosing an option sets the union type, switches the list to mode 2 and hides the menu.
 * Close puts the list back the way it was.
 */
using UnityEngine;
using UnityEngine.UI;

public class MyUnionMenu : MonoBehaviour {
	public MyEquipList mEquipList;
	public MyUnion mUnion;
	public MyExpansionUIButton buttonGrade;
	public MyExpansionUIButton buttonCollabor;
	private bool isInit;
	private bool isActive;

	public MyUnionMenu()
	{
	}

	private void OnEnable()
	{
		this.isActive = false;
		if (this.isInit)
		{
			this.CheckCategory();
		}
	}

	private void Start()
	{
		this.CheckCategory();
		this.isInit = true;
	}

	private void Update()
	{
		if (Input.GetKeyDown(KeyCode.Escape))
		{
			this.Close();
		}
	}

	public void CheckCategory()
	{
		MyAndroidBackKey.isInactive = true;
		if (this.mEquipList == null || this.mUnion == null)
		{
			Debug.LogError("MyEquipList or MyUnion component is not found.\nPlease check and try again.");
			return;
		}
		int category = this.mEquipList.GetCategory();
		// Categories 0 and 2 allow grade only, category 1 allows both, and category 3 or an
		// unknown category allows neither.
		if (category < 0 || category > 3)
		{
			Debug.LogError("Category does not exist.");
			this.SetButtonStatus(false, false);
		}
		else if (category != 3)
		{
			if (category != 1)
			{
				this.SetButtonStatus(true, false);
			}
			else
			{
				this.SetButtonStatus(true, true);
			}
		}
		else
		{
			this.SetButtonStatus(false, false);
		}
	}

	public void GradeUnion()
	{
		// Blocks a second choice until the menu is enabled again; OnEnable clears the flag.
		if (this.isActive)
		{
			return;
		}
		this.Hide();
		if (this.mUnion != null)
		{
			this.mUnion.eType = MyUnion.eUnionType.Grade;
		}
		if (this.mEquipList != null)
		{
			this.mEquipList.ChangeTypeWithIndex(2);
		}
		this.isActive = true;
	}

	public void CollaborUnion()
	{
		if (this.isActive)
		{
			return;
		}
		this.Hide();
		if (this.mUnion != null)
		{
			this.mUnion.eType = MyUnion.eUnionType.Collabor;
		}
		if (this.mEquipList != null)
		{
			this.mEquipList.ChangeTypeWithIndex(2);
		}
		this.isActive = true;
	}

	public void SetButtonStatus(bool _grade, bool _collabor)
	{
		if (this.buttonGrade != null)
		{
			this.buttonGrade.isEnable = _grade;
		}
		if (this.buttonCollabor != null)
		{
			this.buttonCollabor.isEnable = _collabor;
		}
	}

	private void Hide()
	{
		this.SetButtonStatus(false, false);
		base.gameObject.SetActive(false);
	}

	public void Close()
	{
		// Releases the back-key lock taken in CheckCategory, before hiding the menu.
		MyAndroidBackKey.isInactive = false;
		if (this.mEquipList != null)
		{
			this.mEquipList.ChangeTypeWithIndex();
			this.mEquipList.ShowButtons();
		}
		this.Hide();
	}
}
