/*
 * Shows the action button for one tournament match, choosing Claim, Betting, OnAir or Replay from
 * TournamentManager checks in that priority order. Buttons are paired with states in the inspector
 * and cached in a dictionary on the first Init. Set activates only the button for the chosen
 * state, and for Replay it enables that button only once the manager reports valid replay data. A
 * click requests match detail, then hands match and detail to the TournamentDetail scene through
 * an Intent, or shows an error popup when no detail arrives.
 */
using Champion.Game;
using Evdebex;
using Evdebex.StringTable;
using Evdebex.Tournament;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Champion.UI
{
    public class UITournamentButtonItem : MonoBehaviour
    {
        public enum State
        {
            Invalid,
            Betting,
            OnAir,
            Claim,
            Replay,
        }

        [Serializable]
        class StateData
        {
            public State    state;
            public UIButton button;
        }

        /// <summary>
        /// Inspector pairs of state and button; a later entry for the same state replaces an
        /// earlier one in stateTable.
        /// </summary>
        [SerializeField] StateData[]                    stateData;

        Dictionary<State, UIButton>                     stateTable;
        public State buttonState { get { return currentState; } }

        TournamentMatchInfo matchInfo;
        UIButton currentButton;
        State currentState;

        public void Init(TournamentMatchInfo match)
        {
            InitStateTable();
            matchInfo = match;
            UpdateState();
        }

        bool Show { get { return gameObject.activeSelf; } set { gameObject.SetActive(value); } }

        /// <summary>
        /// A null match, or one meeting none of the conditions, leaves Invalid, which hides every
        /// mapped button except one mapped to Invalid.
        /// </summary>
        public void UpdateState()
        {
            var newState = State.Invalid;

            if(matchInfo != null)
            {
                var manager = TournamentManager.instance;
                if (manager.IsClaim(matchInfo))
                {
                    newState = State.Claim;
                }
                else if(TournamentManager.IsBettingTime(matchInfo))
                {
                    newState = State.Betting;
                }
                else if (TournamentManager.IsLiveTime(matchInfo))
                {
                    newState = State.OnAir;
                }
                else if(matchInfo.IsFinished)
                {
                    newState = State.Replay;
                }
            }

            Set(newState);

            // Visibility of the whole object is decided apart from the state: it shows only when
            // IsResultFinished or IsResultWhatEver is true.
            bool finished = TournamentManager.instance.IsResultFinished(matchInfo);
            bool whatEver = TournamentManager.instance.IsResultWhatEver(matchInfo);
            Show = finished || whatEver;
        }

        void InitStateTable()
        {
            // Built once; later Init calls reuse the existing table.
            if (stateTable != null) return;

            stateTable = new Dictionary<State, UIButton>();
            if(stateData != null)
            {
                foreach(var data in stateData)
                    stateTable[data.state] = data.button;
            }
        }

        public void Set(State newState)
        {
            currentState = newState;
            // Cleared first so that SetEnable does nothing when no button is mapped to the new
            // state.
            currentButton = null;

            if (stateTable != null)
            {
                foreach (var it in stateTable)
                {
                    bool select = it.Key == newState;
                    var button = it.Value;
                    if (button == null) continue;

                    button.gameObject.SetActive(select);
                    if (select) currentButton = button;
                }
            }

            bool enable = true;
            // 아직 Replay 데이터를 받지 못한 상태에서는 버튼 활성화 X
            if (currentState == State.Replay)
            {
                enable = TournamentManager.instance.IsValidReplay(this.matchInfo);
            }

            SetEnable(enable);
        }

        public void SetEnable(bool enable)
        {
            if(currentButton != null)
            {
                currentButton.isEnabled = enable;
            }
        }


        public void OnClickButton()
        {
            TournamentManager.instance.RequestMatchDetail(matchInfo, false,
                (detail) => {
                    if (detail != null)
                    {
                        // 다음 씬으로 데이터 전달
                        Intent intent = new Intent();                        
                        intent.AddIntentData("MatchInfo", matchInfo);
                        intent.AddIntentData("MatchDetail", detail);

                        // The match is selected and the scene change requested before the
                        // betting-status request is sent.
                        TournamentManager.instance.Select(matchInfo);
                        // 전체 토너먼트 화면으로 이동
                        GameManager.instance.Goto("TournamentDetail", intent);
                        // 배팅 상황 체크 추가
                        TournamentManager.instance.RequestBettingStatus();
                    }
                    else
                    {
                        InValidPopup();
                    }
                }
            );
        }

        private void InValidPopup()
        {
            string title = StringTable.Instance.GetItem("Popup_Error_Title");
            string desc = StringTable.Instance.GetItem("Popup_Error_NoTournamentInfo");
            UIPopupUtil.ShowCommonPopup(title, desc);
        }

        /// <summary>
        /// Re-evaluates both the button state and the object's visibility.
        /// </summary>
        public void OnPlayResult()
        {
            UpdateState();
        }
    }
}
