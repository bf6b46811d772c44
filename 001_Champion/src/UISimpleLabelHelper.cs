/*
 * Fills the UILabel on this object from the string table, both at Start and on each DoRefresh.
 */
using UnityEngine;
using System.Collections.Generic;
using Evdebex.Xml;
using Evdebex.StringTable;
/// <summary>
/// String Table을 이용하여 텍스트 출력위해, 스트림 Id를 매니지하고 해당 StringId에 대하여 갱신하는 기능
/// </summary>
public class UISimpleLabelHelper : MonoBehaviour 
{
	public string StringColorId;
	public string StringId;

	UILabel _label;
	string _text;
	public string Text
	{
		set
		{
			updateText(value);
		}

		get
		{
			return _label.text;
		}
	}

	void Start()
	{
		if (_label == null)
			_label = GetComponent<UILabel>();

		DoRefresh();
	}
	public void DoRefresh()
	{
		if (BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance == null)
			return;

		string str = string.Empty;

		// The colour entry is used as a format string, with the StringId entry as {0}. For
		// example, a colour entry of "<{0}>" and a text entry of "Hi" give "<Hi>".
		if(!string.IsNullOrEmpty(StringColorId))
		{
			string colorStr = 
				BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.GetItem(StringColorId);

			str = 
				string.Format(colorStr, BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.GetItem(StringId));
		}
		else
		{
			str = BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.GetItem(StringId);
		}

		

		updateText(str);
	}
	
	
	void updateText(string text)
	{
		// Writes are ignored until Start has found the label.
		if(_label == null)
			return;

		_label.text = text;
	}
}
