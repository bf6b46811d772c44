/*
 * Defines progress rows that show, for one mission tab, how many missions in a list have been
 * rewarded as a count, a rounded percentage and a slider. The tab itself only hides its scroll
 * view when it is entered.
 */
using Evdebex.Achievement;
using Evdebex.Xml;
using Evdebex.StringTable;
using System;
using System.Collections.Generic;
using UnityEngine;

public class MissionSummaryTab : UITabActivity
{
    /// <summary>
    /// Serializable so that each row's labels, slider and type can be assigned in the inspector.
    /// </summary>
    [Serializable]
    protected class ProgressInfo
    {
        [SerializeField]
        private MissionTab _type;
        [SerializeField]
        private UILabel _name;       // tap name
        [SerializeField]
        private UILabel _rate;       // progress rate
        [SerializeField]
        private UILabel _percent;    // percent
        [SerializeField]
        private UICustomSlider _slider;
        [SerializeField]
        private string _sliderKey;

        public MissionTab Type { get { return _type; } }

        public void Refresh(System.Collections.Generic.List<int> missionList)
        {
            if (missionList == null)
                return;

            // Counts the missions the achievement manager reports as already rewarded.
            int alreadyReward = 0;
            for (int i = 0; i < missionList.Count; i++)
            {
                if (MonoSingleton<AchievementManager>.instance.IsRewarded(missionList[i]))
                {
                    alreadyReward++;
                }
            }

            _rate.text = BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.Format("Popup_MissionGuide_Summary_Progress_Color", new object[] { alreadyReward, missionList.Count });

            // Example: 1 of 3 rewarded gives 100 / 3 = 33.3, which rounds to 33.
            float rate = Mathf.Round((((float)alreadyReward * 100) / missionList.Count));
            rate = rate > 0 && rate < 1f ? 1f : rate;
            _percent.text = BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.Format("Popup_MissionGuide_Summary_Percent_Color", new object[] { Mathf.Round(rate) });
            _name.text = BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.Format("Common_MissionGuide_Summary_Color", new object[] { GetNameByType(_type) });

            // The slider gets the raw fraction clamped to 0..1, for example 1/3 ≈ 0.333, rather
            // than the rounded percentage.
            _slider.BeginSlider(_sliderKey, Mathf.Clamp01((float)alreadyReward / (float)missionList.Count));
        }

        private string GetNameByType(MissionTab type)
        {
            // The Main tab gets an empty name.
            if (type == MissionTab.Main)
                return string.Empty;

            // The key is the prefix followed by the enum member's name as returned by ToString.
            return BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.GetItem(string.Format("Common_MissionGuide_{0}", type.ToString()));
        }
    }

    [SerializeField]
    private ProgressInfo[] _infos;
    [SerializeField]
    private UILabel _tabInfo;

    [SerializeField]
    private GameObject _scrollview;

    private System.Collections.Generic.List<int> missionList;

    public override void OnEnterPanel()
    {
        // Entering the summary tab hides the shared scroll view.
        _scrollview.SetActive(false);
    }

    public override void OnLeavePanel() { }
    public override void OnClose() { }
}
