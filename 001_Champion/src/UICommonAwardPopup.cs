/*
 * Popup that shows one reward's picture, title and description. OnCreate reads the reward from the
 * intent's REWARD entry and sets the texture. It formats both labels from that reward, then tints
 * the upper and back sprites with the serialized colours.
 */
using Champion.UI;
using Evdebex;
using Evdebex.StringTable;
using Evdebex.Xml;
using System.Collections.Generic;
using UnityEngine;

public class UICommonAwardPopup : UIPopupActivity
{
    [SerializeField] UILabel _commonRewardLabel;
    [SerializeField] UITexture _rewardTexture;
    [SerializeField] UILabel _titleLabel;
    [SerializeField] UISprite _rewardUpper;
    [SerializeField] UISprite _rewardBackground;
    [SerializeField] GameObject _commonInfos;
    [SerializeField] Color _commonUpperSprite;
    [SerializeField] Color _commonBackSprite;

    CommonReward _reward;

    public override void OnCreate(Intent it)
    {
        // The entry must hold a CommonReward; a value of another type fails this cast before any
        // UI is set.
        _reward = (CommonReward)it["REWARD"];
        _rewardTexture.Set(_reward);
        _commonRewardLabel.text = BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.Format("Popup_LeagueRewardInfo_DescColor", _reward.GetAwardDescription());
        _titleLabel.text = BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.Format("Popup_LeagueRewardInfo_Title", _reward.GetRewardGoodsName());
        _rewardUpper.color = _commonUpperSprite;
        _rewardBackground.color = _commonBackSprite;
    }

    public override void OnClose() { }
}
