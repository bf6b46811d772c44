/*
 * Displays one season reward entry by setting the label text and the texture that the caller
 * supplies.
 */
using Champion.UI;
using Evdebex.Clan;
using TelteRex.Util;
using Evdebex.Xml;
using UnityEngine;
using Evdebex;

public class UIClanSeasonRewardItem : MonoBehaviour
{
    [SerializeField]
    private UILabel _labelReward;
    [SerializeField]
    private UITexture _textureReward;

    public void SetData(string text, Texture tex)
    {
        _labelReward.text = text;
        _textureReward.mainTexture = tex;
    }
}
