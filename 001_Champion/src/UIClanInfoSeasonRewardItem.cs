/*
 * Fills one row of the clan season reward list from an AddRankSeasonCycleRewardData. It activates
 * itself, picks the single or multi layout by row index, writes the rank range text and fills up
 * to three reward slots.
 */
using System.Collections.Generic;
using Evdebex.Clan;
using Evdebex.Rewards;
using Evdebex.StringTable;
using Evdebex.Xml;
using UnityEngine;

public class UIClanInfoSeasonRewardItem : MonoBehaviour
{
	[SerializeField]
	private GameObject[] _objReward;

	[SerializeField]
	private UILabel _labelRank;

	[SerializeField]
	private GameObject _objSingle;

	[SerializeField]
	private GameObject _objMulti;

	[SerializeField]
	private UILabel _labelReward01;

	[SerializeField]
	private UITexture _textureReward01;

	[SerializeField]
	private UILabel _labelReward02;

	[SerializeField]
	private UITexture _textureReward02;

	[SerializeField]
	private UILabel _labelReward03;

	[SerializeField]
	private UITexture _textureReward03;

	public void SetInfo(AddRankSeasonCycleRewardData data, EventDelegate click = null)
	{
		gameObject.SetActive(true);

		// Only the first row (index 0) uses the single layout, and every later row uses the multi
		// layout.
		_objSingle.SetActive(data.index == 0);
		_objMulti.SetActive(data.index != 0);

		// isOnce rows use the one-rank format with rankMin. Other rows format both rankMin and
		// rankMax, for example 2 and 5.
		if (data.isOnce == true)
		{
			_labelRank.text = string.Format(BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.GetItem("Popup_ClanSeasonRankRewardInfo_RewardRankRange_Singleness"), data.rankMin);
		}
		else
		{
			_labelRank.text = string.Format(BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.GetItem("Popup_ClanSeasonRankRewardInfo_RewardRankRange_Range"), data.rankMin, data.rankMax);
		}

		// Each slot loads its texture by resource path and is shown only when that path is
		// non-empty. Label and texture are still set for hidden slots, and _objReward needs at
		// least three entries.
		_labelReward01.text = BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.GetItem(data.RewardString1);
		_textureReward01.mainTexture = (Texture)Resources.Load(data.RewardImg1);
		_objReward[0].SetActive(!string.IsNullOrEmpty(data.RewardImg1));

		_labelReward02.text = BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.GetItem(data.RewardString2);
		_textureReward02.mainTexture = (Texture)Resources.Load(data.RewardImg2);
		_objReward[1].SetActive(!string.IsNullOrEmpty(data.RewardImg2));

		_labelReward03.text = BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.GetItem(data.RewardString3);
		_textureReward03.mainTexture = (Texture)Resources.Load(data.RewardImg3);
		_objReward[2].SetActive(!string.IsNullOrEmpty(data.RewardImg3));
	}
}
