/*
 * Hosts six training tabs, each tied to a fixed set of stat types, and hands the matching coach to
 * the tab's page. ChangeTab picks the coach holding a status for any of the tab's stats, or else
 * the coach for those stat types. It passes that coach, together with this panel, in an Intent to
 * SetTab, updates every tab button's markers and may play the coach's voice.
 * force_selected_tab_index chooses the tab opened on entry and is reset to 0 on exit.
 * OnRemoteRefresh redraws only the tab buttons.
 */
using System.Collections.Generic;

using Evdebex.Coach;
using TelteRex;
using UnityEngine;
using Evdebex.Stat;

/// <summary>
/// scene coach trainning panel
/// </summary>
public class UITrainingPanel : UITabPanelActivity
{
    [SerializeField]
    private string restSpriteName;
    [SerializeField]
    private string WorkOnSpriteName;
    [SerializeField]
    private string WorkOnCompletedSpriteName;

    /// <summary>
    /// Static, so it outlives any one panel instance; it must be a key of tab_index_stats (0 to 5)
    /// when OnEnter runs, and OnExit resets it to 0.
    /// </summary>
    public static int force_selected_tab_index =  0;

    private Coach _cachedCoach = null;
    /// <summary>
    /// True only for the ChangeTab run from OnEnter, so opening the panel plays no coach voice;
    /// ChangeTab clears it at its end.
    /// </summary>
    private bool isSkipVoice;

    /// <summary>
    /// Maps a tab index to its stat types and is rebuilt in OnEnter; the index order must match the
    /// tab handlers at the end of the class.
    /// </summary>
    private Dictionary<int, StatType[]> tab_index_stats = new Dictionary<int, StatType[]>();

    /// <summary>
    /// Name of the voice clip last started; it is empty when none is tracked.
    /// </summary>
    private string currentCoachSound = string.Empty;

    public override void OnEnter()
    {
        base.OnEnter();
        isSkipVoice = true;

        tab_index_stats.Clear();
        tab_index_stats.Add(0, new StatType[]{
            StatType.POWER,
            StatType.RESERVOIR,
            StatType.WIND
        });

        tab_index_stats.Add(1, new StatType[]{
            StatType.HEALTH,
            StatType.RECOVER
        });

        tab_index_stats.Add(2, new StatType[]{
            StatType.DURABLE,
            StatType.FORTITUDE,
            StatType.RESILIENCE
        });

        tab_index_stats.Add(3, new StatType[]{
            StatType.CHANCE,
            StatType.STRIKE,
            StatType.ABILITY
        });

        tab_index_stats.Add(4, new StatType[]{
            StatType.REBOUND,
            StatType.KICK,
            StatType.RATE
        });

        tab_index_stats.Add(5, new StatType[]{
            StatType.DRIBBLE,
            StatType.TRICK,
            StatType.VELOCITY
        });

        ChangeTab(force_selected_tab_index, tab_index_stats[force_selected_tab_index]);
    }

    /// <summary>
    /// select screen exit
    /// </summary>
    public override void OnExit()
    {
        base.OnExit();
        isSkipVoice = false;

        // Stops any tracked voice on exit, using the same check as StopCoachSound.
        if( !string.IsNullOrEmpty(currentCoachSound) && AudioController.IsPlaying(currentCoachSound) )
        {
            AudioController.Stop(currentCoachSound);
            currentCoachSound = string.Empty;
        }

        force_selected_tab_index = 0;
    }

    public void OnGoShopClick()
    {
        MonoSingleton<GameManager>.instance.ChangeGameMode(GameType.ShowCostumeShop);
    }

    /// <summary>
    /// When tab change, this method is called
    /// </summary>
    private void ChangeTab(int tabIdx, StatType[] statTypes)
    {
        if (statTypes == null || statTypes.Length == 0) return;

        CoachStatus coachStatus = null;
        Coach coach = null;

        // The first stat in the tab that has a coach status decides the coach; for example, if
        // only WIND in tab 0 has one, that status's coach is used.
        for (int i = 0; i < statTypes.Length; ++i)
        {
            coachStatus = MonoSingleton<TrainingManager>.instance.GetCoachStatusByStat(statTypes[i]);

            if (coachStatus != null)
            {
                break;
            }
        }

        if (coachStatus != null)
        {
            coach = MonoSingleton<TrainingManager>.instance.GetCoach(coachStatus.Coach_ID);
        }

        // Without a coach status for any stat in the tab, the coach is looked up by the tab's stat
        // types instead.
        if (coach == null)
        {
            coach = MonoSingleton<TrainingManager>.instance.GetCoachByStatTypes(tab_index_stats[tabIdx]);
        }

        Intent intent = new Intent();

        // These keys are the ones UITrainCoachPanel.OnEnterPanel reads.
        intent.AddIntentData("COACH_DATA", coach);
        intent.AddIntentData("PARENT_TAB_PANEL", this);

        SetTab(tabIdx, intent);

        RefreshTabButton();

        // Passing the clicked index clears that tab's new-coach mark.
        OnRefreshTabByCoachStatus(tabIdx);

        _cachedCoach = coach;

        // A voice plays only for a coach with a status, and never on entry: the default sound when
        // the coach is free, the wait sound when it is working or finished, each after the
        // previous clip is stopped.
        if (coachStatus != null)
        {
            if (!isSkipVoice)
            {
                if (!string.IsNullOrEmpty(currentCoachSound) && AudioController.IsPlaying(currentCoachSound))
                {
                    AudioController.Stop(currentCoachSound);
                    currentCoachSound = string.Empty;
                }

                if (coachStatus.TaskState == eTaskType.FREE)
                {
                    currentCoachSound = coach.DefaultSound;
                    AudioController.Play(currentCoachSound);
                }
                else if (coachStatus.TaskState == eTaskType.WORKING || coachStatus.TaskState == eTaskType.WORKDONE)
                {
                    currentCoachSound = coach.WaitSound;
                    AudioController.Play(currentCoachSound);
                }
            }
        }

        isSkipVoice = false;
    }

    /// <summary>
    /// The coach page calls this when a release succeeds, before the training result popup opens.
    /// </summary>
    public void StopCoachSound()
    {
        if (!string.IsNullOrEmpty(currentCoachSound) && AudioController.IsPlaying(currentCoachSound))
        {
            AudioController.Stop(currentCoachSound);
            currentCoachSound = string.Empty;
        }
    }

    [MaldivesService(eMaldivesService.OnRefresh)]
    public void OnRemoteRefresh()
    {
       
        // No index is passed here, so the default -1 matches no tab and no new-coach mark is
        // cleared.
        RefreshTabButton();

        OnRefreshTabByCoachStatus();
    }

    private void RefreshTabButton()
    {
        for (int i = 0; i < tabCount; ++i)
        {
            TabMenu tabMenu = GetTab(i);

            if (tabMenu == null || tabMenu.TabButton == null) continue;

            // The current tab is skipped; on the other tabs the not-employed flag is set when any
            // of the tab's stats has no coach status.
            if (curTabIdx.HasValue && curTabIdx.Value == i) continue;

            if (tab_index_stats.ContainsKey(i))
            {
                StatType[] statTypes = tab_index_stats[i];

                for (int j = 0; j < statTypes.Length; ++j)
                {
                    if (MonoSingleton<TrainingManager>.instance.GetCoachStatusByStat(statTypes[j]) == null)
                    {
                        (tabMenu.TabButton as UITrainingTabButton).isNotEmployTabChecked = true;
                    }
                }
            }
        }
    }

    /// <summary>
    /// Show or hide UI item based on the coach state.
    /// </summary>
    private void OnRefreshTabByCoachStatus(int clickTabIdx=-1)
    {
        TabMenu tabMenu;
        UITrainingTabButton trainingtabButton;

        for (int i = 0; i < tabCount; ++i)
        {
            tabMenu = GetTab(i);

            if (tabMenu == null || tabMenu.TabButton == null) continue;

            if (tab_index_stats.ContainsKey(i))
            {
                StatType[] statTypes = tab_index_stats[i];

                trainingtabButton = tabMenu.TabButton as UITrainingTabButton;

                Coach coach = MonoSingleton<TrainingManager>.instance.GetCoachByStatTypes(
                    tab_index_stats[i]);

                bool employed = true;
                StatItem statItem = null;

                for (int j = 0; j < statTypes.Length; ++j)
                {
                    CoachStatus status = MonoSingleton<TrainingManager>.instance.GetCoachStatusByStat(statTypes[j]);

                    // Each stat overwrites the marker's visibility, so the tab's last stat decides
                    // it before the max-level check below.
                    trainingtabButton.conditionTexture.cachedGameObject.SetActive(status != null && status.TaskState != eTaskType.FREE);

                    // employed stays true only when no stat in the tab has an item below max
                    // level, and a true value hides the marker after the loop.
                    if (MonoSingleton<PCDataManager>.available &&
                        MonoSingleton<PCDataManager>.instance.stats.TryGetValue(statTypes[j], out statItem) &&
                        statItem != null &&
                        !statItem.IsMaxLevel())
                    {
                        employed = false;
                    }

                    if (status != null)
                    {
                        // Only WORKING and WORKDONE change the sprite: the finished sprite gets a
                        // fixed 60 by 60 size, while the working sprite is resized to its pixel
                        // size.
                        switch (status.TaskState)
                        {
                            case eTaskType.WORKING:
                                trainingtabButton.conditionTexture.spriteName = WorkOnSpriteName;
                                trainingtabButton.conditionTexture.MakePixelPerfect();
                                break;
                            case eTaskType.WORKDONE:
                                trainingtabButton.conditionTexture.spriteName = WorkOnCompletedSpriteName;
                                trainingtabButton.conditionTexture.width = 60;
                                trainingtabButton.conditionTexture.height = 60;
                                break;
                        }
                    }
                }

                // A new coach keeps its mark on every tab except the clicked one, where the mark
                // is hidden and the coach is also removed from TrainingManager's new list.
                if( coach != null && MonoSingleton<TrainingManager>.instance.isNewCoach(coach.Coach_ID) )
                {
                    if (clickTabIdx != i)
                    {
                        trainingtabButton.newMark.SetActive(true);
                    }
                    else
                    {
                        MonoSingleton<TrainingManager>.instance.RemoveNewCoach(coach.Coach_ID);
                        trainingtabButton.newMark.SetActive(false);
                    }
                }

                if (employed)
                {
                    trainingtabButton.conditionTexture.cachedGameObject.SetActive(false);
                }
            }
        }
    }

    public void OnHelpBtnClick()
    {
        UIPopupUtil.ShowHelpPopup(HelpPopupType.TrainingShop);
    }

    /// <summary>
    /// Each tab handler passes its fixed index and that index's stats, so the six handlers must
    /// stay in step with the keys set in OnEnter.
    /// </summary>
    private void OnPowerTab(GameObject obj)
    {
        ChangeTab(0, tab_index_stats[0]);
    }
    private void OnHealthTab(GameObject obj)
    {
        ChangeTab(1, tab_index_stats[1]);
    }
    private void OnResistTab(GameObject obj)
    {
        ChangeTab(2, tab_index_stats[2]);
    }
    private void OnCriticalTab(GameObject obj)
    {
        ChangeTab(3, tab_index_stats[3]);
    }
    private void OnCombinationTab(GameObject obj)
    {
        ChangeTab(4, tab_index_stats[4]);
    }
    private void OnSpeedTab(GameObject obj)
    {
        ChangeTab(5, tab_index_stats[5]);
    }
}
