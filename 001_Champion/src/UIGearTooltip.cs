/*
 * Shared gear tooltip. A single static instance is loaded from a prefab on first use, reparented
 * under the targeted transform, filled with the gear's name, level and options, then sized and
 * positioned. The static fields keep that instance and its panels between calls. Disabling the
 * tooltip hands its object to SafeDestroy, and once the object is destroyed, OnDestroy resets the
 * statics so the next Show loads a new copy.
 */
using UnityEngine;
using System.Collections.Generic;
using Evdebex.Constants;
using Evdebex.GameItem;
using Evdebex.StringTable;
using Evdebex.Xml;
using Evdebex.Common;


using TelteRex;
using Champion.UI.Gear;

public class UIGearTooltip : MonoBehaviour
{
	[SerializeField]	private UILabelHelper labelName;
	[SerializeField]	private UILabelHelper labelLevel;
	[SerializeField]	private UIGearOptionGroupContainer options;
	[SerializeField]	private UIWidget contents;
	[SerializeField]	private UIWidget[] items;
	[SerializeField]	private UIWidget backgroud;

	static UIGearTooltip instance;
	static UIPanel mPanel;
	static UIPanel mParentPanel;

	GearItem _gear;
	GearItemData _gearData;

	public static void Show(Transform target, GearItem gear)
	{
		if (target == null || gear == null)
			return;
		Show(target);
		if (instance != null)
			instance.Set(gear);
	}

	public static void Show(Transform target, GearItemData gearData)
	{
		if (target == null || gearData == null)
			return;
		Show(target);
		if (instance != null)
			instance.Set(gearData);
	}

	static void Show(Transform target)
	{
		if (instance == null)
		{
			var obj = ResourceManager.Load<GameObject>("Prefabs/UI/UIItems/UIGearToolTip");
			instance = GameObjectUtils.AttatchObject<UIGearTooltip>(target, obj);
			mPanel = instance.GetComponent<UIPanel>();
			if (instance == null)
				return;
		}

		mParentPanel = NGUITools.FindInParents<UIPanel>(target);
		if (mParentPanel != null)
		{
			instance.transform.SetParent(target, false);
			// The tooltip panel is drawn ten depth steps above its nearest parent panel, so a
			// parent at depth 5 gives the tooltip depth 15.
			mPanel.depth = mParentPanel.depth + 10;
		}

		// Cancels a scaled parent in x and y. A parent scale of (2, 0.5, 1) gives the tooltip a
		// local scale of (0.5, 2, 1), and z stays 1.
		if (instance.transform.parent.localScale != Vector3.one)
		{
			Vector3 parentScale = instance.transform.parent.localScale;
			instance.transform.localScale = new Vector3(1 / parentScale.x, 1 / parentScale.y, 1);
		}

		instance.gameObject.SetActive(true);
	}

	void Set(GearItem gear)
	{
		_gear = gear;
		_gearData = gear.GetItemData<GearItemData>();
		SetUIData();
		UpdatePosition();
	}

	void Set(GearItemData gearData)
	{
		_gear = null;
		_gearData = gearData;
		SetUIData ();
		UpdatePosition();
	}

	void SetUIData()
	{
		if (labelName != null)
		{
			string nameStr = BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.GetItem(_gearData.nameID);
			labelName.DoRefresh(new object[] { nameStr });
		}

		if (labelLevel != null)
		{
			int max = _gearData.GetMaxLevel();
			// A data-only tooltip has no owned item, so the level reads as max of max, for example
			// 10 of 10.
			int cur = _gear != null ? _gear.realLevel : max;
			labelLevel.DoRefresh(new object[] { cur, max });
		}

		if (options != null)
		{
			if (_gear != null)
			{
				options.Set(_gear);
			}
			else if (_gearData != null)
			{
				options.Set(_gearData);
			}
		}
	}

	/// <summary>
	/// Sums the heights of only the item widgets that are active in the hierarchy, so hidden rows
	/// add no space. Three active rows of 40 give 120.
	/// </summary>
	int CalcBackgroundHeight()
	{
		int height = 0;
		if (items != null)
		{
			for (int i = 0; i < items.Length; i++)
			{
				UIWidget item = items[i];
				if (!item.gameObject.activeInHierarchy)
					continue;
				height += item.height;
			}
		}
		return height;
	}

	void UpdatePosition()
	{
		if (contents == null || backgroud == null)
			return;

		backgroud.height = CalcBackgroundHeight();

		// Lifts the tooltip 5% above its scaled background height. A 200-unit background at scale
		// 1 places it 210 units up.
		float height = backgroud.height * 1.05f * transform.localScale.y;
		transform.localPosition = new Vector3(0, height, 0);

		// Set the size of the contents
		if (contents != null)
		{
			contents.SetDimensions(backgroud.width, backgroud.height);
			contents.transform.localPosition = new Vector3(contents.transform.localPosition.x, -backgroud.transform.localPosition.y, 0);

			Vector3 leftPos = UICamera.mainCamera.WorldToScreenPoint(contents.worldCorners[0]);
			Vector3 rightPos = UICamera.mainCamera.WorldToScreenPoint(contents.worldCorners[2]);
			float tooltipCenterX = (rightPos.x - leftPos.x) * 0.5f;

			contents.transform.position = NGUIMath.GetTooltipPosition(contents);
		}
	}

	public static void Hide()
	{
		if (instance != null) instance.gameObject.SetActive(false);
	}

	void OnDestroy()
	{
		instance = null;
		mPanel = null;
	}

	void OnDisable()
	{
		GameObjectUtils.SafeDestroy(gameObject);
	}
}
