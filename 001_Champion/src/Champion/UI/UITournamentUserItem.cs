/*
 * Shows one player's slot in a tournament bracket. Init picks the profile to display and works out
 * a visual state from the match results, and Set or Change then applies that state. Each state
 * maps to an inspector row of StateData that selects a widget style, a shader effect for the
 * cached child widgets and the win toggle; a state with no row hides the whole object. Change also
 * restarts DOTween tweens, spawns an optional effect and raises onChangeComplete after the row's
 * duration. Spawned effects are kept in one list and destroyed whenever a state is reapplied or
 * the object is disabled.
 */
using UnityEngine;
using System;
using System.Linq;
using System.Collections.Generic;
using Champion.Game;
using DG.Tweening;
using Evdebex.Tournament;
using Evdebex.UserData;

namespace Champion.UI
{
    public class UITournamentUserItem: MonoBehaviour
    {
        public enum State
        {
            Invalid,
            Ready,
            Progress,
            Win,
            Lose,
        }
        [System.Serializable]
        protected class StateData
        {
            public State state;
            public string styleName;
            public string tweenId;
            public UnityEngine.Object[] tweenTargets;
            public UIShaderEffectType effectType;
            public string effectFileName;
            public float duration;
        }

        public State CurrentState { get; private set; }
        public event System.Action<State> onChangeComplete;

        [SerializeField] UIProfileBaseItem profileUI;
        [SerializeField] UIWidgetStyleController style;
        [SerializeField] UIToggle toggleWin;

        [SerializeField] StateData[] stateData;
        [SerializeField] State testState;

        Dictionary<State, StateData> stateTable;
        UIWidget[] mWidgets;

        /// <summary>
        /// Effects started by Change. ClearEffect destroys only those that EffectObject.IsUsing
        /// still reports in use, then empties the list.
        /// </summary>
        private List<EffectObject> effectInstances = new List<EffectObject>();

        TournamentMatchInfo matchInfo;
        TournamentUserProfile profile;
        /// <summary>
        /// Only sets the fallback state in Init when neither result check matches, so
        /// SetInitialMatch must be called before Init to have any effect.
        /// </summary>
        bool isInitialMatch;

        void Awake()
        {
            // Cached once. Children that are inactive at Awake are not included, so they never
            // receive a state's effect type.
            mWidgets = GetComponentsInChildren<UIWidget>();
        }

        void OnDisable()
        {
            // This also runs when Apply deactivates the object for a state without data, so hiding
            // the slot stops any effects that are playing.
            ClearEffect();
        }

        void ClearEffect()
        {
            if(effectInstances != null)
            {
                foreach(var e in effectInstances)
                {
                    if(EffectObject.IsUsing(e))
                    {
                        e.Destroy();
                    }
                }
                effectInstances.Clear();
            }
        }

        public void SetInitialMatch(bool enable)
        {
            isInitialMatch = enable;
        }

        public void Init(TournamentMatchInfo matchInfo, TournamentMatchInfo prevMatch, PlayerType playerType)
        {
            this.matchInfo = matchInfo;

            // With no current match, the slot shows the winner of the previous match: Left if Left
            // won it, otherwise Right.
            TournamentUserProfile profile = null;
            if(matchInfo != null)
                profile = matchInfo.GetUserProfile(playerType);
            else if(prevMatch != null)
            {
                PlayerType prevPlayerType = prevMatch.IsWin(PlayerType.Left) ? PlayerType.Left : PlayerType.Right;
                profile = prevMatch.GetUserProfile(prevPlayerType);
            }

            Set(profile);

            // The checks run in order. A finished result gives Win or Lose for this side, the
            // second check gives Progress, and otherwise Ready is used if the previous match
            // finished. If none apply, the isInitialMatch fallback stays, and Invalid hides the
            // slot unless it has a StateData row.
            State pendingState = isInitialMatch ? State.Ready : State.Invalid;
            if( TournamentManager.instance.IsResultFinished(matchInfo) )
            {
                bool isWin = matchInfo.IsWin(playerType);
                pendingState = isWin ? State.Win : State.Lose;
            }
            else if( TournamentManager.instance.IsResultWhatEver(matchInfo) )
            {
                pendingState = State.Progress;
            }
            else
            {
                if( prevMatch != null && TournamentManager.instance.IsResultFinished(prevMatch) )
                    pendingState = State.Ready;
            }
            
            // This uses Set rather than Change, so the initial state appears without tweens,
            // effects or the completion event.
            Set(pendingState);
        }

        public void Init(TournamentMatchInfo match, PlayerType playerType)
        {
            Init(match, null, playerType);
        }

        public void Set(TournamentUserProfile profile)
        {
            this.profile = profile;
            if(profileUI != null)
            {
                // The same profile is handed to three interface overloads, and a null profile
                // reaches each of them as null.
                profileUI.Set((IProfileBase)profile);
                profileUI.Set((IProfileLeague)profile);
                profileUI.Set((IProfileSocial)profile);
            }
        }

        /// <summary>
        /// Builds the lookup from the serialized array on the first call only, so later edits to
        /// stateData are not seen. Duplicate states keep the last row, and a state with no row
        /// returns null.
        /// </summary>
        protected StateData GetStateData(State state)
        {
            if(stateTable == null)
            {
                stateTable = new Dictionary<State, StateData>();
                foreach(var e in stateData)
                {
                    stateTable[ e.state ] = e;
                }
            }

            StateData retValue = null;
            stateTable.TryGetValue(state, out retValue);
            return retValue;
        }

        protected void Apply(State newState)
        {
            // CurrentState is updated even when the state has no data and the object is hidden.
            CurrentState = newState;
            StateData data = GetStateData(newState);
            // data가 없는건 당장 거치적 거려서 다 숨기는 애로 하자. 스테이트 데이터가 없는 state는
            // 아직 설정이 안된 정보다. 디폴트
            bool isVisible = (data != null);
            gameObject.SetActive(isVisible);
            if(isVisible == false)
                return;

            if(style != null)
                style.Select(data.styleName);

            if(mWidgets != null)
            {
                foreach(var e in mWidgets)
                {
                    e.EffectType = data.effectType;
                }
            }

            if(toggleWin != null)
            {
                toggleWin.value = newState == State.Win;
            }

            // Clearing runs last, so a plain Set stops any effect left from an earlier Change;
            // Change spawns its new effect after this returns.
            ClearEffect();
        }

        public void Set(State newState)
        {
            Apply(newState);
        }
        

        public void Change(State newState)
        {
            Apply(newState);

            StateData data = GetStateData(newState);
            if(data != null)
            {
                if(data.tweenTargets != null)
                {
                    foreach(var e in data.tweenTargets)
                    {
                        // Restarts the tweens with this id on each target object.
                        DOTween.Restart(e, data.tweenId);
                    }
                }

                if(string.IsNullOrEmpty(data.effectFileName) == false)
                {
                    // 파일 이름에 포맷을 추가해서, 변경하여 이펙트를 출력하는 루틴을 이로 대체한다.. {0}을 출력. 우승만 보고 구분하자
                    string arg = TournamentManager.IsFinalMatch(this.matchInfo) ? "final" : null;
                    // The file name acts as a format string. With a name like fx_win{0}, a final
                    // match gives fx_winfinal and any other match gives fx_win, because a null
                    // argument formats as empty.
                    string path = string.Format(data.effectFileName, arg);

                    var e = EffectObject.Create(gameObject, path);
                    if(e != null)
                    {
                        e.Play();
                        effectInstances.Add(e);
                    }
                }
                
                // Fires after data.duration seconds, scaled by Time.timeScale because
                // ignoreTimeScale is false. States without a StateData row never raise the event.
                DOVirtual.DelayedCall(data.duration, ()=>
                {
                    if(onChangeComplete != null)
                        onChangeComplete(newState);
                }, false);
            }
        }

        public void ShowProfile()
        {
            // Both the match and the profile are needed, because ProfileMode receives the game
            // index from one and the member index from the other.
            if(matchInfo == null)
                return;

            if(profile == null)
                return;

            Intent intent = new Intent();
            intent.AddIntentData<int>("GAME_IDX", matchInfo.gameidx);
            intent.AddIntentData<long>("MEMBER_IDX", profile.MemberIdx);
            intent.AddIntentData<Evdebex.MatchRound.MatchType>("MATCH_TYPE", Evdebex.MatchRound.MatchType.TOURNAMENT_MATCH);
            GameManager.instance.Goto("ProfileMode", intent);
        }

        
    }
}
