/*
 * Lets the player pick one of the group match opponents before a fight. Entering frees memory,
 * spawns one actor per group member far from the scene, and subscribes to profile updates. Each
 * update dresses every actor from its profile and reapplies its selection state. Selecting a
 * target stores that member's ID. Starting a match needs a selection: it asks the group match
 * manager to start, then fills searchedData and the replay profile from the chosen member before
 * switching to the group match fight. Leaving the mode unsubscribes and removes the actors, and
 * OnDestroy also removes them.
 */
using System;
using TelteRex;
using TelteRex.LitJson;
using Evdebex.MatchBot;
using Evdebex.MatchRound;
using UnityEngine;

public class GroupMatchSelectMode : MatchWaitMode
{
    public GroupMatchSelectMode() : base(GameType.GroupMatchSelect) {
    }

    /// <summary>
    /// Member ID of the chosen opponent, or null when none is picked. Only OnTargetSelected sets it
    /// and only ResetSelection clears it.
    /// </summary>
    public long? Selection { get; private set; }

    protected override GameType FightMode {
        get { return GameType.GroupMatchFight; }
    }

    /// <summary>
    /// Parallel arrays indexed by group member position: each spawned root object and the Character
    /// found under it.
    /// </summary>
    GameObject[] targets;
    Character[] boxers;

    public override void OnEnterMode() {
        base.OnEnterMode();

        MemoryManager.UnloadAll(false);
        CreateBoxers();

        MonoSingleton<GroupMatchManager>.instance.OnProfileUpdate += OnProfileUpdate;
        MonoSingleton<GroupMatchManager>.instance.RefreshProfiles();

        // The tier popup waits until the scene change ends, and the handler unsubscribes itself so
        // it runs once.
        if (MonoSingleton<DivisionLeagueManager>.instance.NotifyTierChange) {
            MonoSingleton<GameManager>.instance.onSceneChangeEnd += OnSceneChangeEnd;
        }
    }

    void OnSceneChangeEnd(Champion.SceneManagement.GameSceneData scene) {
        if (MonoSingleton<GameManager>.available) {
            MonoSingleton<GameManager>.instance.onSceneChangeEnd -= OnSceneChangeEnd;
        }
        if (MonoSingleton<DivisionLeagueManager>.instance.NotifyTierChange) {
            MonoSingleton<DivisionLeagueManager>.instance.ShowTierChangePopup();
        }
    }

    public override void OnLeaveMode() {
        base.OnLeaveMode();

        DestroyBoxers();

        if (MonoSingleton<GroupMatchManager>.available) {
            MonoSingleton<GroupMatchManager>.instance.OnProfileUpdate -= OnProfileUpdate;
        }
    }

    void CreateBoxers() {
        // Skips creation when actors already exist, so entering again before leaving does not
        // spawn duplicates.
        if (targets != null && targets.Length > 0) {
            return;
        }

        int n = MonoSingleton<GroupMatchManager>.instance.UserCount;
        GameObject prefab = ResourceManager.Load<GameObject>("prefabs/GroupMatchActor");
        // Actors start at (0, 2000, 1000) and step 1000 along x, so the third one (i = 2) sits at
        // x = 2000, apart from the others.
        Vector3 position = new Vector3(0, 2000, 1000);
        boxers = new Character[n];
        targets = new GameObject[n];
        for (int i = 0; i < n; ++i) {
            GameObject target = GameObjectUtils.InstanceObject(prefab);
            target.transform.position = position;
            // Kept across scene loads, so DestroyBoxers is what removes them.
            UnityEngine.Object.DontDestroyOnLoad(target);

            Character boxer = target.GetComponentInChildren<Character>();
            // Hidden until OnProfileUpdate has a profile to dress it with.
            boxer.gameObject.SetActive(false);
            // Idle names are numbered from 1 with two digits; for example, index 0 gets
            // GroupMatchTargetSelect_Idle01.
            PlayMakerUtils.SetVariable(boxer.fsm, "animIdle", string.Format("GroupMatchTargetSelect_Idle{0:00}", i + 1));

            var renderHelper = target.GetComponentInChildren<RenderTextureHelper>();
            if (renderHelper != null) {
                // The render target name uses the zero-based index; for example, index 0 becomes
                // GroupMatchTarget0.
                renderHelper.Rename(string.Format("GroupMatchTarget{0}", i));
            }

            targets[i] = target;
            boxers[i] = boxer;

            position.x += 1000;
        }
    }
    
    void DestroyBoxers() {
        if (targets != null)
            foreach (var target in targets) {
                GameObjectUtils.SafeDestroy(target);
            }
        // Nulling both arrays lets CreateBoxers build a new set and turns OnProfileUpdate into a
        // no-op.
        targets = null;
        boxers = null;
    }
    
    void OnProfileUpdate() {
        if (boxers == null) {
            return;
        }

        int n = MonoSingleton<GroupMatchManager>.instance.UserCount;
        // Each index pairs the member profile with the actor created at the same position.
        for (int i = 0; i < n; ++i) {
            var info = MonoSingleton<GroupMatchManager>.instance.Get(i);

            var boxer = boxers[i];
            if (boxer == null) {
                continue;
            }

            boxer.gameObject.SetActive(true);

            GameItemManager.ApplyCostumes(boxer, info.Costumes);
            MonoSingleton<GameItemManager>.instance.ApplyGlove(boxer, info.GetOutfitGear());
            MonoSingleton<GameItemManager>.instance.ApplyGearOptions(boxer, info.GearItems, info.OmegaSet);

            // Selection is matched by member ID, so a chosen actor stays highlighted after its
            // profile refreshes.
            bool selected = Selection.HasValue && Selection.Value == info.MemberIdx;
            SetSelected(boxer, selected);
        }
    }

    /// <summary>
    /// Deselecting only sends the deselect event to the actor, and Selection keeps its value until
    /// ResetSelection.
    /// </summary>
    public void OnTargetSelected(int index, bool selected) {
        if (selected) {
            var info = MonoSingleton<GroupMatchManager>.instance.Get(index);
            if (info != null) {
                Selection = info.MemberIdx;
            }
        }
        Character boxer = GetBoxer(index);
        SetSelected(boxer, selected);
    }

    public void ResetSelection() {
        Selection = null;
    }

    void SetSelected(Character boxer, bool selected) {
        if (boxer != null) {
            // These strings are FSM event names sent to the actor's state machine.
            string eventName = (selected) ? "select" : "deselect";
            boxer.SendFsmEvent(eventName);
        }
    }
    
    Character GetBoxer(int index) {
        // A missing array or an out-of-range index gives null, which SetSelected ignores.
        if (boxers != null && 0 <= index && index < boxers.Length) {
            return boxers[index];
        }
        return null;
    }

    public override void RequestMatchStart() {
        // With no opponent chosen there is no protection check and no server call.
        if (!Selection.HasValue) {
            return;
        }
        base.RequestMatchStart();
    }
    
    protected override void StartMatch() {
        // Relies on Selection having a value, which RequestMatchStart checks before the base flow
        // reaches StartMatch.
        MonoSingleton<GroupMatchManager>.instance.StartGame(Selection.Value,
            (result, ack) =>
            {
                if (result.isSuccess) {
                    OnStartMatchSuccess();
                    // Play data from the response is applied after OnStartMatchSuccess has run.
                    MatchService.ApplyPlayData(ack);
                    LogManager.instance.UserAction(LogBase.ActionName.GROUPMATCH_START);
                }
                else {
                    OnStartMatchFail(result);
                }
            });
    }

    protected override void OnStartMatchSuccess() {
        var info = MonoSingleton<GroupMatchManager>.instance.Get(Selection.Value);
        PcCharacterData data = MatchService.MakeNpcData(info);

        // NOTE: Match modes are using MonoSingleton<GameManager>.instance.searchedData
        MonoSingleton<GameManager>.instance.searchedData = data;
        MonoSingleton<NewReplayManager>.instance.enemyProfile = info;

        var rankingProfile = MonoSingleton<DivisionLeagueManager>.instance.GetCurrentRanking(info.MemberIdx);
        if (rankingProfile != null) {
            // Overrides the profile's score with the current division ranking score when the
            // member has one.
            MonoSingleton<NewReplayManager>.instance.enemyProfile.SCORE = rankingProfile.SCORE;
        }

        // Runs after searchedData is set, because BuildOpponentData reads it to fill the enemy's
        // skills and gear.
        BuildOpponentData();
        
        // The base call switches to the fight mode last, once the opponent data is in place.
        base.OnStartMatchSuccess();
    }

    void OnDestroy() {
        DestroyBoxers();
    }
}
