/*
 * Builds one row of the clan attendance popup: a label, one UIClanAttendItem per reward attached
 * under attendItemTable, and a background tint that alternates by row index.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Evdebex;
using Evdebex.Rewards;
using Evdebex.Xml;
using Evdebex.Clan;
using Evdebex.StringTable;
using Champion.UI;

/// <summary>
/// 클랜출석 부가가치
/// </summary>
public class UIClanAttendListItem : MonoBehaviour
{
    [SerializeField]
    private UILabel attendText;

    [SerializeField]
    private UIScrollView scrollView;

    [SerializeField]
    private UITable attendItemTable;

    [SerializeField]
    private UISprite backSprite;

    /// <summary>
    /// 짝수 배경색 / 홀수 배경색
    /// </summary>
    [SerializeField]
    private Color[] colors = new Color[2];

    public void Initialization(string text, List<RewardItem> items, int index)
    {
        this.attendText.text = text;

        for (int i = 0; i < items.Count; i++)
        {
            UIClanAttendItem clanAttendItem = GameObjectUtils.AttatchObject<UIClanAttendItem>(attendItemTable.transform, Constants.instance.GetPrefabPath(eUISourceType.UIITEM, "ClanAttendItem"));

            if (clanAttendItem != null)
            {
                clanAttendItem.Initialization(items[i]);
            }
        }

        // The scroll view is reset at the end of the frame in which the cells were attached. With
        // more than three rewards the content is pivoted left so it can scroll; otherwise it is
        // centred, e.g. 2 items gives Center and 4 gives Left.
        StartCoroutine(OnDelayRefreshScrollView(items.Count));

        // Even index takes colors[0] and odd takes colors[1], so rows 0, 2 and 4 share one tint.
        backSprite.color = (index % 2 == 0) ? colors[0] : colors[1];
    }

    private IEnumerator OnDelayRefreshScrollView(int count)
    {
        yield return new WaitForEndOfFrame();

        if (scrollView != null)
        {
            scrollView.contentPivot = (count > 3) ? UIWidget.Pivot.Left : UIWidget.Pivot.Center;
            scrollView.ResetPosition();
        }
    }
}
