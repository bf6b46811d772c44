/*
 * Shows a tabbed help popup whose single scrolling label is refilled with a localized description
 * when a tab is clicked. Each click handler marks its tab through SetTab, springs the scroll view
 * back to its origin, then replaces the label text. OnCreate opens on the stats tab by calling its
 * handler with a null target.
 */
using System.Collections.Generic;
using UnityEngine;
using Evdebex.Xml;
using Evdebex.StringTable;
using Champion;

public class UIProfileHelpPopup : UITabPopupActivity
{
	[SerializeField]
	UILabel _contents;

	[SerializeField]
	UIScrollView _scrollView;

	public UIProfileHelpPopup () : base ()
	{
	}

	public override void OnCreate (Intent it)
	{
		base .OnCreate (it);

		OnStatsTabClick (null);
	}

	/// <summary>
	/// Returns early when the index is already current, so clicking the current tab again leaves
	/// the check states as they are; only tabs reporting IsTabLinked have their check mark changed.
	/// </summary>
	public override void SetTab (int index, Intent it = null)
	{
		if (curTabIdx == index)
			return;

		for (int i = 0; i < _tabs.Length; ++i) {
			if (i == index) {
				curTabIdx = i;

				if (_tabs [i].IsTabLinked)
					_tabs [i].TabChecked = true;
			} else {
				if (_tabs [i].IsTabLinked)
					_tabs [i].TabChecked = false;
			}
		}
	}

	public void OnStatsTabClick (GameObject target)
	{
		SetTab (0);
		// Springs the scroll view back to position zero with strength 8, so the new text does not
		// open partway scrolled.
		SpringPanel.Begin (_scrollView.gameObject, Vector3.zero, 8f);
		_contents.text = BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.GetItem ("Popup_ProfileHelp_Desc_Stats");
	}

	public void OnSkillTabClick (GameObject target)
	{
		SetTab (1);
		SpringPanel.Begin (_scrollView.gameObject, Vector3.zero, 8f);
		_contents.text = BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.GetItem ("Popup_ProfileHelp_Desc_Skill");
	}

	public void OnGlovesTabClick (GameObject target)
	{
		SetTab (2);
		SpringPanel.Begin (_scrollView.gameObject, Vector3.zero, 8f);
		_contents.text = BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.GetItem ("Popup_ProfileHelp_Desc_Gloves");
	}

	public void OnCostumeTabClick (GameObject target)
	{
		SetTab (3);
		SpringPanel.Begin (_scrollView.gameObject, Vector3.zero, 8f);
		_contents.text = BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.GetItem ("Popup_ProfileHelp_Desc_Costume");
	}
}
