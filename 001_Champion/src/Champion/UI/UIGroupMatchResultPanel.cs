/*
 * Plays the group-match result sequence and lets the result UI appear partway through it. OnEnter
 * reads the opponent profile and the previous and current division rankings from the game
 * manager's context, fills the opponent widgets, hides the toggle UI and starts the sequence.
 * Update then moves the sequencer's RunningTime forward by hand each frame and shows the toggle
 * once uiShowDelay is reached. OnOK stops the sequence and moves the group match on.
 */
using Evdebex;
using Evdebex.UserData;
using UnityEngine;

namespace Champion.UI
{
    public class UIGroupMatchResultPanel : UIPanelActivity
    {
        [SerializeField] string sequenceName;
        [SerializeField] OpponentPreviewInfo opponentInfo;
        [SerializeField] OpponentPreviewRankingChange opponentRanking;
        [SerializeField] UIToggle toggleUI;
        [SerializeField] float sequencerStartTime;
        [SerializeField] float uiShowDelay;

        JaltaVan.USSequencer sequencer;
        bool playing;

        public override void OnEnter()
        {
            base.OnEnter();

            var context = MonoSingleton<GameManager>.instance.GetContext();
            var profileData = context.GetValue<Evdebex.MatchBot.MatchUserProfile>("PROFILE");
            var preRanking = context.GetValue<Evdebex.DivisionLeague.DivisionRankingProfileData>("PREV_RANKING");
            var curRanking = context.GetValue<Evdebex.DivisionLeague.DivisionRankingProfileData>("CUR_RANKING");

            if (opponentInfo != null)
            {
                if (profileData != null && curRanking != null)
                {
                    // The profile's score is replaced with the current ranking score, so the
                    // opponent info shows the score after the match.
                    profileData.SCORE = curRanking.SCORE;
                }
                opponentInfo.Init(profileData);
            }

            if (opponentRanking != null)
            {
                opponentRanking.Set(preRanking.Tierrank, curRanking.Tierrank);
            }

            if (toggleUI != null)
            {
                // Hidden here so that Update can reveal it once the sequence passes uiShowDelay.
                toggleUI.value = false;
            }

            PlaySequence();
        }

        public override void OnExit()
        {
            base.OnExit();

            // Removes the spawned effect objects when the panel is left.
            EffectObject.DespawnAll();
        }

        void PlaySequence()
        {
            MonoSingleton<GameCamera>.instance.isFollowing = false;
            MonoSingleton<SequenceManager>.instance.Play(sequenceName, GameManager.player, GameManager.enemy);
            // The sequence is looked up again after Play so this panel can drive its RunningTime
            // itself.
            sequencer = MonoSingleton<SequenceManager>.instance.GetSequence(sequenceName);

            if (sequencer != null)
            {
                sequencer.RunningTime = sequencerStartTime;
            }

            // Update runs only while a sequence was found. With none, the component is disabled
            // and the toggle UI stays hidden.
            enabled = sequencer != null;
        }

        void Update()
        {
            if (sequencer == null)
            {
                return;
            }

            float nextTime = sequencer.RunningTime + Time.deltaTime;

            if (nextTime < sequencer.Duration)
            {
                sequencer.RunningTime += Time.deltaTime;
            }
            else
            {
                // Example: Duration 5, RunningTime 4.995, delta 0.016. The next time would be
                // 5.011, so RunningTime stays at max(4.995, 4.99) = 4.995 and Update stops, which
                // keeps the time inside the timeline.
                sequencer.RunningTime = Mathf.Max(sequencer.RunningTime, sequencer.Duration - 0.01f);
                enabled = false;
            }

            // This check still runs on the frame that disables Update, so a delay up to the final
            // time still shows the toggle.
            if (toggleUI != null && toggleUI.value == false && uiShowDelay <= sequencer.RunningTime)
            {
                toggleUI.value = true;
            }
        }

        public void OnOK()
        {
            MonoSingleton<SequenceManager>.instance.Stop();
            MonoSingleton<GroupMatchManager>.instance.Next();
        }

    }

}
