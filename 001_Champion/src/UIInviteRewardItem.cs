/*
 * Shows one invite reward as its icon texture and its value as text, both filled by SetUI.
 */
using Evdebex.Rewards;
using Champion.UI;
using UnityEngine;

public class UIInviteRewardItem : MonoBehaviour {
    [SerializeField] UITexture _itemTexture;
    [SerializeField] UILabel _valueText;

    public void SetUI(RewardItem data)
    {
        _valueText.text = data.VALUE.ToString();

        _itemTexture.SetTexture(data.GetIconName());
    }
}
