/*
 * Shows one tutorial mission row. SetText fills the title from the string table by key, and
 * SetMission hides the completion marker and writes a localized status formatted from the current
 * and maximum counts.
 */
using System.Collections.Generic;
using Evdebex.StringTable;
using Evdebex.Xml;
using UnityEngine;

public class MissionGuideItem : MonoBehaviour
{
	[SerializeField]
	private GameObject _complete;

	[SerializeField]
	private UILabel _title;

	[SerializeField]
	private UILabel _test;

	public void SetMission(int currentCount, int maxCount)
	{
		_complete.SetActive(false);
		_test.text = BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.Format("Tutorial_BasicOperationGuide_MissionStatus", currentCount, maxCount);
	}

	public void SetText(string stringID)
	{
		_title.text = BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.GetItem(stringID);
	}
}
