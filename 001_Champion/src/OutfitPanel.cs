/*
 * Runs a costume tab panel with two tab sets: row 0 of its tables for outfit pieces when the group
 * is OutfitMode, row 1 for face pieces otherwise. HandleContext reads the group, category and a
 * borrowed item list panel from an Intent, moves that list's GameObject under this panel and
 * writes the tab labels. OnEnter then applies the camera, formats the notification icons per
 * category and opens the tab whose category matches the requested one. OnTab forwards the chosen
 * category to the list and swaps plain and selected label text. OnExit hides the list and gives it
 * back to its saved parent, so HandleContext must have run first.
 */
using System;
using UnityEngine;
using Evdebex;
using Evdebex.GameItem;
using Evdebex.Npc;
using Evdebex.StringTable;
using Evdebex.Xml;

public class OutfitPanel : UIPanelActivity
{
	/// <summary>
	/// Receives the category from every OnTab call, so OnTab needs HandleContext to have supplied
	/// it.
	/// </summary>
	UIAvatarDecoItemListPanel _itemDisplayPanel = null;
	GameObject _itemDisplayPanelObj = null;
	/// <summary>
	/// Parent the borrowed list object had before HandleContext moved it; OnExit restores it.
	/// </summary>
	Transform _backupParent = null;

	GameType _group;

	/// <summary>
	/// If no column of the active row equals this value, OnEnter opens no tab.
	/// </summary>
	CostumeType _category;

	BetterList<Vector3> _verts;

	[SerializeField]
	protected string cameraMode;

	[SerializeField]
	protected UIDragView targetDragViewObject;

	#region Button Variables
	/// <summary>
	/// Tabs are matched by index across btnLabel and backGround, so backGround must be at least as
	/// long as btnLabel, and the label tables allow at most four.
	/// </summary>
	[SerializeField]
	UILabel[] btnLabel;
	[SerializeField]
	GameObject[] backGround;
	[SerializeField]
	GameObject tabCursor;
	#endregion

	#region New Icon Variables
	/// <summary>
	/// OnEnter uses the icon index as a category column, so at most four icons fit.
	/// </summary>
	[SerializeField]
	Champion.UI.UINotificationIcon[] newIcons;
	#endregion

	#region categories
	//0: Outfit, 1: Face
	CostumeType[,] costume_categories = new CostumeType[2, 4];
	/// <summary>
	/// Only rows 0 and 1 are filled by the constructor; rows 2 and 3 stay null.
	/// </summary>
	string[,] label_categories = new string[4, 4];			//label out of selection 0:outfit, 1:face, 2~3:temp
	string[,] label_categories_colored = new string[4, 4];	//label after selection 0:outfit, 1:face, 2~3:temp
	#endregion

	/// <summary>
	/// Row of the label tables for the current group, set by HandleContext.
	/// </summary>
	int labelPreIdx;

	/// <summary>
	/// Labels are read from the string table when the object is built, so that table must be loaded
	/// by then.
	/// </summary>
	private OutfitPanel()
	{
		costume_categories[0, 0] = CostumeType.CTP_Outfit_TOP;
		costume_categories[0, 1] = CostumeType.CTP_Outfit_BOTTOMS;
		costume_categories[0, 2] = CostumeType.CTP_Outfit_SHOES;
		costume_categories[0, 3] = CostumeType.CTP_Outfit_BELT;

		costume_categories[1, 0] = CostumeType.CTP_Outfit_FACE;
		costume_categories[1, 1] = CostumeType.CTP_Outfit_HAIR;
		costume_categories[1, 2] = CostumeType.CTP_Outfit_MUSTACHE;
		costume_categories[1, 3] = CostumeType.CTP_Outfit_ACC;


		label_categories[0, 0] = BaseTable<LangId, System.Collections.Generic.Dictionary<string, string>, StringContainer, StringTable>.Instance.GetItem("Common_Costume_TOP");
		label_categories[0, 1] = BaseTable<LangId, System.Collections.Generic.Dictionary<string, string>, StringContainer, StringTable>.Instance.GetItem("Common_Costume_BOTTOMS");
		label_categories[0, 2] = BaseTable<LangId, System.Collections.Generic.Dictionary<string, string>, StringContainer, StringTable>.Instance.GetItem("Common_Costume_SHOES");
		label_categories[0, 3] = BaseTable<LangId, System.Collections.Generic.Dictionary<string, string>, StringContainer, StringTable>.Instance.GetItem("Common_Costume_BELT");

		label_categories[1, 0] = BaseTable<LangId, System.Collections.Generic.Dictionary<string, string>, StringContainer, StringTable>.Instance.GetItem("Common_Costume_FACE");
		label_categories[1, 1] = BaseTable<LangId, System.Collections.Generic.Dictionary<string, string>, StringContainer, StringTable>.Instance.GetItem("Common_Costume_HAIR");
		label_categories[1, 2] = BaseTable<LangId, System.Collections.Generic.Dictionary<string, string>, StringContainer, StringTable>.Instance.GetItem("Common_Costume_MUSTACHE");
		label_categories[1, 3] = BaseTable<LangId, System.Collections.Generic.Dictionary<string, string>, StringContainer, StringTable>.Instance.GetItem("Common_Costume_ACC");


		label_categories_colored[0, 0] = BaseTable<LangId, System.Collections.Generic.Dictionary<string, string>, StringContainer, StringTable>.Instance.GetItem("Scene_Costum_TabBtn_TOP_Selected");
		label_categories_colored[0, 1] = BaseTable<LangId, System.Collections.Generic.Dictionary<string, string>, StringContainer, StringTable>.Instance.GetItem("Scene_Costum_TabBtn_BOTTOMS_Selected");
		label_categories_colored[0, 2] = BaseTable<LangId, System.Collections.Generic.Dictionary<string, string>, StringContainer, StringTable>.Instance.GetItem("Scene_Costum_TabBtn_SHOES_Selected");
		label_categories_colored[0, 3] = BaseTable<LangId, System.Collections.Generic.Dictionary<string, string>, StringContainer, StringTable>.Instance.GetItem("Scene_Costum_TabBtn_BELT_Selected");

		label_categories_colored[1, 0] = BaseTable<LangId, System.Collections.Generic.Dictionary<string, string>, StringContainer, StringTable>.Instance.GetItem("Scene_Costum_TabBtn_FACE_Selected");
		label_categories_colored[1, 1] = BaseTable<LangId, System.Collections.Generic.Dictionary<string, string>, StringContainer, StringTable>.Instance.GetItem("Scene_Costum_TabBtn_HAIR_Selected");
		label_categories_colored[1, 2] = BaseTable<LangId, System.Collections.Generic.Dictionary<string, string>, StringContainer, StringTable>.Instance.GetItem("Scene_Costum_TabBtn_MUSTACHE_Selected");
		label_categories_colored[1, 3] = BaseTable<LangId, System.Collections.Generic.Dictionary<string, string>, StringContainer, StringTable>.Instance.GetItem("Scene_Costum_TabBtn_ACC_Selected");
	}

	/// <summary>
	/// Midpoint in x and y with z forced to 0, e.g. (0,10,5) and (4,10,5) give (2,10,0).
	/// </summary>
	Vector3 GetPosMid(Vector3 vert1, Vector3 vert2)
	{
		return new Vector3((vert1.x + vert2.x) / 2, (vert1.y + vert2.y) / 2, 0);
	}

	public override void HandleContext(Intent it)
	{
		// A null intent returns before labels are written, keeping whatever state was set earlier.
		if (it == null) return;

		if (it.Contains("Group"))
		{
			_group = (GameType)it["Group"];
		}

		if (it.Contains("Category"))
		{
			_category = (CostumeType)it["Category"];
		}

		if (it.Contains("ScrollPanel"))
		{
			_itemDisplayPanel = (UIAvatarDecoItemListPanel)it["ScrollPanel"];
		}

		if (it.Contains("ScrollPanelObj"))
		{
			_itemDisplayPanelObj = (GameObject)it["ScrollPanelObj"];
		}

		if(_itemDisplayPanel != null)
		{
			_itemDisplayPanel.SetNewIcons(newIcons);
		}

		if (_itemDisplayPanelObj != null)
		{
			// The parent is saved before reparenting so OnExit can undo the move.
			_backupParent = _itemDisplayPanelObj.transform.parent;

			_itemDisplayPanelObj.transform.parent = this.transform;

			_itemDisplayPanelObj.SetActive(true);
		}

		//0: Outfit, 1: Face
		labelPreIdx = ((_group == GameType.OutfitMode) ? 0 : 1);

		// Example: with group OutfitMode the row is 0, so btnLabel[1] shows the
		// Common_Costume_BOTTOMS text.
		for (int i = 0; i < btnLabel.Length; ++i)
		{
			btnLabel[i].text = label_categories[labelPreIdx, i];
		}
	}

	public override void OnEnter()
	{
		base.OnEnter();

		GameModeManager.instance.ApplyCameraMode(cameraMode);
		if(targetDragViewObject != null)
		{
			CameraExtension.instance.SetCameraDragTarget(targetDragViewObject);
		}

		//0: Outfit, 1: Face
		int temp = ((_group == GameType.OutfitMode) ? 0 : 1);

		//Refresh new 아이콘
		for (int i = 0; i < newIcons.Length; ++i)
		{
			Champion.UI.UINotificationIcon icon = newIcons[i];

			CostumeType category = costume_categories[temp, i];

			icon.Format(category);
			icon.Refresh();
		}


		// Stops at the first column matching the requested category and opens that tab.
		for (int i = 0; i < 4; ++i)
		{
			if (_category == UIAvatarDecoPanel.costume_categories[temp, i])
			{
				OnTab(i);
				break;
			}
		}
	}

	public override void OnExit()
	{
		base.OnExit();

		// Requires ScrollPanelObj from HandleContext; the object is hidden before it is returned
		// to its old parent.
		_itemDisplayPanelObj.SetActive(false);

		_itemDisplayPanelObj.transform.parent = _backupParent;
	}

	#region UI Function
	public void OnTab(int arg1)
	{
		//0: Outfit, 1: Face
		int temp = ((_group == GameType.OutfitMode) ? 0 : 1);

		// The category is looked up in UIAvatarDecoPanel's table, not in this class's
		// costume_categories.
		CostumeType category = UIAvatarDecoPanel.costume_categories[temp, arg1];

		_itemDisplayPanel.OnBtnAction(category);

		Vector3 posCursor = new Vector3();

		// Exactly one tab, the chosen one, gets the selected text and its background; every other
		// tab is reset to plain text with its background hidden.
		for (int i = 0; i < btnLabel.Length; i++)
		{
			if (arg1 == i)
			{
				btnLabel[i].text = label_categories_colored[labelPreIdx, i];

				posCursor = GetPosMid(btnLabel[i].worldCorners[2], btnLabel[i].worldCorners[3]);

				backGround[i].SetActive(true);
			}
			else
			{
				btnLabel[i].text = label_categories[labelPreIdx, i];

				backGround[i].SetActive(false);
			}
		}
	}
	#endregion

	#region New Icon And CP
	/// <summary>
	/// 새로 배운 기능 표지판을 업데이트 하기위한 함수
	/// </summary>
	private void RefreshNewIcon()
	{
		// Returns early on a missing or empty icon array.
		if (newIcons == null || newIcons.Length == 0)
		{
			return;
		}

		for (int i = 0; i < newIcons.Length; i++)
		{
			newIcons[i].Refresh();
		}
	}
	#endregion
}
