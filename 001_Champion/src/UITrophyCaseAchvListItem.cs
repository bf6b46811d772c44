using System;
using UnityEngine;

/// <summary>An achievement row of the trophy popup: title, description, and a claim button while the
/// reward can be claimed (a done mark once claimed).</summary>
public class UITrophyCaseAchvListItem : MonoBehaviour
{
    [SerializeField] private UILabel _title;
    [SerializeField] private UILabel _desc;
    [SerializeField] private GameObject _rewardButton;
    [SerializeField] private GameObject _doneMark;

    private int _id;
    private Action<int> _onReward;

    public void Init(int achievementId, Action<int> onReward)
    {
        _id = achievementId;
        _onReward = onReward;
        AchievementManager manager = MonoSingleton<AchievementManager>.instance;
        if (_title != null) _title.text = AchievementManager.GetTitleText(achievementId);
        if (_desc != null) _desc.text = AchievementManager.GetDescText(achievementId);
        if (_rewardButton != null) _rewardButton.SetActive(manager.CanComplete(achievementId));
        if (_doneMark != null) _doneMark.SetActive(manager.IsRewarded(achievementId));
    }

    public void OnRewardClick()
    {
        if (_onReward != null) _onReward(_id);
    }
}
