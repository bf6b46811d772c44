using System.Collections.Generic;
using Evdebex.Achievement;
using Evdebex.Xml;
using UnityEngine;

/// <summary>
/// A trophy on the trophy case shelf: shows how many achievements of its tab are claimed, marks a
/// claimable one, and opens the trophy popup with the tab's achievements when clicked.
/// </summary>
public class UITrophyCaseListItem : MonoBehaviour
{
    [SerializeField] private TrophyData _data = new TrophyData();
    [SerializeField] private UILabel _countLabel;
    [SerializeField] private GameObject _completableMark;

    public MissionTab tabs { get { return _data.Tab; } }

    public void Refresh()
    {
        List<AchievementData> list = BaseTable<int, AchievementData, AchievementContainer, AchievementTable>.Instance.GetTrophyTabAchivList(_data.Tab);
        int rewarded = 0;
        bool completable = false;
        AchievementManager manager = MonoSingleton<AchievementManager>.instance;
        foreach (AchievementData achv in list)
        {
            if (manager.IsRewarded(achv.AchievementID)) rewarded++;
            else if (manager.CanComplete(achv.AchievementID)) completable = true;
        }
        if (_countLabel != null) _countLabel.text = string.Format("{0}/{1}", rewarded, list.Count);
        if (_completableMark != null) _completableMark.SetActive(completable);
    }

    public void OnClick() { OnPopup(-1); }

    public void OnPopup(int achievementId)
    {
        Intent intent = new Intent();
        intent.AddIntentData("TROPHY_DATA", _data);
        intent.AddIntentData("TROPHY_PANEL", NGUITools.FindInParents<UITrophyCasePanel>(gameObject));
        intent.AddIntentData("ACHV_ID", achievementId);
        UIPopupUtil.ShowPopup("TrophyCasePopup", intent, true);
    }
}
