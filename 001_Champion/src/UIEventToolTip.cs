/*
 * Shows one shared tooltip, built from a prefab, that holds a description and a formatted
 * remaining time. A start call creates the instance under the target when none is active, and an
 * end call hides it. Hiding triggers OnDisable, which destroys the object, and OnDestroy then
 * clears the static reference so the next start builds a new one.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class UIEventToolTip : MonoBehaviour 
{
	[SerializeField]
	private UILabelHelper tooltip;

	static private UIEventToolTip _instance;

	static UIPanel _parentPanel;

	public static void OnTooltipStart(GameObject target, string desc, TimeSpan remainTime)
	{
		if(_instance == null || !_instance.gameObject.activeInHierarchy)
		{
			_parentPanel = NGUITools.FindInParents<UIPanel>(target);
			_instance = GameObjectUtils.AttatchObject<UIEventToolTip>(target.transform, Resources.Load ("Prefabs/UI/UIItems/UIEventToolTip") as GameObject);
		}
		if (_instance == null ||
			_parentPanel == null)
		{
			return;
		}

		// Moves the tooltip three levels above the target, so the target must have at least that
		// many ancestors.
		_instance.transform.parent = target.transform.parent.parent.parent;
		SetTooltipLabel (desc, remainTime);
	}

	static void SetTooltipLabel(string tooltip, TimeSpan remainTime)
	{
		if (_instance.tooltip == null || 
			!MaldivesEvent.Available)
		{
			return;
		}

		var remainTimeStr = Evdebex.Xml.BaseTable<Evdebex.StringTable.LangId, Dictionary<string, string>, Evdebex.StringTable.StringContainer, Evdebex.StringTable.StringTable>.Instance.GetDoubleRemainTimeString(remainTime);
		_instance.tooltip.DoRefresh (new object[] { tooltip, remainTimeStr} );
	}

	public static void OnTooltipEnd()
	{
		if (_instance != null)
		{
			_instance.gameObject.SetActive(false);
		}
	}

	public void OnDestroy()
	{
		if (_instance != null && _instance != this)
			return;

		_instance = null;
	}

	void OnDisable()
	{
		Destroy(gameObject);
	}
}
