/*
 * Shows the group-match screen: the opponent list, the player's league rank and score, the
 * remaining daily match count with its recharge options, and the time left in the league. OnEnter
 * first fills everything from cached manager state, then registers with UIWaitResponse, subscribes
 * to GroupMatchManager events and calls RefreshProfiles. The profile update triggers
 * RefreshRankings. The ranking update refreshes the labels and, once the scene has finished
 * loading, releases the wait and selects a default opponent; it also plays the entry tweens when
 * the ranker list changed. Selecting an opponent shows the star points that match would give, and
 * recharging by cash or ad refreshes the match count on success.
 */
using System.Collections;

using UnityEngine;

using Evdebex.Xml;
using Evdebex.Shop;

using TelteRex.Util;

using Champion.SceneManagement;
using Champion.Advertisement;

using Evdebex.DivisionLeague;
using Evdebex.MatchBot;

namespace Champion.UI
{
    public class UIGroupMatchPanel : UIPanelActivity, IResponse
    {
        [SerializeField]
        private UIToggle toggleRecharge;

        [SerializeField]
        private UILabelHelper labelRechargePrice;

        [SerializeField]
        private UIToggle toggleAd;

        [SerializeField]
        private ListItemHelper listTargets;

        [SerializeField]
        private UIRemainTime timeLeagueEnd;

        [SerializeField]
        private UILabelHelper labelRanking;

        [SerializeField]
        private UILabelHelper labelStarPoint;

        [SerializeField]
        private UILabelHelper labelMatchStarPoint;

        [SerializeField]
        private UILabelHelper labelMatchCount;

        [SerializeField]
        private UIButton buttonFight;

        [SerializeField]
        private UIToggle toggleReset;

        [SerializeField]
        private UIRemainTime matchCountResetTime;

        /// <summary>
        /// Shop row for the recharge product, cached by UpdateRechargePrice and used by
        /// OnClickRechargeCash for price and currency; stays null if the table has no such row.
        /// </summary>
        private ShopData rechargeProduct;

        public override void OnEnter()
        {
            base.OnEnter();

            if (timeLeagueEnd != null)
            {
                // NextRankingRemainTime is added to the current UTC time to give an absolute end
                // time for the countdown.
                var endTime = CommonUtil.UTCNow + MonoSingleton<DivisionLeagueManager>.instance.NextRankingRemainTime;
                timeLeagueEnd.Set(endTime);
            }

            if (listTargets != null)
            {
                // onInit is plainly assigned, so it is replaced on each entry; the remove-then-add
                // on onReposition keeps a single handler when the panel is entered more than once.
                listTargets.onInit = InitTarget;
                listTargets.onReposition -= OnReposition;
                listTargets.onReposition += OnReposition;
                // One list entry per user in GroupMatchManager; InitTarget wires up each entry.
                listTargets.SetCount(MonoSingleton<GroupMatchManager>.instance.UserCount);
            }

            UpdateRanking();
            UpdateMatchCount();
            UpdateRechargePrice();
            // No opponent is selected yet, so the star-point label starts at 0.
            UpdateMatchStarPoint(null);
            
            // Removed in SelectDefaultTargetDelay after rankings arrive, or in
            // OnDivisionLeagueExpire.
            UIWaitResponse.instance.Add(this, false);

            var groupMatchMgr = MonoSingleton<GroupMatchManager>.instance;
            groupMatchMgr.OnProfileUpdate += OnProfileUpdate;
            groupMatchMgr.OnRankingUpdate += OnRankingUpdate;
            groupMatchMgr.OnDivisionLeagueExpire += OnDivisionLeagueExpire;

            // Starts the chain OnProfileUpdate, then RefreshRankings, then OnRankingUpdate.
            groupMatchMgr.RefreshProfiles();

            LogManager.instance.UserAction(LogBase.ActionName.GROUPMATCH_BUTTON);
        }

        /// <summary>
        /// Entries are put into their pre-entry state only when the ranker list changed; PlayTween
        /// in SelectDefaultTargetDelay runs under the same condition.
        /// </summary>
        private void OnReposition()
        {
            if (MonoSingleton<GroupMatchManager>.instance.RankerUpdated == false)
            {
                return;
            }

            ReadyTween();
        }

        private void ReadyTween()
        {
            if (listTargets == null)
                return;

            for (int i = 0; i < listTargets.Count; i++)
            {
                GameObject go = listTargets.Get(i);
                UIGroupMatchTarget uiTarget = go.GetComponent<UIGroupMatchTarget>();
                if (uiTarget != null)
                {
                    uiTarget.ReadyEnter();
                }
            }
        }

        /// <summary>
        /// Starts the entry animation on every list item that carries a UIGroupMatchTarget.
        /// </summary>
        private void PlayTween()
        {
            for (int i = 0; i < listTargets.Count; i++)
            {
                GameObject go = listTargets.Get(i);
                UIGroupMatchTarget uiTarget = go.GetComponent<UIGroupMatchTarget>();
                if (uiTarget != null)
                {
                    uiTarget.PlayEnter();
                }
            }
        }

        /// <summary>
        /// Editor context-menu entry that repositions the list and replays the entry animation,
        /// regardless of RankerUpdated.
        /// </summary>
        [ContextMenu("Restart")]
        private void RestartTween()
        {
            if (listTargets != null)
            {
                listTargets.Reposition();
            }

            ReadyTween();
            PlayTween();
        }

        private void UpdateRanking()
        {
            var ranking = MonoSingleton<DivisionLeagueManager>.instance.curRanking;
            // When there is no ranking, or no entry for the player, both labels show "-".
            var myData = ranking != null ? ranking.MyData : null;

            if (labelRanking != null)
            {
                if (myData != null)
                    labelRanking.DoRefresh(myData.Tierrank);
                else
                    labelRanking.DoRefresh("-");                
            }
            if (labelStarPoint != null)
            {
                if (myData != null)
                    labelStarPoint.DoRefresh(myData.SCORE);
                else
                    labelStarPoint.DoRefresh("-");
            }
        }

        private void UpdateRechargePrice()
        {
            rechargeProduct = BaseTable<int, ShopData, ShopContainer, ShopTable>.Instance.Get(Constants.GroupMatch.RechargeProductId);

            if (labelRechargePrice != null)
            {
                // The price shows 0 when the product is not found.
                int price = rechargeProduct != null ? rechargeProduct.priceAmount : 0;
                labelRechargePrice.DoRefresh(price);
            }
        }

        private void UpdateMatchCount()
        {
            // The toggle values mirror manager state: recharge availability, ad readiness, and,
            // further down, whether no matches are left.
            if (toggleRecharge != null)
                toggleRecharge.value = MonoSingleton<GroupMatchManager>.instance.CanRecharge;

            if (toggleAd != null)
            {
                toggleAd.value = MonoSingleton<GroupMatchManager>.instance.IsAdReady();
                // Each time the count is refreshed with an ad ready, the ad show is logged and
                // curAdName is set to the same name.
                if (toggleAd.value == true)
                {
                    const string adName = "GroupMatchRecharge";
                    LogManager.instance.UserAction(LogBase.ActionName.ADMOB_FUNCTION_SHOW, new string[] { adName });
                    MonoSingleton<AdManager>.instance.curAdName = adName;
                }
            }

            var groupMatchManager = MonoSingleton<GroupMatchManager>.instance;

            if (labelMatchCount != null)
            {
                labelMatchCount.DoRefresh(groupMatchManager.MatchCountLeft, groupMatchManager.MatchCountMax);
            }

            if (buttonFight != null)
            {
                // Fight is disabled once MatchCountLeft reaches 0; for example, with 0 of 5 left
                // the button is off and toggleReset turns on.
                buttonFight.isEnabled = groupMatchManager.MatchCountLeft > 0;
            }

            if (toggleReset != null)
            {
                toggleReset.value = groupMatchManager.MatchCountLeft == 0;
            }

            if (matchCountResetTime != null)
            {
                matchCountResetTime.Set(MonoSingleton<GroupMatchManager>.instance.DailyResetTime);
            }
        }

        private void UpdateMatchStarPoint(MatchUserProfile profile)
        {
            if (labelMatchStarPoint != null)
            {
                // A null profile, as on entry, shows 0.
                int point = profile != null ? profile.AcquirableLeaderScore : 0;
                labelMatchStarPoint.DoRefresh(point);
            }
        }

        /// <summary>
        /// Unsubscribes the profile and ranking handlers so the manager stops calling into this
        /// panel after it leaves.
        /// </summary>
        public override void OnExit()
        {
            base.OnExit();

            var groupMatchMgr = MonoSingleton<GroupMatchManager>.instance;
            groupMatchMgr.OnProfileUpdate -= OnProfileUpdate;
            groupMatchMgr.OnRankingUpdate -= OnRankingUpdate;
        }

        /// <summary>
        /// Called for each list entry; the remove-then-add keeps a single onSelect handler when an
        /// entry object is reused.
        /// </summary>
        private void InitTarget(GameObject go, int index)
        {
            UIGroupMatchTarget target = go.GetComponent<UIGroupMatchTarget>();
            if (target == null)
                return;

            target.Init(index);
            target.onSelect -= OnTargetSelect;
            target.onSelect += OnTargetSelect;            
        }

        /// <summary>
        /// The index is the list position passed to InitTarget, so it maps straight onto
        /// GroupMatchManager.Get.
        /// </summary>
        private void OnTargetSelect(int index)
        {
            MatchUserProfile profile = MonoSingleton<GroupMatchManager>.instance.Get(index);
            UpdateMatchStarPoint(profile);
        }

        private void OnProfileUpdate()
        {
            MonoSingleton<GroupMatchManager>.instance.RefreshRankings();
        }

        private void OnRankingUpdate()
        {
            UpdateRanking();
            StartCoroutine(SelectDefaultTargetDelay());
        }

        /// <summary>
        /// Only releases the wait; the rest of the screen is left as it is.
        /// </summary>
        private void OnDivisionLeagueExpire()
        {
            UIWaitResponse.instance.Remove(this);
        }

        /// <summary>
        /// Waits until the scene manager reports done before releasing the wait and selecting a
        /// target. It then waits 0.3 s of real time, unaffected by timeScale, before playing the
        /// tweens and telling the manager the ranker update was shown.
        /// </summary>
        private IEnumerator SelectDefaultTargetDelay()
        {
            yield return new WaitUntil(
                () =>
                {
                    return MonoSingleton<GameManager>.instance.sceneManager.isDone;
                }
            );

            UIWaitResponse.instance.Remove(this);
            SelectDefaultTarget();

            yield return YieldInstructionCache.WaitForSecondsRealtime(0.3f);

            if(MonoSingleton<GroupMatchManager>.instance.RankerUpdated)
            {
                PlayTween();
                MonoSingleton<GroupMatchManager>.instance.OnNotityRankerUpdate();
            }
        }

        private void SelectDefaultTarget()
        {
            if (listTargets == null)
            {
                return;
            }

            // Falls back to the first entry when there is no select mode, no remembered selection,
            // or no profile with that MemberIdx; for example, a saved member found at index 2
            // selects entry 2.
            int defaultIndex = 0;
            GroupMatchSelectMode mode = MonoSingleton<GameManager>.instance.GetGameMode<GroupMatchSelectMode>("GroupMatchSelect");
            if (mode != null)
            {
                if (mode.Selection.HasValue)
                {
                    long memberIdx = mode.Selection.Value;

                    var groupMatchMgr = MonoSingleton<GroupMatchManager>.instance;
                    for (int i = 0; i < groupMatchMgr.UserCount; i++)
                    {
                        var profile = groupMatchMgr.Get(i);
                        // A null profile is skipped rather than ending the search.
                        if (profile == null)
                            continue;

                        if (profile.MemberIdx == memberIdx)
                        {
                            defaultIndex = i;
                            break;
                        }
                    }
                }                
            }

            // A missing object or component at the chosen index leaves nothing selected.
            GameObject go = listTargets.Get(defaultIndex);
            if (go == null)
            {
                return;
            }
            UIGroupMatchTarget target = go.GetComponent<UIGroupMatchTarget>();
            if (target == null)
            {
                return;
            }
            target.Select();
        }

        public void OnClickLeaderboard()
        {
            // Logs level, member id, leader score and current scene before leaving for the
            // leaderboard mode.
            LogManager.instance.UserAction(LogBase.ActionName.LEAGUE_LEADERBOARD, MonoSingleton<PCDataManager>.instance.level.ToString(), MonoSingleton<PCDataManager>.instance.MEMBER_IDX.ToString()
                , MonoSingleton<PCDataManager>.instance.LeaderScore.ToString(), MonoSingleton<GameManager>.instance.curSceneName);

            MonoSingleton<GameManager>.instance.Goto("LeaderBoardMode");
        }

        public void OnClickRechargeCash()
        {
            // Does nothing without a product, or when CheckMoney fails for its price and currency.
            if (rechargeProduct == null)  return;
            if (!UIPopupShortcut.CheckMoney(rechargeProduct.priceAmount, rechargeProduct.priceType))   return;
            // The first argument is false here and true in OnAdReward; on this side that is the
            // only difference between the two recharge paths.
            MonoSingleton<GroupMatchManager>.instance.RequestRecharge(false, (bool success) =>
            {
                if(success)
                {
                    UpdateMatchCount();
                }
            });
        }

        public void OnAdReward()
        {
            MonoSingleton<GroupMatchManager>.instance.RequestRecharge(true, (bool success) =>
            {
                if(success)
                {
                    UpdateMatchCount();
                }
            });
        }

        /// <summary>
        /// Starting the match is left to the GroupMatchSelect game mode, which also holds the
        /// selection; nothing happens when that mode is not available.
        /// </summary>
        public void OnClickFight()
        {
            GroupMatchSelectMode mode = MonoSingleton<GameManager>.instance.GetGameMode<GroupMatchSelectMode>("GroupMatchSelect");
            if (mode != null)
            {
                mode.RequestMatchStart();
            }
        }
    }
}
