/*
 * Shows one week's tournament bracket and lets the user step between weeks. Select(TournamentData)
 * is the central refresh: it stores the selected tournament, gives each bracket item its match
 * info, then updates the title, the current-week toggle, both countdowns and the prev/next
 * controls. Select(int) reaches it after an asynchronous history request. Results waiting to be
 * shown are replayed one match at a time: each item's onResultComplete event calls PlayResult for
 * the next sequence until it reaches the match in progress, which is then marked as playing.
 * Manager state changes and scene-change ends re-run this flow between OnEnter and OnExit.
 */
using Champion.Game;
using Champion.SceneManagement;
using Evdebex.Tournament;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Champion.UI.Tournament
{
    public class UITournamentPanel : UIPanelActivity
    {
        [SerializeField]
        private UITournamentMatchItem[] matchItems;

        [SerializeField]
        private UILabelHelper labelTitle;

        [SerializeField]
        private GameObject nextMatchAlarm;

        [SerializeField]
        private UIRemainTime remainNextMatch;

        [SerializeField]
        private UIRemainTime remainFinalMatch;

        [SerializeField]
        private UIToggle toggleCurrent;

        [SerializeField]
        private UIToggle togglePrevGame;

        [SerializeField]
        private UIToggle toggleNextGame;

        [SerializeField]
        private UIButton[] buttonWeekChanges;

        /// <summary>
        /// Keyed by each item's MatchSeq, so a later item with the same sequence replaces an
        /// earlier one. GetMatchItem builds it lazily the first time it is needed.
        /// </summary>
        private Dictionary<int, UITournamentMatchItem> matchItemTable;
        private TournamentData selectedTournament;

        /// <summary>
        /// Snapshot returned by Backup so that Restore can reselect the same week by its game
        /// index.
        /// </summary>
        private class BackupData : IBackup
        {
            public int gameIdx;
        }

        /// <summary>
        /// Reads false and ignores writes when no alarm object is assigned.
        /// </summary>
        public bool showNextMatchAlarm
        {
            get
            {
                return nextMatchAlarm != null && nextMatchAlarm.activeSelf;
            }
            set
            {
                if(nextMatchAlarm != null)
                {
                    nextMatchAlarm.SetActive(value);
                }
            }
        }

        /// <summary>
        /// Skips null entries and subscribes each item's onResultComplete to OnResultComplete,
        /// which is what drives the chain of result playback.
        /// </summary>
        public void InitMatchItemTable()
        {
            matchItemTable = new Dictionary<int, UITournamentMatchItem>();

            if(matchItems != null)
            {
                foreach(UITournamentMatchItem item in matchItems)
                {
                   if(item == null)
                   {
                        continue;
                   }

                   matchItemTable[item.MatchSeq] = item;
                   item.onResultComplete += OnResultComplete;
                }
            }
        }

        /// <summary>
        /// Returns null when no item carries that sequence.
        /// </summary>
        private UITournamentMatchItem GetMatchItem(int matchIndex)
        {
            UITournamentMatchItem item = null;

            if(matchItemTable == null)
            {
                InitMatchItemTable();
            }

            if(matchItemTable != null)
            {
                matchItemTable.TryGetValue(matchIndex, out item);
            }

            return item;
        }

        /// <summary>
        /// A null tournament leaves the items as they were, sets the title to "?", and still runs
        /// the updaters, which then see no selection.
        /// </summary>
        private void Select(TournamentData tournament)
        {
            selectedTournament = tournament;

            if(selectedTournament != null)
            {
                foreach(UITournamentMatchItem item in matchItems)
                {
                    if(item == null)
                    {
                        continue;
                    }

                    TournamentMatchInfo matchData = selectedTournament.Get(item.MatchSeq);

                    item.Init(matchData);
                }
            }
            
            if(labelTitle != null)
            {
                if(selectedTournament != null) labelTitle.DoRefresh(selectedTournament.GameIdx);
                else labelTitle.DoRefresh("?");
            }

            if(toggleCurrent != null)
            {
                toggleCurrent.value = TournamentManager.instance.IsThisWeek(selectedTournament);
            }

            // Runs after the items are initialised because the next-match alarm is reparented
            // under one of them.
            UpdateNextMatchAlarm();
            UpdateFinalMatchAlarm();
            UpdateTournamentHistory();
        }

        /// <summary>
        /// Loads the week asynchronously. A null response is ignored, so the previous selection
        /// stays on screen.
        /// </summary>
        private void Select(int gameIdx)
        {
            TournamentManager.instance.RequestHistory(gameIdx, (TournamentData tournament) =>
            {
                if(tournament != null)
                {
                    Select(tournament);
                }
            });
        }

        private void UpdateTournamentHistory()
        {
            // With nothing selected, 0 is passed to HasPrev and HasNext.
            int gameIdx = selectedTournament != null ? selectedTournament.GameIdx : 0;

            if(togglePrevGame != null)
            {
                togglePrevGame.value = TournamentManager.instance.HasPrev(gameIdx);
            }

            if(toggleNextGame != null)
            {
                toggleNextGame.value = TournamentManager.instance.HasNext(gameIdx);
            }

            if(buttonWeekChanges != null)
            {
                foreach(UIButton item in buttonWeekChanges)
                {
                    if(item == null)
                    {
                        continue;
                    }

                    // Week-change buttons are disabled while the manager reports a pending claim.
                    item.isEnabled = TournamentManager.instance.HasClaim == false;
                }
            }
            
        }

        /// <summary>
        /// Plays the result animation for matchSeq only if that match is finished and comes before
        /// the tournament's match_idx. Otherwise it ends the chain by marking the current match as
        /// playing. Example: with match_idx 3, results 1 and 2 play, then OnResultComplete asks for
        /// 3, 3 &gt; 3 fails, and SetPlaying runs.
        /// </summary>
        private void PlayResult(int matchSeq)
        {
            TournamentMatchInfo matchData = selectedTournament.Get(matchSeq);

            bool canPlay = matchData != null && matchData.IsFinished && selectedTournament.match_idx > matchData.MatchSeq;

            if(canPlay)
            {
                UITournamentMatchItem item = GetMatchItem(matchSeq);
                if(item != null)
                {
                    item.PlayResult();
                }
            }
            else
            {
                SetPlaying();
            }
        }

        /// <summary>
        /// Marks the item at match_idx as in progress, then moves the next-match alarm to match its
        /// state.
        /// </summary>
        private void SetPlaying()
        {
            if(selectedTournament == null)
            {
                return;
            }

            UITournamentMatchItem item = GetMatchItem(selectedTournament.match_idx);
            if(item != null)
            {
                item.SetPlaying();
            }

            UpdateNextMatchAlarm();
        }

        /// <summary>
        /// Completing match n requests match n + 1, which chains playback through the bracket.
        /// </summary>
        private void OnResultComplete(TournamentMatchInfo match)
        {
            if(match == null)
            {
                return;
            }

            int nextIndex = match.MatchSeq + 1;

            PlayResult(nextIndex);
        }

        /// <summary>
        /// The final-match countdown runs only while this week is shown; for any other week it is
        /// reset.
        /// </summary>
        private void UpdateFinalMatchAlarm()
        {
            if(remainFinalMatch == null)
            {
                return;
            }

            bool showRemainTime = TournamentManager.instance.IsThisWeek(selectedTournament);

            if(showRemainTime)
            {
                remainFinalMatch.Set(selectedTournament.finalmatch_start_time);
            }
            else
            {
                remainFinalMatch.Reset();
            }          
        }

        /// <summary>
        /// Places the shared alarm object under the SpawnNextMatch anchor of the item for match_idx
        /// + 1 and counts down to that match's bet_start_date. The alarm is hidden when another
        /// week is shown, when no match follows, or when no item has that sequence.
        /// </summary>
        private void UpdateNextMatchAlarm()
        {
            if(nextMatchAlarm == null)
            {
                return;
            }

            Transform targetParent = null;
            TournamentMatchInfo nextMatch = null;

            bool thisWeek = TournamentManager.instance.IsThisWeek(selectedTournament);

            if(thisWeek && selectedTournament != null)
            {
                nextMatch = selectedTournament.Get(selectedTournament.match_idx + 1);

                if(nextMatch != null)
                {
                    UITournamentMatchItem nextItem = GetMatchItem(nextMatch.MatchSeq);
                    if(nextItem != null)
                    {
                        targetParent = nextItem.SpawnNextMatch;
                    }
                }
            }

            showNextMatchAlarm = (targetParent != null);

            if(showNextMatchAlarm == false)
            {
                return;
            }

            // Passing false keeps the alarm's local transform, so it sits at the same offset under
            // each new anchor instead of keeping its old world position.
            nextMatchAlarm.transform.SetParent(targetParent, false);

            if(remainNextMatch != null)
            {
                if(nextMatch != null)
                {
                    remainNextMatch.Set(nextMatch.bet_start_date);
                }
                else
                {
                    remainNextMatch.Set(DateTime.MinValue);
                }
            }
        }

        /// <summary>
        /// Opens on the current week. If results are waiting, the alarm is hidden here, and
        /// playback itself starts in OnSelectTournament once the scene change ends.
        /// </summary>
        public override void OnEnter()
        {
            base.OnEnter();

            TournamentData tournament = GameManagerComponent<TournamentManager>.instance.Current;

            Select(tournament);

            bool bResult = GameManagerComponent<TournamentManager>.instance.HasResult(selectedTournament);

            if(bResult)
            {
                showNextMatchAlarm = false;
            }

            // Both subscriptions are undone in OnExit.
            GameManagerComponent<TournamentManager>.instance.StateChange += OnTournamentUpdate;

            MonoSingleton<GameManager>.instance.onSceneChangeEnd += OnSceneChangeEnd;
        }

        /// <summary>
        /// Refreshes only when the manager's current week is the one on screen, so a user browsing
        /// an older week is not pulled back.
        /// </summary>
        private void OnTournamentUpdate()
        {
            TournamentData tournament = GameManagerComponent<TournamentManager>.instance.Current;

            if(selectedTournament == null || tournament == null || selectedTournament.GameIdx != tournament.GameIdx)
            {
                return;
            }

            Select(tournament);

            OnSelectTournament();
        }

        public override void OnExit()
        {
            base.OnExit();

            // Each manager is checked with available before unsubscribing, so leaving the panel
            // does not request an instance that is no longer there.
            if(MonoSingleton<GameManager>.available) MonoSingleton<GameManager>.instance.onSceneChangeEnd -= OnSceneChangeEnd;

            if(GameManagerComponent<TournamentManager>.available) GameManagerComponent<TournamentManager>.instance.StateChange -= OnTournamentUpdate;

            AudioController.StopAmbienceSound();
        }

        /// <summary>
        /// Does nothing while a claim is pending. Otherwise it replays pending results from
        /// LastMatchSeq + 1 and tells the manager playback has started, or it marks the current
        /// match as playing. After that it starts the on-air ambience if any bracket item's button
        /// is in the OnAir state.
        /// </summary>
        private void OnSelectTournament()
        {
            if(GameManagerComponent<TournamentManager>.instance.HasClaim)
            {
                return;
            }
            
            bool bResult = GameManagerComponent<TournamentManager>.instance.HasResult(selectedTournament);

            if(bResult)
            {
                PlayResult(TournamentManager.LastMatchSeq + 1);

                GameManagerComponent<TournamentManager>.instance.OnStartResult();
            }
            else
            {
                SetPlaying();
            }

            bool playAmbient = false;
            foreach(var item in matchItems)
            {
                if(item.GetButtonState() == UITournamentButtonItem.State.OnAir)
                {
                    playAmbient = true;
                    break;
                }
            }

            if(playAmbient)
            {
                AudioController.PlayAmbienceSound("TournamentOnAirAmbient");
            }
        }

        private void OnSceneChangeEnd(GameSceneData scene)
        {
            OnSelectTournament();
        }

        /// <summary>
        /// Steps back one game index. Whether that week exists is left to the history request,
        /// whose null answer is ignored.
        /// </summary>
        public void OnClickPrev()
        {
            if(selectedTournament == null)
            {
                return;
            }

            int gameIdx = selectedTournament.GameIdx - 1;

            Select(gameIdx);
        }

        public void OnClickNext()
        {
            if(selectedTournament == null)
            {
                return;
            }

            int gameIdx = selectedTournament.GameIdx + 1;

            Select(gameIdx);
        }

        /// <summary>
        /// Returns null when nothing is selected, so there is nothing to restore.
        /// </summary>
        public override IBackup Backup()
        {
            if(selectedTournament == null)
            {
                return null;
            }

            var backupData = new BackupData();
            backupData.gameIdx = selectedTournament.GameIdx;

            return backupData;
        }

        /// <summary>
        /// Any other backup type is ignored. The week is reloaded through the history request
        /// rather than from saved data.
        /// </summary>
        public override void Restore(IBackup backup)
        {
            var backupData = backup as BackupData;

            if(backupData != null)
            {
                Select(backupData.gameIdx);
            }
        }
    }
}
