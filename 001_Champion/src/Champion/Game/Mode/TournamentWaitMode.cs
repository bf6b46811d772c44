/*
 * Holds the waiting state before a tournament match is shown. On entry it copies the match info
 * and replay detail from the GameManager context. It then waits for the next scene change, where
 * it applies the replay's two profiles to the player and enemy characters. The scene-change
 * handler unsubscribes itself, so the profiles are applied once per entry. On leaving, each
 * boxer's scars are reset and the user's profile is restored through ReplayService.
 */
namespace Champion.Game.Mode
{
    using Evdebex.NewReplay;
    using Evdebex.Tournament;
    using UnityEngine;
    using UnityEngine.SceneManagement;

    /// <summary>
    /// 대회경기를 보여주기전 대기상태
    /// </summary>
    public class TournamentWaitMode : GameMode
    {
        /// <summary>
        /// A null context value leaves these fields unchanged, so a value from an earlier entry is
        /// kept unless the context supplies a new one.
        /// </summary>
        private TournamentMatchInfo matchInfo;
        private NewReplayData matchDetail;

        public TournamentWaitMode() : base(GameType.TournamentWait)
        {
        }

        public override void OnEnterMode()
        {
            base.OnEnterMode();

            var intent = MonoSingleton<GameManager>.instance.GetContext();

            if (intent != null)
            {
                var matchInfo = intent.GetValue<TournamentMatchInfo>("MatchInfo");
                if (matchInfo != null)
                {
                    this.matchInfo = matchInfo;
                }

                var matchDetail = intent.GetValue<NewReplayData>("MatchDetail");
                if (matchDetail != null)
                {
                    this.matchDetail = matchDetail;
                }
            }

            // Subscribed here and removed in OnSceneChanged, so InitBoxers runs on the next scene
            // change and not during entry.
            MonoSingleton<GameManager>.instance.onSceneChanged += this.OnSceneChanged;
            
        }

        public override void OnLeaveMode()
        {
            base.OnLeaveMode();

            foreach (var boxer in GameManager.boxers)
            {
                boxer.ResetScar();
            }
            
            ReplayService.RestoreUserProfile();
        }

        private void OnSceneChanged(Champion.SceneManagement.GameSceneData scene)
        {
            if (MonoSingleton<GameManager>.available)
            {
                MonoSingleton<GameManager>.instance.onSceneChanged -= this.OnSceneChanged;
            }

            InitBoxers();
        }

        private void InitBoxers()
        {
            // Without replay detail there are no profiles to apply, so the boxers keep their
            // current look and the panel gets no update.
            if (matchDetail == null) { return; }

            MonoSingleton<NewReplayManager>.instance.playerProfile = matchDetail.playerProfile;
            MonoSingleton<NewReplayManager>.instance.enemyProfile = matchDetail.enemyProfile;

            ReplayService.InitCharacter(GameManager.player, MonoSingleton<NewReplayManager>.instance.playerProfile);
            ReplayService.InitCharacter(GameManager.enemy, MonoSingleton<NewReplayManager>.instance.enemyProfile);

            MonoSingleton<UIPanelManager>.instance.BroadcastToCurPanel("UpdateBoxers");
        }
    }
}
