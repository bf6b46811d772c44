/*
 * Drives two tournament betting widgets made of toggles, labels and buttons. UIBettingItem shows,
 * for one player side of a match, whether betting is open, which bets were placed, how they turned
 * out and what reward applies, then enables a claim button from TournamentManager.HasClaim.
 * UIBettingSelectItem lists selectable bet conditions with their costs and estimated rewards, and
 * sums the cost of newly chosen conditions. On click it checks soft currency before asking
 * TournamentManager to place the combined bet flags. Both widgets read match and betting data only
 * after Set has stored it, so Set must run before any refresh or click handler uses them.
 */
using Champion.Game;
using Evdebex;
using Evdebex.Constants;
using Evdebex.Tournament;
using Evdebex.Xml;
using System;
using System.Linq;
using UnityEngine;

namespace Champion.UI.Tournament
{
    /// <summary>
    /// One player's betting status row for a single match; every refresh starts from Set, which
    /// ends in UpdateBettingResult and, through it, UpdateRewardButton.
    /// </summary>
    public class UIBettingItem : MonoBehaviour
    {
        /// <summary>
        /// The match side this row represents; it is used for win checks, betting eligibility and
        /// reward estimates.
        /// </summary>
        [SerializeField]
        PlayerType playerType;

        [SerializeField]
        UIToggle toggleBettingDone;

        [SerializeField]
        UIToggle toggleBettingWin;

        [SerializeField]
        UIToggle toggleBettingRound;

        [SerializeField]
        UIToggle toggleBettingAvailable;

        [SerializeField]
        UIToggle toggleMatchFinished;

        [SerializeField]
        UIToggle toggleLoser;

        [SerializeField]
        UIToggle toggleBettingSuccess;

        [SerializeField]
        UIWidgetStyleController styleWin;

        [SerializeField]
        UIWidgetStyleController styleRound;

        [SerializeField]
        UILabelHelper labelRewardWin;

        [SerializeField]
        UILabelHelper labelRewardRound;

        [SerializeField]
        UILabelHelper labelBettingRound;

        [SerializeField]
        UIButton buttonReward;

        [SerializeField]
        UIToggle toggleRewardDone;

        TournamentMatchInfo MatchInfo;
        PlayerBettingData BettingInfo;

        /// <summary>
        /// Kept in the success toggle itself rather than in a field, so it reads false whenever
        /// that toggle is unassigned, and the reward-done check then treats the bet as
        /// unsuccessful.
        /// </summary>
        bool BettingSuccess
        {
            get { return toggleBettingSuccess != null && toggleBettingSuccess.value; }
            set
            {
                if (toggleBettingSuccess != null)
                    toggleBettingSuccess.value = value;
            }
        }

        bool MatchFinished { get { return MatchInfo != null && MatchInfo.IsFinished; } }

        public void Set(TournamentMatchInfo match, PlayerBettingData betting)
        {
            MatchInfo = match;
            BettingInfo = betting;

            // 대전 결과 공개
            if (toggleMatchFinished != null)
                toggleMatchFinished.value = MatchFinished;
            // 선수 패배
            if (toggleLoser != null)
            {
                // True when the match exists and IsWin reports false for this row's player; the
                // loser toggle also needs the match to be finished.
                var isWin = MatchInfo != null && !MatchInfo.IsWin(playerType);
                toggleLoser.value = MatchFinished && isWin;
            }

            // 배팅 가능
            if (toggleBettingAvailable != null)
            { 
                // Betting shows as available only when the match is inside its betting window and
                // this player's betting data still allows a bet.
                var isBettingTime = TournamentManager.IsBettingTime(MatchInfo);
                var isBettingCan = TournamentManager.CanBetting(this.playerType, this.BettingInfo);
                toggleBettingAvailable.value = isBettingTime && isBettingCan;
            }

            // 배팅 종류
            var betType = BettingInfo != null ? BettingInfo.bettingDone : BettingFlag.None;
            // 배팅 수행
            var bettedAny = TournamentManager.IsBettingDone(this.playerType, MatchInfo, BettingInfo);
            // bettedAny gates both bet-type toggles below, so a flag in bettingDone is shown only
            // if IsBettingDone also reports a placed bet.
            if (toggleBettingDone != null)
            {
                toggleBettingDone.value = bettedAny;
            }

            // 승리
            if (toggleBettingWin != null)
            {
                var betWin = betType.HasFlag(BettingFlag.Win);
                toggleBettingWin.value = bettedAny && betWin;
            }
            // 라운드
            if (toggleBettingRound != null)
            {
                // Round bets are detected by HasBettingRound over the whole flag set, not by a
                // single HasFlag test.
                var betRound = TournamentManager.HasBettingRound(betType);
                toggleBettingRound.value = bettedAny && betRound;
            }

            UpdateBettingResult();
        }


        /// <summary>
        /// Member names are passed as strings to the style controllers, so renaming one changes
        /// which style gets selected.
        /// </summary>
        public enum BettingResultState
        {
            Invalid,
            Default,
            Success,
            Fail,
        }

        /// <summary>
        /// Picks win and round result states and reward amounts. A finished match shows settled
        /// states and stored reward values, the current live match shows estimated rewards, and any
        /// other match keeps Default states and zero rewards.
        /// </summary>
        void UpdateBettingResult()
        {
            bool success = false, round = false;
            BettingResultState winState = BettingResultState.Default, roundState = BettingResultState.Default;
            int win_reward = 0, round_reward = 0;

            // BettingInfo is dereferenced directly here, so Set must have received non-null
            // betting data.
            var betType = BettingInfo.bettingDone;
            // 경기가 끝났으면 결과 체크
            if (MatchInfo != null && MatchInfo.IsFinished)
            {
                // Writing the property also updates the success toggle, and the read on the next
                // line comes back from that toggle.
                BettingSuccess = TournamentManager.IsBettingSuccess(MatchInfo, BettingInfo);
                if(BettingSuccess)
                {
                    // Both states come from the same test: Enum.HasFlag is true only when every
                    // flag in betType is also set in MatchResult. If betType holds two flags and
                    // the result holds only one of them, both states become Fail.
                    success = MatchInfo.MatchResult.HasFlag(betType);
                    round = MatchInfo.MatchResult.HasFlag(betType);
                    winState = success ? BettingResultState.Success : BettingResultState.Fail;
                    roundState = round ? BettingResultState.Success : BettingResultState.Fail;
                }
                else
                {
                    winState = BettingResultState.Fail;
                    roundState = BettingResultState.Fail;
                }

                // Rewards come from the stored betting record, so they are shown even when the
                // states are Fail.
                win_reward = BettingInfo.win_rewardvalue;
                round_reward = BettingInfo.round_rewardvalue;
            }
            else
            {
                // 대전 중이면 예측 가능한 보상 출력
                if (TournamentManager.instance.IsCurrentMatch(MatchInfo))
                {
                    // For the live match, the win estimate uses the Win flag alone, and the round
                    // estimate uses the placed flags after RemoveFlag takes out Win.
                    BettingFlag winBetting = betType.RemoveFlag(BettingFlag.Win);
                    win_reward = TournamentManager.instance.GetRewardableAmount(playerType, BettingFlag.Win);
                    round_reward = TournamentManager.instance.GetRewardableAmount(playerType, winBetting);
                }
            }

            if (styleWin != null)
            {
                // ToString turns the enum into the style key, e.g. BettingResultState.Success
                // selects the style named "Success".
                styleWin.Select(winState.ToString());
            }

            if (styleRound != null)
            {
                styleRound.Select(roundState.ToString());
            }

            // 승리 보상량
            if (labelRewardWin != null)
            {
                labelRewardWin.DoRefresh(win_reward);
            }

            // 라운드 보상량
            if (labelRewardRound != null)
            {
                labelRewardRound.DoRefresh(round_reward);
            }

            // 배팅 라운드
            if(labelBettingRound != null)
            {
                // The shown round number is derived from the placed flags, even when the match is
                // neither finished nor current.
                int roundNumber = TournamentManager.GetRoundNumber(betType);
                labelBettingRound.DoRefresh(roundNumber);
            }

            UpdateRewardButton();
        }

        /// <summary>
        /// Also run after a reward request completes, so the claim button follows the manager's
        /// HasClaim at that moment.
        /// </summary>
        void UpdateRewardButton()
        {
            var manager = TournamentManager.instance;
            var hasAnyReward = manager.HasClaim;
            if (buttonReward != null)
                buttonReward.isEnabled = hasAnyReward;
            if (toggleRewardDone != null)
                toggleRewardDone.value = MatchFinished && (!BettingSuccess || hasAnyReward == false);
        }

        public void OnClickBetting()
        {
            UIPopupShortcut.ShowTournamentBettingPopup(playerType, MatchInfo, BettingInfo);
        }

        public void OnClickReward()
        {
            // Only the button and done toggle are refreshed in the callback; result states and
            // reward labels stay as last set.
            TournamentManager.instance.RequestReward(
                () => {
                    UpdateRewardButton();
                }
            );
        }
    }

    /// <summary>
    /// Bet selection panel for one player: each configured condition toggle contributes its flag
    /// and cost, and the panel tracks the combined flags and the cost of flags not already placed.
    /// </summary>
    public class UIBettingSelectItem : MonoBehaviour
    {
        /// <summary>
        /// Serializable so that each condition's flag, labels, toggle and style can be assigned in
        /// the inspector.
        /// </summary>
        [System.Serializable]
        protected class BettingConditionData
        {
            public BettingFlag bettingType;
            public UILabelHelper labelCost;
            public UILabelHelper labelReward;
            public UIToggle toggleSelect;
            public UIWidgetStyleController styleSelect;

            /// <summary>
            /// Set only through SetBettingCost, which keeps the cost label in step with the stored
            /// value.
            /// </summary>
            public int    bettingCost { get; private set; }
            public bool   Selected { get { return toggleSelect != null && toggleSelect.value; } }

            public void SetBettingCost(int cost)
            {
                bettingCost = cost;
                if (labelCost != null)
                {
                    labelCost.DoRefresh(cost);
                }
            }

            public void SetRewardAmount(int amount)
            {
                if (labelReward != null)
                {
                    labelReward.DoRefresh(amount);
                }
            }
        }

        [SerializeField] PlayerType player;
        [SerializeField] BettingConditionData[]         bettingList;
        [SerializeField] UILabelHelper         labelTotalCost;
        [SerializeField] UILabelHelper[]       labelBettingFee;
        [SerializeField] UIButton              buttonBetting;

        [SerializeField] Collider[]            inputToggleWin;
        [SerializeField] Collider[]            inputToggleRound;

        TournamentMatchInfo matchInfo;
        PlayerBettingData bettingInfo;
        TournamentBetData bettingStatus;

        bool mStarted;
        /// <summary>
        /// Flags already placed for this player; None when Set received no betting data.
        /// </summary>
        BettingFlag bettingDone {get {return bettingInfo != null ? bettingInfo.bettingDone : BettingFlag.None;}}


        /// <summary>
        /// Flags the current selection would submit, rebuilt from scratch on every toggle change.
        /// </summary>
        BettingFlag bettingApply;
        int bettingCostTotal;
        /// <summary>
        /// The setter also refreshes the total-cost label.
        /// </summary>
        int BettingCostTotal
        {
            get { return bettingCostTotal; }
            set
            {
                bettingCostTotal = value;
                if (labelTotalCost != null)
                {
                    labelTotalCost.DoRefresh(value);
                }
            }
        }

        void Start()
        {
            mStarted = true;
            if (labelBettingFee != null)
            {
                // A fee value is read from ConstantTable by its numeric key and written to every
                // assigned fee label; null entries are skipped.
                double fee = ConstantTable.Items[(ConstantsType)606];
                foreach (var label in labelBettingFee)
                {
                    if (label == null) continue;
                    label.DoRefresh(fee);
                }
            }
        }

        public void Set(TournamentMatchInfo match, PlayerBettingData info, TournamentBetData status)
        {
            this.matchInfo = match;
            this.bettingInfo = info;
            this.bettingStatus = status;

            InitSelection();
        }

        void InitSelection()
        {
            // 초기값 설정
            foreach (var item in bettingList)
            {
                if (item == null) continue;

                // Toggles start checked for conditions already placed, and OnSelectBetting later
                // leaves their cost out of the total.
                bool selected = bettingDone.HasFlag(item.bettingType);
                if (item.toggleSelect != null)
                {
                    item.toggleSelect.value = selected;
                    EventDelegate.Add(item.toggleSelect.onChange, OnSelectBetting);
                }

                int cost = 0, reward = 0;
                // Without match data the cost stays 0; the reward estimate is fetched only for the
                // current match and is 0 otherwise.
                if (matchInfo != null)
                    cost = TournamentMatchTable.Instance.GetBettingCost(matchInfo.MatchSeq, item.bettingType);

                if (TournamentManager.instance.IsCurrentMatch(matchInfo))
                    reward = TournamentManager.instance.GetRewardableAmount(player, item.bettingType);

                item.SetBettingCost(cost);
                item.SetRewardAmount(reward);
            }

            // 배팅 가능 여부
            if (inputToggleWin != null)
            {
                // The win toggles' colliders are disabled once a win bet is placed, so a placed
                // win bet cannot be unchecked.
                bool enable = bettingDone.HasFlag(BettingFlag.Win);
                foreach (var item in inputToggleWin) item.enabled = !enable;
            }

            if (inputToggleRound != null)
            {
                // Round toggles follow the same rule, using HasBettingRound on the placed flags.
                bool enable = TournamentManager.HasBettingRound(bettingDone);
                foreach (var item in inputToggleRound) item.enabled = !enable;
            }
        }

        /// <summary>
        /// Recomputes the selection on each toggle change. Example: with Win already placed and a
        /// round condition newly checked, bettingApply holds both flags plus the player's target
        /// flag, while totalCost counts only the round condition's cost.
        /// </summary>
        public void OnSelectBetting()
        {
            // 배팅 비용 초기화
            int totalCost = 0;
            // 배팅 플래그 추가
            bettingApply = BettingFlag.None;
            foreach (var item in bettingList)
            {
                if (item == null) continue;

                if (item.styleSelect != null)
                {
                    int select = item.Selected ? 1 : 0;
                    item.styleSelect.Select(select);
                }
                if (item.Selected)
                {
                    bettingApply = bettingApply.AddFlag(item.bettingType);

                    if (false == bettingDone.HasFlag(item.bettingType))
                    {
                        totalCost += item.bettingCost;
                    }
                }
            }

            // anySelect also gates the betting button, which additionally requires the resulting
            // flags to differ from bettingDone.
            bool anySelect = (bettingApply != BettingFlag.None);
            // The player target flag is added only when at least one condition is selected, so an
            // empty selection stays None.
            if (anySelect)
                bettingApply = bettingApply.AddFlag(GetBettingTarget(player));

            // 비용 갱신
            BettingCostTotal = totalCost;

            // 배팅 버튼 활성화
            if (buttonBetting != null)
                buttonBetting.isEnabled = (bettingDone != bettingApply && anySelect);
        }

        /// <summary>
        /// Maps the panel's player field to its win-target flag; any other player type gives None.
        /// </summary>
        BettingFlag GetBettingTarget(PlayerType target)
        {
            switch(player)
            {
                case PlayerType.Player1:    return BettingFlag.WIN_1P;
                case PlayerType.Player2:    return BettingFlag.WIN_2P;
                default:                    return BettingFlag.None;
            }
        }

        public void OnClickBetting()
        {
            // Refuses to submit nothing, or a flag set identical to the one already placed,
            // matching the button's enable rule.
            if(bettingApply == BettingFlag.None || bettingApply == bettingDone) 
                return;

            // The total is checked against soft currency; the two callbacks request the bet with
            // cash set to false or true.
            ResourceShortage.CheckSoftCurrency(BettingCostTotal
                , RequestBettingCoin, RequestBettingCash) ;

        }

        void RequestBetting(bool cash)
        {
            // The popup closes only on success; on failure it stays open with the current
            // selection.
            TournamentManager.instance.RequestBetting(bettingApply, cash, 
                (success) => {
                    if (success)
                    {
                        MonoSingleton<UIPopupManager>.instance.ClosePopup();
                    }
                }
            );
        }

        void RequestBettingCoin()
        {
            RequestBetting(false);
        }

        void RequestBettingCash()
        {
            RequestBetting(true);
        }
    }
}
