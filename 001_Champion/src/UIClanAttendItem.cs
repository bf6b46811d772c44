/*
 * Fills one reward cell with the reward's texture and its count text from GetRewardText(false),
 * then updates the widget collider so its bounds follow the new content.
 */
using UnityEngine;
using Evdebex;
using Evdebex.Rewards;
using Evdebex.Xml;
using Evdebex.Clan;
using Evdebex.StringTable;
using Champion.UI;

/// <summary>
/// 클랜출석 팝업 Item
/// </summary>
public class UIClanAttendItem : MonoBehaviour
{
    [SerializeField]
    private UITexture itemTexture;

    [SerializeField]
    private UILabel itemCount;

    public void Initialization(RewardItem item)
    {
        itemTexture.Set(item);
        itemCount.text = item.GetRewardText(false);
        NGUITools.UpdateWidgetCollider(gameObject);
    }
}
