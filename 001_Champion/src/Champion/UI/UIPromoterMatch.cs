/*
 * Entry widget for the promoter match. Refresh runs on Awake, on the manager's StateChanged and
 * when the remaining time runs out. It sets the toggle, the button's enabled state and the
 * condition, reward and timer display from the manager's matchInfo and its PromoterMatchData row.
 * Tapping the poster either waits for an opponent through UIWaitResponse and OpponentChanged, or
 * loads the opponent into the enemy and opens the match popup. Playing either offers paid forced
 * entry or sends PromoterMatchService.RequestMatchStart. A successful start sets the match type
 * and switches to the fight scene.
 */
using System.Collections.Generic;
using Evdebex.PromoterMatch;
using Evdebex.Rewards;
using Evdebex.StringTable;
using Evdebex.Vip;
using Evdebex.Xml;
using UnityEngine;
using Champion.SceneManagement;

namespace Champion.UI
{
    public class UIPromoterMatch : MonoBehaviour, IResponse
    {
        [SerializeField]
        private UICustomButton targetButton;

        [SerializeField]
        private UIToggle toggleShow;

        [SerializeField]
        private UIRemainTime remainTime;

        [Header("Condition")]
        [SerializeField]
        private UILabelHelper condition;

        [SerializeField]
        private UITexture conditionIcon;

        [Header("Reward")]
        [SerializeField]
        private UILabelHelper rewardValue;

        [SerializeField]
        private UITexture rewardTextureIcon;
        
        /// <summary>
        /// Read from PromoterMatchManager on every access, so it follows the manager's current
        /// match. It may be null, which SetUI checks for.
        /// </summary>
        private PromoterMatchInfo matchInfo
        {
            get { return Champion.Game.GameManagerComponent<PromoterMatchManager>.instance.matchInfo; }
        }

        /// <summary>
        /// Called from Awake, from StateChanged and from OnMatchLimitExpired, so the toggle, button
        /// and panel contents follow every state change.
        /// </summary>
        public void Refresh()
        {
            if (toggleShow != null)
            {
                toggleShow.value = CheckShow();
            }

            UpdateButtonState();
            SetUI();
        }



        private void UpdateButtonState()
        {
            if (targetButton == null)
            {
                return;
            }

            // Enabled only after the promoter match is complete. Otherwise the button is disabled
            // with a toast text chosen by whether the feature is unlocked.
            if (Champion.Game.GameManagerComponent<PromoterMatchManager>.instance.isPromoterComplete)
                targetButton.isEnabled = true;
            else
            {
                var key = Champion.Game.GameManagerComponent<PromoterMatchManager>.instance.Unlocked ? "FeedbackToast_PromoterMatchNotYet" : "FeedbackToast_NotPromoterMatchMember";
                var disableMessage = BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.GetItem(key);
                targetButton.SetDisable(disableMessage);
            }        
        }

        private bool CheckShow()
        {
            // Visible only while the manager is in Wait and MatchLimitTime has not expired; both
            // checks must pass.
            if (Champion.Game.GameManagerComponent<PromoterMatchManager>.instance.State != MatchState.Wait)
            {
                return false;
            }

            if (TelteRex.Util.CommonUtil.IsExpired(matchInfo.MatchLimitTime))
            {
                return false;
            }

            return true;
        }

        private void Awake()
        {
            if (remainTime != null)
            {
                remainTime.Finished += OnMatchLimitExpired;
            }

            // Refresh runs before the StateChanged subscription, so the first draw comes from
            // here.
            Refresh();

            Champion.Game.GameManagerComponent<PromoterMatchManager>.instance.StateChanged += Refresh;
        }

        private void OnDestroy()
        {
            if (remainTime != null)
            {
                remainTime.Finished -= OnMatchLimitExpired;
            }

            // Unsubscribes only while the manager is still available.
            if (Champion.Game.GameManagerComponent<PromoterMatchManager>.available)
            {
                Champion.Game.GameManagerComponent<PromoterMatchManager>.instance.StateChanged -= Refresh;
            }
        }

        /// <summary>
        /// One-shot handler: it ends the wait indicator and unsubscribes itself. It then reruns the
        /// poster flow only if an opponent arrived; a null opponent ends the wait with no popup.
        /// </summary>
        private void OnOpponentChanged()
        {
            UIWaitResponse.instance.Remove(this);

            Champion.Game.GameManagerComponent<PromoterMatchManager>.instance.OpponentChanged -= OnOpponentChanged;

            if (Champion.Game.GameManagerComponent<PromoterMatchManager>.instance.OpponentData != null)
            {
                OnClickPosterImage();
            }
        }

        public void OnClickPosterImage()
        {
            var opponent = Champion.Game.GameManagerComponent<PromoterMatchManager>.instance.OpponentData;

            // 상대가 아직 없을 때
            if (opponent == null)
            {
                // 대전 대기
                UIWaitResponse.instance.Add(this, false);
                // This subscription makes OnOpponentChanged retry this method once the manager
                // reports a new opponent.
                Champion.Game.GameManagerComponent<PromoterMatchManager>.instance.OpponentChanged += OnOpponentChanged;
                return;
            }

            // The enemy is prepared before the popup opens, and the popup's play callback is
            // OnClickPlay.
            BuildOpponentData();
            var intent = UIPromoterMatchPopup.Create(OnClickPlay);
            UIPopupUtil.ShowPopup("PromoterMatchPopup", intent, true);
        }

        public void OnClickPlay()
        {
            // Nothing happens if the table has no row for the current MatchId.
            var matchData = BaseTable<int, PromoterMatchData, PromoterMatchContainer, PromoterMatchTable>.Instance.GetPromoterMatchData(matchInfo.MatchId);

            if (matchData == null)
            {
                return;
            }

            // When the manager's check fails, the player can still enter by paying PassFee_Value
            // of PassFee_Kind through the cost popup. Confirming that popup goes to
            // OnClickForceEntry.
            bool playable = Champion.Game.GameManagerComponent<PromoterMatchManager>.instance.CheckPlayable();
            if (!playable)
            {
                var title = BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.GetItem("Popup_PromoterMatch_ForceEntry_Title");
                var description = BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.GetItem("Popup_PromoterMatch_ForceEntry_Desc");
                var buttonText = BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.GetItem("Popup_PromoterMatch_Btn_Play");
                string requireCurrency = matchData.PassFee_Kind;
                string requireValue = matchData.PassFee_Value.ToString();
                UIPopupUtil.ShowCommonCostPopup(title, description, requireValue, requireCurrency, buttonText, OnClickForceEntry, true, null);
			} 
            else
			{
                PromoterMatchService.RequestMatchStart(OnStartResult);
            }
        }

        public void OnClickForceEntry()
        {
            var matchData = BaseTable<int,PromoterMatchData,PromoterMatchContainer,PromoterMatchTable>.Instance.GetPromoterMatchData(matchInfo.MatchId);
            if (matchData == null)
                return;


			// 보유 재화량 확인.
            ResourceShortage.CheckHardCurrency(matchData.PassFee_Value, () =>
            {
                // The start request is handed to ResourceShortage.CheckHardCurrency together with
                // the fee, so that check decides when the request is sent.
                PromoterMatchService.RequestMatchStart(OnStartResult);
			});
        }

        protected virtual void OnStartResult(TelteRex.MaldivesResult result)
        {
            if (result.isSuccess)
            {
                // Runs before Goto, so searchedData, the enemy's skills and equipment and the
                // selected Npc already hold the opponent when the scene change starts.
                BuildOpponentData();

				MonoSingleton<GameManager>.instance.SetMatchType(Evdebex.MatchRound.MatchType.PromoterMatch);
                MonoSingleton<GameManager>.instance.Goto(GameSceneType.PromoterMatchFightMode.ToString());
                // DontRequireReceiver keeps SendMessage from logging an error when the current
                // game mode has no OnFight method.
                MonoSingleton<GameModeManager>.instance.curGameMode.SendMessage("OnFight", SendMessageOptions.DontRequireReceiver);
            }
            else
            {
                // A failed request shows the shared server-failure popup and stays on this screen.
                UIPopupShortcut.CreateServerRequestFailed(result);
			}
        }

        private void SetUI()
        {
            // A missing match info or table row returns early and leaves the previous condition,
            // reward and timer display as they were.
            if (matchInfo == null)
            {
                return;
            }

            var matchData = BaseTable<int, PromoterMatchData, PromoterMatchContainer, PromoterMatchTable>.Instance.GetPromoterMatchData(matchInfo.MatchId);
            if (matchData == null)
            {
                return;
            }

            UpdateCondition(matchData);

            UpdateReward(matchData);

            // The countdown is set only once the promoter match is complete; before that the timer
            // is reset.
            if (remainTime != null)
            {
                if (Champion.Game.GameManagerComponent<PromoterMatchManager>.instance.isPromoterComplete)
                {
                    remainTime.Set(matchInfo.MatchLimitTime);
                }
                else
                {
                    remainTime.Reset();
                }
            }
        }

        private void UpdateCondition(PromoterMatchData matchData)
        {
            // EntryTerms_Type is used as a VIP id here. With no VIP info, neither the icon nor the
            // text changes.
            var vipInfo = MonoSingleton<VipManager>.instance.GetVipInfo(matchData.EntryTerms_Type);
            if (vipInfo == null)
            {
                return;
            }

            if (conditionIcon != null)
            {
                var iconName = vipInfo.data.GetIconName();
                conditionIcon.SetTexture(iconName);
            }

            if (condition != null)
            {
                // Match_Desc1 is a string-table key, not display text.
                condition.DoRefresh(BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.GetItem(matchData.Match_Desc1));
            }
        }

        private void UpdateReward(PromoterMatchData matchData)
        {
            var rewards = BaseTable<int, List<RewardItem>, RewardContainer, RewardTable>.Instance.GetPackageItem(matchData.Reward_PackageID);
            // Only the package's first reward is displayed. An empty or missing package leaves
            // both widgets unchanged.
            if (rewards == null || rewards.Count == 0)
            {
                return;
            }

            if (rewardValue != null)
            {
                // 대전 승리 보상
                rewardValue.DoRefresh(rewards[0].VALUE.ToString());
            }

            if (rewardTextureIcon != null)
            {
                rewardTextureIcon.Set(rewards[0]);
            }
        }

        private void OnMatchLimitExpired()
        {
            Refresh();
        }

        /// <summary>
        /// EntryTerms_Type 0 means no requirement. Otherwise the equipped VIP must have that id and
        /// at least level EntryTerms_Value. For example, with EntryTerms_Type 3 and
        /// EntryTerms_Value 2, an equipped VIP 3 at level 1 fails and at level 2 passes.
        /// </summary>
        private bool CheckPlayable(PromoterMatchData data)
        {
            if (data.EntryTerms_Type == 0)
            {
                return true;
            }
            var equippedVip = MonoSingleton<VipManager>.instance.GetCurrentEquip();
            if (equippedVip == null)
            {
                return false;
            }
            if (equippedVip.Vip_ID != data.EntryTerms_Type)
            {
                return false;
            }
            var level = MonoSingleton<VipManager>.instance.GetVipLevel(equippedVip.Vip_ID);
            if (level < data.EntryTerms_Value)
            {
                return false;
            }
            return true;
        }

        private void GamePlay()
        {
			// Closes the popup through UIPopupManager first, then sends the same start request as
			// OnClickPlay.
			MonoSingleton<UIPopupManager>.instance.ClosePopup();
            PromoterMatchService.RequestMatchStart(OnStartResult);
        }

        private void BuildOpponentData()
        {
            // Expects an opponent to be present, since pc is used without a null check.
            var pc = Champion.Game.GameManagerComponent<PromoterMatchManager>.instance.OpponentData;

            MonoSingleton<GameManager>.instance.searchedData = pc;

            var skillSystem = GameManager.enemy.skillSystem;
            // Clears the enemy's previous skills, so only the opponent's list, added under
            // SkillGroup.Default, remains.
            skillSystem.RemoveAll();


            for (int j = 0; j < pc.skills.Count; ++j)
            {
                skillSystem.AddSkill(Champion.Skill.SkillGroup.Default, pc.skills[j]);
            }

            pc.RefreshEquipData(GameManager.enemy);

            MonoSingleton<Npc>.instance.SelectNpc(pc);
        }
    }
}
