/*
 * Drives mega-punch previews in the practice lab by overriding the base handler's callbacks so
 * that each step only advances with Next(). Damage, message and background events apply no match
 * result. OnPreSeqStart saves the boxers' positions and turns off the game camera before a
 * sequence. OnSeqFinished and End undo that through ResetBoxer and ResetGameCamera. Stop and End
 * clear the progress fields, set every boxer to idle and raise Finished, so the next Start begins
 * from the first production.
 */
using System;
using UnityEngine;
using JaltaVan;

namespace Champion.Game.Skill
{
    /// <summary>
    /// This handler is used to preview the mega-punches at the laboratory.
    /// Every mega-punches in this lab can be played as NCC mode.
    /// </summary>
    /// <remarks>
    /// 연습실에서만 사용하는 메가펀치 핸들러입니다.
    /// 일부 기능을 강제로만 동작할 수 있도록 한 핸들러입니다. ( NCC로만 동작 )
    /// </remarks>
    public class MegaPunchPreviewHandler : MegaPunchHandler
    {
        public MegaPunchPreviewHandler(Character boxer) : base(boxer)
        {
        }

        /// <summary>
        /// Raised at the end of End(). End has no isPlaying guard, so every call to End raises it,
        /// including the one made from Stop.
        /// </summary>
        public event Action Finished;

        #region Public method

        public override void Start()
        {
            // Keeps a second Start from calling Next() again while a run is already in progress.
            if (isPlaying) return;

            isPlaying = true;
            Next();
        }

        public override void Stop()
        {
            if (!isPlaying) return;

            // Drops commands still queued on the target so none of them play after End puts all
            // boxers back to idle.
            target.ClearQueuedCommands();
            End();
        }

        public override void End()
        {
            // Clears progress so the next Start begins again at production index 0 and attack
            // index 0.
            isProcessingHit = false;
            isPlaying = false;
            isAttacking = false;
            currentProductionIndex = 0;
            currentAttackIndex = 0;
            isSuccess = false;

            RestoreBackground(true);
            ResetBoxer();
            ResetGameCamera();

            // Stops and idles every boxer in GameManager.boxers, not only the target and its
            // opponent.
            foreach (var boxer in GameManager.boxers)
            {
                boxer.Stop();
                boxer.Idle();
            }
            
            if (Finished != null) Finished();
        }

        protected void ResetBoxer()
        {
            // Puts back the positions saved by BackupPositions in OnPreSeqStart.
            GameManager.instance.RestorePositions();
            GameManager.instance.ResumeBoxers();
        }

        protected void ResetGameCamera()
        {
            // Turns back on the camera control that OnPreSeqStart switched off.
            GameCamera.instance.enabled = true;
            GameCamera.instance.isFollowing = true;
            GameCamera.instance.Reset();
        }

        protected override void PlayAction(string actionName)
        {
            // Ignores actions that arrive after Stop or End.
            if (!this.isPlaying) return;

            switch (this.megapunchType)
            {
                // A non-control combo sends its action straight to the target as a custom attack
                // command. Every other type uses the base behaviour.
                case MegaPunchType.NonControlCombo:
                {
                    target.SystemCommand(CommandID.CustomAttack, actionName);
                    break;
                }

                default:
                {
                    base.PlayAction(actionName);
                    break;
                }
            }
        }

        #endregion

        #region Events

        protected override void ProcDamage(string damage)
        {
            Next();
        }

        protected override void ProcMessage(string message)
        {
            Next();
        }

        protected override void ProcRestoreBackground()
        {
            RestoreBackground(true);
            Next();
        }

        /// <summary>
        /// Left empty so a preview never applies a mega-punch result.
        /// </summary>
        protected override void ProcApplyResult()
        {
        }

        #endregion

        #region MegaPunchHandler Implementation

        public override void OnPreSeqStart()
        {
            // Must run before the sequence moves the boxers, so that ResetBoxer can put them back
            // afterwards.
            GameManager.instance.BackupPositions();

            GameCamera.instance.enabled = false;
            GameCamera.instance.isFollowing = false;
        }

        public override void OnSeqFinished(USSequencer seq)
        {
            // Ignores finish callbacks that arrive after Stop or End.
            if (!isPlaying) return;
            if (isPlayingSkippableSequence)
                OnSkippableSequenceFinished();

            var opponent = GameManager.GetOpponent(target);
            // A groggy opponent is resumed so it is not left frozen once the sequence has ended.
            if (opponent.isGroggy)
            {
                opponent.Resume();
            }

            this.playingSequenceName = string.Empty;

            ResetBoxer();
            ResetGameCamera();

            Next();
        }

        #endregion

        #region MegaPunchHandler Overrides

        public override void OnAttackResult(AttackResult result)
        {
            if (!isPlaying) return;

            // Set for every mega-punch type, before the branch below.
            isProcessingHit = true;

            var opponent = GameManager.GetOpponent(target);

            switch (this.megapunchType)
            {
                // A single non-control hit ends the opponent's groggy state at once. The combo
                // case instead forces groggy, which OnAttackHitEnd ends with GroggyStop once
                // isFinished is true.
                case MegaPunchType.NonControl:
                {
                    GameCamera.instance.Reset();

                    opponent.GetHit(target, false);
                    opponent.GroggyStop();

                    Next();

                    break;
                }

                case MegaPunchType.NonControlCombo:
                {
                    GameCamera.instance.Reset();

                    opponent.GetHit(target, false);
                    opponent.GroggyForce();

                    Next();

                    break;
                }

                default:
                {
                    Next();
                    break;
                }
            }
        }

        public override void OnAttackHitEnd()
        {
            // After the last step, a combo releases the opponent's forced groggy. Before that, a
            // combo hit end moves on to the next step, and other types do nothing here.
            if (isFinished)
            {
                switch (this.megapunchType)
                {
                    case MegaPunchType.NonControlCombo:
                    {
                        var opponent = GameManager.GetOpponent(target);
                        opponent.GroggyStop();
                        break;
                    }
                }
                return;
            }

            switch (this.megapunchType)
            {
                case MegaPunchType.NonControlCombo:
                {
                    Next();
                    break;
                }
            }
        }

        #endregion
    }
}
