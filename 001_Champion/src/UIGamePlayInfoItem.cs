/*
 * Fills one row of play records, changing the back sprite's alpha on odd rows and wrapping title
 * and value in string-table color formats. SetButton can also show a mode button and record its
 * game type.
 */
using UnityEngine;
using Evdebex.StringTable;
using Evdebex.Xml;

public class UIGamePlayInfoItem : MonoBehaviour {

	[SerializeField]
	private UISprite	backSprite;

	[SerializeField]
	private UILabel		titleLabel;

	[SerializeField]
	private UILabel		valueLabel;

	[SerializeField]
	private GameObject	modeChangeBtn;

	private GameType	modeChangeType;		

	public void SetGamePlayInfo(int makeCount, string title, string value)
	{
		// Only positive odd counts match: 3 % 2 is 1, but -1 % 2 is -1 in C#. Even rows keep the
		// sprite's existing alpha.
		bool makeYellow = makeCount % 2 == 1;
		if (makeYellow)
		{
			backSprite.alpha = 0.003921569f;
		}

		titleLabel.text = BaseTable<LangId, System.Collections.Generic.Dictionary<string, string>, StringContainer, StringTable>.Instance.Format("Scene_ProfilePlayLogTap_RecordTitleColor", new object[]{ title});
		valueLabel.text = BaseTable<LangId, System.Collections.Generic.Dictionary<string, string>, StringContainer, StringTable>.Instance.Format("Scene_ProfilePlayLogTap_RecordValueColor", new object[]{ value});
	}

	public void SetButton(string name, GameType modeType)
	{
		modeChangeBtn.SetActive(true);
		modeChangeBtn.GetComponentInChildren<UILabel>().text = name;
		modeChangeType = modeType;
	}
}
