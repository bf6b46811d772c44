using System;
using System.IO;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Fans each action out to every registered LogBase backend. Actions are held in a queue until
/// Firebase reports it is available.
/// </summary>
public class LogManager
{
    private static LogManager _instance;

    /// <summary>
    /// Lazy singleton with no locking. Init runs once, on first access from the calling thread.
    /// </summary>
    public static LogManager instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = new LogManager();
                _instance.Init();
            }
            return _instance;
        }
    }

    /// <summary>
    /// Subscribes without unsubscribing. Calling this twice with the same manager sends each
    /// tutorial and indicator event twice.
    /// </summary>
    public void AddListener(OutGameTutorialManager manager)
    {
        manager.IndicatorEnd += OnIndicatorEnd;
        manager.TutorialEnd += OnTutorialEnd;
    }

    /// <summary>
    /// Ids with no matching TUTORIAL_END_ member are dropped before any detail is collected.
    /// </summary>
    private void OnTutorialEnd(int id)
    {
        EnumUtil<LogBase.ActionName> enumUtil = EnumUtil<LogBase.ActionName>.Instance;
        var key = string.Format("TUTORIAL_END_{0:D2}", id);
        if (!enumUtil.IsDefined(key))
        {
            return;
        }
        LogBase.ActionName name = enumUtil.Parse(key);
        // Only ids 12, 13 and 21 carry extra arguments. Their order is the column order a backend
        // sees, so reordering changes the meaning of the logged data.
        switch (id)
        {
            case 12:
                UserAction(name, MonoSingleton<OutGameTutorialManager>.instance.IsLogOutGameCompleteTutorial(15).ToString(),
                                  MonoSingleton<OutGameTutorialManager>.instance.IsLogOutGameCompleteTutorial(16).ToString(),
                                  MonoSingleton<OutGameTutorialManager>.instance.IsLogOutGameCompleteTutorial(18).ToString(),
                                  MonoSingleton<OutGameTutorialManager>.instance.IsLogOutGameCompleteTutorial(19).ToString());
                break;
            case 13:
                // Uses IsOutGameCompleteTutorial, not the IsLogOutGameCompleteTutorial used in the
                // other cases.
                UserAction(name, MonoSingleton<OutGameTutorialManager>.instance.IsOutGameCompleteTutorial(21).ToString());
                break;
            case 21:
                var usedPoint = MonoSingleton<SkillManager>.instance.GetUseSkillPoint();
                var totalPoint = MonoSingleton<SkillManager>.instance.GetTotalSkillPoint();
                UserAction(name, MonoSingleton<SkillManager>.instance.IsTraining().ToString(),
                                  usedPoint.ToString(),
                                  totalPoint.ToString(),
                                  MonoSingleton<OutGameTutorialManager>.instance.IsLogOutGameCompleteTutorial(9).ToString(),
                                  MonoSingleton<OutGameTutorialManager>.instance.IsLogOutGameCompleteTutorial(10).ToString(),
                                  MonoSingleton<OutGameTutorialManager>.instance.IsLogOutGameCompleteTutorial(13).ToString(),
                                  MonoSingleton<OutGameTutorialManager>.instance.IsLogOutGameCompleteTutorial(14).ToString(),
                                  MonoSingleton<OutGameTutorialManager>.instance.IsLogOutGameCompleteTutorial(15).ToString(),
                                  MonoSingleton<OutGameTutorialManager>.instance.IsLogOutGameCompleteTutorial(16).ToString(),
                                  MonoSingleton<OutGameTutorialManager>.instance.IsLogOutGameCompleteTutorial(18).ToString(),
                                  MonoSingleton<OutGameTutorialManager>.instance.IsLogOutGameCompleteTutorial(19).ToString(),
                                  MonoSingleton<OutGameTutorialManager>.instance.IsLogOutGameCompleteTutorial(20).ToString());
                break;
            default:
                UserAction(name);
                break;
        }
    }
    /// <summary>
    /// No IsDefined check here. The string overload of UserAction drops any name that fails to
    /// parse.
    /// </summary>
    private void OnIndicatorEnd(int id)
    {
        var key = string.Format("INDICATOR_END_{0}", id);
        UserAction(key);
    }

    /// <summary>
    /// Attaches level, score, skill state and completion flags for a fixed tutorial list. Only
    /// achievements with a matching enum member are logged.
    /// </summary>
    public void AchievementAction(int achievementID)
    {
        var key = string.Format("ACHIEVEMENT_END_{0}", achievementID);
        EnumUtil<LogBase.ActionName> enumUtil = EnumUtil<LogBase.ActionName>.Instance;
        if (!enumUtil.IsDefined(key))
        {
            return;
        }
        // IsDefined already passed, so TryParse is expected to succeed. Invalid would only remain
        // if the two checks disagreed.
        LogBase.ActionName name = LogBase.ActionName.Invalid;
        enumUtil.TryParse(key, out name);
        UserAction(name, MonoSingleton<PCDataManager>.instance.level.ToString(),
                          MonoSingleton<PCDataManager>.instance.LeaderScore.ToString(),
                          MonoSingleton<SkillManager>.instance.IsTraining().ToString(),
                          MonoSingleton<PCDataManager>.instance.SkillPoint.ToString(),
                          MonoSingleton<SkillManager>.instance.GetTotalSkillPoint().ToString(),
                          MonoSingleton<OutGameTutorialManager>.instance.IsLogOutGameCompleteTutorial(9).ToString(),
                          MonoSingleton<OutGameTutorialManager>.instance.IsLogOutGameCompleteTutorial(10).ToString(),
                          MonoSingleton<OutGameTutorialManager>.instance.IsLogOutGameCompleteTutorial(13).ToString(),
                          MonoSingleton<OutGameTutorialManager>.instance.IsLogOutGameCompleteTutorial(14).ToString(),
                          MonoSingleton<OutGameTutorialManager>.instance.IsLogOutGameCompleteTutorial(15).ToString(),
                          MonoSingleton<OutGameTutorialManager>.instance.IsLogOutGameCompleteTutorial(16).ToString(),
                          MonoSingleton<OutGameTutorialManager>.instance.IsLogOutGameCompleteTutorial(18).ToString(),
                          MonoSingleton<OutGameTutorialManager>.instance.IsLogOutGameCompleteTutorial(19).ToString(),
                          MonoSingleton<OutGameTutorialManager>.instance.IsLogOutGameCompleteTutorial(20).ToString());
    }

    /// <summary>
    /// Stays false until the Firebase availability callback runs. Until then every action is
    /// queued.
    /// </summary>
    private bool available = false;
    private Queue<ActionQueue> queueActions = new Queue<ActionQueue>();
    private List<LogBase> LogBaseList = new List<LogBase>();

    /// <summary>
    /// Backends are created inside the callback, so the list stays empty while available is false.
    /// GameLogTool is always added. The funnel tool is added only when Create returns non-null.
    /// </summary>
    private void Init()
    {
        FirebaseTool.CheckAvailability(() =>
        {
            var gameLogTool = new GameLogTool();
            LogBaseList.Add(gameLogTool);

            var funnelLogTool = FunnulLogTool.Create();
            if (funnelLogTool != null)
                LogBaseList.Add(funnelLogTool);

            // Set before draining, so actions raised during the drain go straight to the backends
            // instead of back into the queue. Queued actions are replayed in arrival order.
            available = true;
            while (queueActions.Count > 0)
            {
                var queueAction = queueActions.Dequeue();
                UserAction(queueAction.name, queueAction.param);
            }
        });
    }

    /// <summary>
    /// Null or empty names, and names that do not parse to an ActionName, are dropped without being
    /// queued.
    /// </summary>
    public void UserAction(string actionName, params string[] args)
    {
        if (string.IsNullOrEmpty(actionName))
        {
            return;
        }
        EnumUtil<LogBase.ActionName> enumUtil = EnumUtil<LogBase.ActionName>.Instance;
        LogBase.ActionName name = LogBase.ActionName.Invalid;
        if (!enumUtil.TryParse(actionName, out name))
        {
            return;
        }
        UserAction(name, args);
    }

    /// <summary>
    /// Calls each backend in list order. A backend without a handler for the action skips it.
    /// </summary>
    public void UserAction(LogBase.ActionName actionName, params string[] args)
    {
        if (!available)
        {
            Enqueue(actionName, args);
            return;
        }

        foreach (var log in LogBaseList)
        {
            log.UserAction(actionName, args);
        }
    }

    /// <summary>
    /// Stores the args array itself, not a copy. A caller that reuses or changes the array before
    /// the flush changes what gets logged.
    /// </summary>
    private void Enqueue(LogBase.ActionName actionName, params string[] args)
    {
        ActionQueue queue = new ActionQueue()
        {
            name = actionName,
            param = args,
        };
        queueActions.Enqueue(queue);
    }

    private struct ActionQueue
    {
        public LogBase.ActionName name;
        public string[] param;
    }

    /// <summary>
    /// Set to true once the ad reward has been received.
    /// </summary>
    public bool IsGetReward;//광고 보상 받았으면 true

    /// <summary>
    /// Per-match record. Numeric fields default to 0 and text fields default to empty, so a field
    /// that is never set logs as 0 or blank.
    /// </summary>
    public class GameLogData
    {
        public long elapse_time = 0;
        public string mode_kind = String.Empty;
        public string user = String.Empty;

        public long player_stanceskill = 0; //* 플레이어 스폰서 보유 스킬 "speed,block	스탠스 중에서 speed의 스폰서 보유 여부 예 ) 1111111->모든 스탠스 보유, 1100000->Mr.Speed 와 Mr.block 레벨 푸는데만 필요한 스킬들만 보유"
        public long player_starpoint = 0; //* 플레이어 승리 시, 획득한 별
        public long player_groggy_ready_time = 0; //* 플레이어 게이지가 14초부터 달인 후 그로기에 걸릴 때까지의 시간
        public long player_groggy_time = 0; //* 플레이어 그로기에 걸린 후 생명력이 회복될 때까지 걸린 시간
        public long player_rage_time = 0; //* 플레이어 분노게이지 100% 만든 시간
        public long player_blocktime = 0; //* 플레이어 블록 이펙트가 상대에게 체크한 시간
        public long player_blockbreaked_time = 0; //* 플레이어 블록 상태에서 상대의 블록 3번 강타 당한 시간
        public long player_empty_skillslot = 0; //* 플레이어 장착 중 스킬 중 비어있는 스킬슬롯 갯수 예 ) 3 ->슬롯1,2,3이 비어있음
        public long player_locked_skillslot = 0; //* 플레이어 장착 중 스킬 중 잠겨있는 스킬슬롯 갯수 예 ) 6 ->슬롯4,5,6이 잠겨있음

        public long opponent_stanceskill = 0; //* 상대 스폰서 보유 스킬 "speed,block	스탠스 중에서 speed의 스폰서 보유 여부 예 ) 1111111->모든 스탠스 보유, 1100000->Mr.Speed 와 Mr.block 레벨 푸는데만 필요한 스킬들만 보유"
        public long opponent_starpoint = 0; //* 상대 승리 시, 획득한 별
        public long opponent_groggy_ready_time = 0; //* 상대 게이지가 14초부터 달인 후 그로기에 걸릴 때까지의 시간
        public long opponent_groggy_time = 0; //* 상대 그로기에 걸린 후 생명력이 회복될 때까지 걸린 시간
        public long opponent_rage_time = 0; //* 상대 분노게이지 100% 만든 시간
        public long opponent_block_time = 0; //* 상대 블록 이펙트가 상대에게 체크한 시간
        public long opponent_blockbreaked_time = 0; //* 상대 블록 상태에서 상대의 블록 3번 강타 당한 시간
        public long opponent_empty_skillslot = 0; //* 상대 장착 중 스킬 중 비어있는 스킬슬롯 갯수 예 ) 3 ->슬롯1,2,3이 비어있음
        public long opponent_locked_skillslot = 0; //* 상대 장착 중 스킬 중 잠겨있는 스킬슬롯 갯수 예 ) 6 ->슬롯4,5,6이 잠겨있음

        public string result_kind = String.Empty; //* 승리 or 패배 or 무승부
        public string count_skill = String.Empty; //* 스킬카운트
    }
}
