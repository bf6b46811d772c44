/*
 * Drives the skill-training coach screen. On entry it caches the coach status and the training
 * manager, picks one of six UI states from the task state, the level tables and an achievement
 * unlock, and shows the matching root object. Button handlers send start, instant-finish, collect
 * and coach level-up requests through the training manager, and each successful callback re-reads
 * the status before redrawing. While training runs, a coroutine refreshes the countdown and the
 * instant-finish price each second and re-derives the state when time runs out, unless the
 * instant-finish flag says a callback will redraw instead.
 */
using Champion;
using Champion.UI;
using Champion.UI.Advertisement;
using Evdebex;
using Evdebex.Achievement;
using Evdebex.Coach;
using Evdebex.Common;
using Evdebex.Skill;
using Evdebex.SkillTraining;
using Evdebex.SkillTrainingCoach;
using Evdebex.StringTable;
using Evdebex.Tutorial;
using Evdebex.Xml;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class UISkillCoachPanel : UIPanelActivity
{
  #region UIState Enum
  /// <summary>
  /// Each value's integer is the index of its root in _uiGameObject, so reordering or inserting
  /// values changes which object OnUIRefresh shows.
  /// </summary>
  public enum UIState
  {
    WAIT,
    TRAINING,
    TRAINING_COMPLETED,
    NOT_ACHIEVEMENT_LEVEL_UP,
    ACHIEVEMENT_LEVEL_UP,
    MASTER
  }
  #endregion
  #region Properties

  /// <summary>
  /// One root object per UIState, in enum order; it needs at least six entries, since MASTER
  /// indexes the sixth.
  /// </summary>
  [SerializeField]
  private UnityEngine.GameObject[] _uiGameObject;
  [SerializeField]
  private UILabel _coachLevel;
  [SerializeField]
  private UILabel _currentGetPoint;

  [SerializeField]
  private UILabel _waitTimer;
  [SerializeField]
  private UILabel _waitBuyGoldCount;
  [SerializeField]
  private UILabel _waitBuyGemCount;

  [SerializeField]
  private UILabel _remindTimer;
  [SerializeField]
  private UILabel _immadiateCount;

  [SerializeField]
  private UILabel _complateMessage;

  [SerializeField]
  private UILabel _levelUpText01;
  [SerializeField]
  private UILabel _levelUpAchievementText;
  [SerializeField]
  private UILabel _levelUpGemCount;

  [SerializeField]
  private UILabel _levelUpText02;
  [SerializeField]
  private UILabel _levelUpGoldCount;
  #endregion

  #region Methods
  /// <summary>
  /// Order matters: tm must be set before UpdateUIState, because the state handlers and
  /// OnTopRightUIRefresh read from it.
  /// </summary>
  public override void OnEnter()
  {
    base.OnEnter();
    status = MonoSingleton<TrainingManager>.instance.GetCoachStatus();
    tm = MonoSingleton<TrainingManager>.instance;
    UpdateUIState();

    OnTopRightUIRefresh();

    // Cleared after the state is drawn, so a flag left from an earlier visit can't suppress later
    // countdown redraws.
    _trainingComplate = false;
  }

  /// <summary>
  /// Maps the cached status to a UIState; with a null status nothing is redrawn, and task states
  /// other than IDLE and EXECUTE leave the screen as it is.
  /// </summary>
  void UpdateUIState()
  {
    if (status == null)
      return;

    switch (status.TaskState)
    {
      case eTaskType.IDLE:
        // Master means there is no next coach level and no skill points left to earn at this one;
        // with no next level but points remaining, the normal checks below still run.
        if (!SkillTrainingCoachTable.Items.ContainsKey(status.CurrentLevel + 1) && GetCurrentGetSkillPoint() == 0)
          OnUIRefresh(UIState.MASTER);
        else
        {
          // Once the training counter reaches this level's MaxTrainingID the coach must level up;
          // the upgrade achievement's unlock picks the gold level-up view (unlocked) or the gem
          // one (locked).
          if (status.currentTrainingID >= SkillTrainingCoachTable.Items[status.CurrentLevel].MaxTrainingID)
          {
            if (MonoSingleton<AchievementManager>.instance.IsUnlocked(SkillTrainingCoachTable.Items[status.CurrentLevel].UpgradeCondition))
              OnUIRefresh(UIState.ACHIEVEMENT_LEVEL_UP);
            else
              OnUIRefresh(UIState.NOT_ACHIEVEMENT_LEVEL_UP);
          }
          else
            OnUIRefresh(UIState.WAIT);
        }
        break;
      case eTaskType.EXECUTE:
        // A running task whose end time has passed is shown as completed before the server is
        // told; collecting it goes through OnComplete.
        if (Constants.UTCNow >= status.useEndTime)
          OnUIRefresh(UIState.TRAINING_COMPLETED);
        else
          OnUIRefresh(UIState.TRAINING);
        break;
    }
  }

  /// <summary>
  /// Cost of starting the next training: the instant-finish price for its full duration when paying
  /// cash, otherwise its gold cost; 0 when there is no next training item.
  /// </summary>
  int GetTrainingPrice(bool forCash)
  {
    SkillTrainingItemData data = tm.GetTrainingItem();
    if (data == null)
      return 0;

    if (forCash)
      return CommonLogicFunc.GetImmediatlyPrice(data.UseTime);
    else
      return data.UseGold;
  }

  /// <summary>
  /// Instant-finish price for the time still left, so it falls as the countdown runs; 0 without a
  /// status.
  /// </summary>
  int GetImmediatePrice()
  {
    int result = 0;

    if (status != null)
      result = CommonLogicFunc.GetImmediatlyPrice(status.GetRemainTime().TotalSeconds);
    return result;
  }

  public void OnClickTrainMoney()
  {
    int price = GetTrainingPrice(false);
    // The first callback leads to the ad offer or a gold start, the second to a hard-currency
    // start.
    ResourceShortage.CheckSoftCurrency(price, CheckAd, RequestStartTrainingHardCurrency);
  }

  /// <summary>
  /// With an ad ready, a popup lets the player choose between a gold start and an ad start;
  /// otherwise the gold start is sent directly.
  /// </summary>
  private void CheckAd()
  {
    if (MonoSingleton<TrainingManager>.instance.IsAdReady() == true)
    {
      Intent intent = UIAdSkillTrainingPopup.CreateIntent(RequestStartTrainingSoftCurrency, RequestStartTrainingAd);
      UIPopupUtil.ShowPopup("AdSkillTrainingPopup", intent, true);
      LogManager.instance.UserAction(LogBase.ActionName.ADMOB_FUNCTION_SHOW, "SkillTraining");

      MonoSingleton<Champion.Advertisement.AdManager>.instance.curAdName = "SkillTraining";
    }
    else
    {
      RequestStartTrainingSoftCurrency();
    }
  }

  private void RequestStartTrainingAd()
  {
    // The two flags pick the payment: (false, true) for an ad here, (false, false) for gold and
    // (true, false) for hard currency in the sibling methods.
    tm.WorkStart(0, 0, false, true, OnRequestStartTraining);
  }

  private void RequestStartTrainingSoftCurrency()
  {
    tm.WorkStart(0, 0, false, false, OnRequestStartTraining);
  }

  private void RequestStartTrainingHardCurrency()
  {
    tm.WorkStart(0, 0, true, false, OnRequestStartTraining);
  }

  /// <summary>
  /// Shared callback for all three start requests; the status is re-read because the cached one
  /// predates the request.
  /// </summary>
  void OnRequestStartTraining(TelteRex.MaldivesResult result, int coachId)
  {
    if (result.isSuccess)
    {
      status = MonoSingleton<TrainingManager>.instance.GetCoachStatus();
      UpdateUIState();
    }
    else
      UIPopupShortcut.CreateServerRequestFailed(result, null);
  }

  /// <summary>
  /// Buys the next training and finishes it at once, priced on its full duration; unlike the
  /// finish-now button it leaves _trainingComplate unset.
  /// </summary>
  public void OnClickTrainCash()
  {
    int price = GetTrainingPrice(true);
    if (UIPopupShortcut.CheckMoney((long)price, true, true) == false)
      return;

    RequestTrainImmediately();
  }

  public void OnClickTrainImmediately()
  {
    int price = GetImmediatePrice();
    if (UIPopupShortcut.CheckMoney((long)price, true, true) == false)
      return;

    // Set before the request so the running countdown, on reaching zero, skips its own redraw and
    // tutorial indicator. Example: the callback replaces status, the coroutine's next tick reads
    // it, finds no time left, skips, clears the flag and stops.
    _trainingComplate = true;
    RequestTrainImmediately();
  }

  private void RequestTrainImmediately()
  {
    // Shared by the pay-and-finish and finish-now buttons; on success the state is forced to
    // TRAINING_COMPLETED rather than re-derived.
    tm.WorkImmediateDone(0, 0, (result, coach_id) =>
    {
      if (result.isSuccess)
      {
        status = MonoSingleton<TrainingManager>.instance.GetCoachStatus();
        OnUIRefresh(UIState.TRAINING_COMPLETED);
        MonoSingleton<OutGameTutorialManager>.instance.EndIndicator(CheckTimingType.ENTER_SKILLTRAINING_SCENE);
      }
      else
        UIPopupShortcut.CreateServerRequestFailed(result, null);
    });
  }

  public void OnClickLevelUpMoney()
  {
    // Gold price of the current level's upgrade; the two lambdas send the same level-up with the
    // soft or hard currency type, depending on which outcome CheckSoftCurrency takes.
    SkillTrainingCoachItemData data = GetCoachData();
    ResourceShortage.CheckSoftCurrency(data.UpgradeGold,
      () => { tm.WorkCoachLevelUp(0, false, eWorkDoneType.SOFT_CURRENCY, (result, coach_id) =>
        {
          if (result.isSuccess)
            UpdateLevelUp();
          else
            UIPopupShortcut.CreateServerRequestFailed(result, null);
        }); },
      () =>
      {
        tm.WorkCoachLevelUp(0, false, eWorkDoneType.HARD_CURRENCY, (result, coach_id) =>
        {
          if (result.isSuccess)
            UpdateLevelUp();
          else
            UIPopupShortcut.CreateServerRequestFailed(result, null);
        });
      });
  }

  /// <summary>
  /// Status is re-read before GetCurrentGetSkillPoint so the value handed to the level-up mode
  /// belongs to the new level.
  /// </summary>
  void UpdateLevelUp()
  {
    status = MonoSingleton<TrainingManager>.instance.GetCoachStatus();
    UpdateUIState();

    Intent intent = new Intent();
    intent["VALUE"] = GetCurrentGetSkillPoint();

    MonoSingleton<GameManager>.instance.ChangeGameMode(GameType.SkillCoachLevelUpMode, intent);
  }

  public void OnClickLevelUpCash()
  {
    // Gem path: the diamond price is checked locally before the hard-currency level-up is sent.
    SkillTrainingCoachItemData data = GetCoachData();

    if (UIPopupShortcut.CheckMoney(data.UpgradeDiamond, true, true) == false)
      return;

    tm.WorkCoachLevelUp(0, false, eWorkDoneType.HARD_CURRENCY, (result, coach_id) =>
    {
      if (result.isSuccess)
        UpdateLevelUp();
      else
        UIPopupShortcut.CreateServerRequestFailed(result, null);
    });
  }

  /// <summary>
  /// Collects a finished training with the soft-currency done type, then redraws, runs the
  /// end-of-training tutorial steps and sends SkillComplete to every NPC that has a PlayMakerFSM.
  /// </summary>
  public void OnComplete()
  {
    tm.WorkDone(0, false, eWorkDoneType.SOFT_CURRENCY, (result, coach_id) =>
    {
      if (result.isSuccess)
      {
        status = MonoSingleton<TrainingManager>.instance.GetCoachStatus();
        UpdateUIState();
        MonoSingleton<OutGameTutorialManager>.instance.PlayTutotial(CheckTimingType.END_TRY_SKILLTRAINING);
        MonoSingleton<OutGameTutorialManager>.instance.StartIndicator(CheckTimingType.END_TRY_SKILLTRAINING);
        MonoSingleton<OutGameTutorialManager>.instance.EndIndicator(CheckTimingType.END_TRY_SKILLTRAINING);
        List<GameObject> NPC = MonoSingleton<GameManager>.instance.sceneManager.GetTargetObjects(Champion.SceneManagement.TargetTag.NPC);
        if (NPC != null)
        {
          foreach (var npc in NPC)
          {
            PlayMakerFSM fsm = npc.GetComponent<PlayMakerFSM>();

            if (fsm != null)
            {
              fsm.SendEvent("SkillComplete");
            }
          }
        }
      }
      else
        UIPopupShortcut.CreateServerRequestFailed(result, null);
    });
  }

  public void OnUIRefresh(UIState state)
  {
    OnTopRightUIRefresh();

    // All roots are hidden first so exactly one state's root stays active.
    for (int i = 0; i < _uiGameObject.Length; i++)
      _uiGameObject[i].SetActive(false);

    _uiGameObject[(int)state].SetActive(true);

    // Every branch sets the coach-upgrade notification; only ACHIEVEMENT_LEVEL_UP turns it on.
    switch (state)
    {
      case UIState.WAIT:
        OnUIWait();
        break;
      case UIState.TRAINING:
        OnUITraining();
        break;
      case UIState.TRAINING_COMPLETED:
        OnUIComplate();
        break;
      case UIState.NOT_ACHIEVEMENT_LEVEL_UP:
        OnUINotAchievementLevelUp();
        break;
      case UIState.ACHIEVEMENT_LEVEL_UP:
        OnUIAchievementLevelUp();
        break;
      case UIState.MASTER:
        Champion.Game.NotificationExtension.SetCanUpgradeCoach(false);
        break;
    }
  }

  public void OnUIWait()
  {
    // Reads the next training item three times; the label shows its points and full duration.
    string point = tm.GetTrainingItem().GetPoint.ToString();

    int retainCount = PCDataManager.instance.GetRetainCount(Evdebex.SuperRich.eSuperRichType.PALLETE);

    double useTime = (double)tm.GetTrainingItem().UseTime;
    TimeSpan span = TimeSpan.FromSeconds(useTime);
    string timeString = span.ToString(2);

    // Priced on the full duration, since this training hasn't started yet.
    int immediatePrice = CommonLogicFunc.GetImmediatlyPrice(useTime);

    _waitTimer.text = string.Format(StringTable.Instance.GetItem("Scene_Skill_Training_Time"), point, timeString);
    _waitBuyGoldCount.text = string.Format(StringTable.Instance.GetItem("Scene_Skill_Training_Btn_TrainingPrice"), tm.GetTrainingItem().UseGold);
    _waitBuyGemCount.text = string.Format(StringTable.Instance.GetItem("Scene_Skill_Training_Btn_ImmediatePrice"), immediatePrice);

    Champion.Game.NotificationExtension.SetCanUpgradeCoach(false);
  }

  public void OnUITraining()
  {
    // Started by name, so renaming UpdateRemainTime breaks this call without a compile error.
    StartCoroutine("UpdateRemainTime");

    List<GameObject> NPC = MonoSingleton<GameManager>.instance.sceneManager.GetTargetObjects(Champion.SceneManagement.TargetTag.NPC);

    if (NPC != null)
    {
      foreach (var npc in NPC)
      {
        PlayMakerFSM fsm = npc.GetComponent<PlayMakerFSM>();

        if (fsm != null)
        {
          fsm.SendEvent("StartSkillTraining");
        }
      }
    }

    Champion.Game.NotificationExtension.SetCanUpgradeCoach(false);
  }

  public void OnUIComplate()
  {
    // The reward shown is that of the training at currentTrainingID.
    _complateMessage.text = string.Format(StringTable.Instance.GetItem("Scene_Skill_Training_Desc_Completion"), SkillTrainingTable.Items[status.currentTrainingID].GetPoint);
    Champion.Game.NotificationExtension.SetCanUpgradeCoach(false);
  }

  /// <summary>
  /// Locked level-up view: the next level, its point cap, the achievement's current and needed
  /// counts, and the gem price.
  /// </summary>
  public void OnUINotAchievementLevelUp()
  {
    SkillTrainingCoachItemData data = GetCoachData();

    int level = status.CurrentLevel + 1;
    Achievement achievement = MonoSingleton<AchievementManager>.instance.GetAchievement(data.UpgradeCondition);

    string text = StringTable.Instance.Format("Scene_Skill_Training_Desc_CoachLevelup", level, data.MaxGetPoint);

    string achv = StringTable.Instance.Format("Scene_Skill_Training_CoachLevelupCondition", achievement.currentCount, achievement.completeCount);

    int upgradePrice = data.UpgradeDiamond;

    // The level-up text also goes into the wait view's label.
    _waitTimer.text = text;
    _levelUpText01.text = text;
    _levelUpAchievementText.text = achv;
    _levelUpGemCount.text = StringTable.Instance.Format("Scene_Skill_Training_Btn_LevelupImmediatePrice", upgradePrice);

    Champion.Game.NotificationExtension.SetCanUpgradeCoach(false);
  }

  public void OnUIAchievementLevelUp()
  {
    SkillTrainingCoachItemData data = GetCoachData();

    int level = status.CurrentLevel + 1;

    string text = StringTable.Instance.Format("Scene_Skill_Training_Desc_CoachLevelup", level, data.MaxGetPoint);

    int upgradePrice = data.UpgradeGold;

    _waitTimer.text = text;
    _levelUpText02.text = text;
    _levelUpGoldCount.text = StringTable.Instance.Format("Scene_Skill_Training_Btn_LevelupPrice", upgradePrice);

    Champion.Game.NotificationExtension.SetCanUpgradeCoach(true);
  }

  /// <summary>
  /// Table row for the current coach level; null without a status or when the level has no row.
  /// </summary>
  SkillTrainingCoachItemData GetCoachData()
  {
    SkillTrainingCoachItemData data = null;
    if (status != null)
      SkillTrainingCoachTable.Items.TryGetValue(status.CurrentLevel, out data);

    return data;
  }

  /// <summary>
  /// Same lookup for the next coach level.
  /// </summary>
  SkillTrainingCoachItemData GetNextCoachData()
  {
    SkillTrainingCoachItemData data = null;
    if (status != null)
      SkillTrainingCoachTable.Items.TryGetValue(status.CurrentLevel + 1, out data);

    return data;
  }

  public void OnTopRightUIRefresh()
  {
    // Round trip through a string; with no further training item or a zero point value the limit
    // shows zero.
    SkillTrainingItemData item = tm.GetTrainingItem();
    string point = item != null ? item.GetPoint.ToString() : "0";
    int pointValue = Convert.ToInt32(point);

    _coachLevel.text = string.Format(StringTable.Instance.GetItem("Scene_Skill_Training_CoachLevel"), status.CurrentLevel);
    // Trainings left at this level: remaining points divided by one training's points, with
    // integer division. Example: 25 points left at 10 per training shows 2.
    _currentGetPoint.text = string.Format(StringTable.Instance.GetItem("Scene_Skill_Training_TrainingLimit"), pointValue > 0 ? GetCurrentGetSkillPoint() / pointValue : 0);
  }

  /// <summary>
  /// Points still obtainable at the current level: sums GetPoint of every training whose ID is
  /// below MaxTrainingID, subtracts the points of trainings already done, floors at 0. Example: IDs
  /// 0–4 worth 10 each, MaxTrainingID 3, currentTrainingID 1 gives 30 − 10 = 20.
  /// </summary>
  int GetCurrentGetSkillPoint()
  {
    int point = 0;

    SkillTrainingCoachItemData data = GetCoachData();

    foreach (var item in SkillTrainingTable.Items.Values)
    {
      if (item.Training_ID < data.MaxTrainingID)
        point += item.GetPoint;
    }

    point -= GetCurrentLevelGetSkillPoint();

    return point < 0 ? 0 : point;
  }

  /// <summary>
  /// Points of trainings 0 through currentTrainingID − 1, looked up by ID.
  /// </summary>
  int GetCurrentLevelGetSkillPoint()
  {
    int point = 0;

    for (int i = 0; i < status.currentTrainingID; i++)
      point += SkillTrainingTable.Instance.GetSkillTrainingItemData(i).GetPoint;

    return point;
  }

  /// <summary>
  /// Ticks once a second while training, updating the remaining time and the falling instant-finish
  /// price, and ends once the remaining time reaches zero.
  /// </summary>
  IEnumerator UpdateRemainTime()
  {
    while (true)
    {
      _remindTimer.text = StringTable.Instance.Format("Scene_Skill_Training_RemainTime", status.GetRemainTime().ToString(2));

      int price = GetImmediatePrice();
      _immadiateCount.text = price.ToString();

      // At zero, unless an instant finish is already redrawing, the state is re-derived (normally
      // to TRAINING_COMPLETED) and the timer tutorial indicator starts; the flag is then cleared
      // for the next run.
      if (status.GetRemainTime().TotalSeconds <= 0)
      {
        if (_trainingComplate == false)
        {
          UpdateUIState();

          MonoSingleton<OutGameTutorialManager>.instance.curtom02Index = 1;
          MonoSingleton<OutGameTutorialManager>.instance.StartIndicator(CheckTimingType.CLICK_SKILL_TRAINING_TIMER);
        }

        _trainingComplate = false;
        yield break;
      }

      yield return this.WaitForRealSeconds(1.0f);
    }
  }

  /// <summary>
  /// Acts only on a reserved task; on success it toasts the points of the training before
  /// currentTrainingID, and a failed result shows nothing.
  /// </summary>
  public void OnReleaseTraining(eWorkDoneType doneType)
  {
    if (status.TaskState == eTaskType.RESERVE)
    {
      TrainingManager.instance.WorkRelease(0, doneType, (result, coach_id) =>
      {
        if (result.isSuccess)
        {
          int point = 0;

          if (SkillTrainingTable.Items[status.currentTrainingID - 1] != null)
            point = SkillTrainingTable.Items[status.currentTrainingID - 1].GetPoint;

          UIPopupUtil.ShowPopup(string.Format(StringTable.Instance.GetItem("ToastPopup_Skill_Training_Reward"), point));
        }
      });
    }
  }
  #endregion

  #region Variables
  /// <summary>
  /// Snapshot of the coach status; each successful request re-reads it before redrawing.
  /// </summary>
  Evdebex.Coach.CoachStatus status;
  TrainingManager tm;

  /// <summary>
  /// True from an instant-finish click until the countdown next reaches zero time.
  /// </summary>
  bool _trainingComplate;
  #endregion
}
