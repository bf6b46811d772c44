/*
 * Shows one opponent slot on the group-match selection screen. The card reads the profile for its
 * index from GroupMatchManager, builds an stOpponentData record from it, and passes that record to
 * the info, skill and glove previews, the sponsor badge, the boxer render texture and the intro
 * message. Init must run first: it sets the index, fills the card once, and then subscribes to the
 * manager's profile and ranking events, which OnDestroy removes again. Ranking style, rank and
 * score come from DivisionLeagueManager by the opponent's member index. ReadyEnter parks the card
 * at the tween's end x, PlayEnter slides it back with a delay staggered by index, and toggling
 * selection lifts the boxer texture and reports the index to GroupMatchSelectMode and onSelect
 * listeners.
 */
using UnityEngine;
using System;
using Evdebex.Skill;
using Evdebex.DivisionLeague;
using Evdebex.MatchBot;
using Champion.Skill;
using DG.Tweening;

namespace Champion.UI
{
    public class UIGroupMatchTarget : MonoBehaviour
    {
        [SerializeField]
        private OpponentPreviewInfo previewInfo;
        [SerializeField]
        private OpponentPreviewSkill previewSkill;
        [SerializeField]
        private OpponentPreviewGlove previewGlove;

        [SerializeField]
        private Champion.UI.Boxer.UIBoxerInfoSponsor sponsorInfo;

        [Header("Ranking")]
        [SerializeField]
        private UIWidgetStyleController styleRanking;
        [SerializeField]
        private UILabelHelper labelRanking;
        [SerializeField]
        private UILabelHelper labelScore;

        [SerializeField]
        private UIToggle toggleSelect;

        [SerializeField]
        private UITexture textureBoxer;

        [SerializeField]
        private UILabelHelper labelProfileMessage;

        [SerializeField]
        private UILeagueTopInfo topInfo;

        [SerializeField]
        private DOTweenAnimation tweenEnter;

        /// <summary>
        /// True only when a toggle is wired and it is on, so a card without a toggle is never
        /// selected.
        /// </summary>
        public bool Selected
        {
            get
            {
                return toggleSelect != null && toggleSelect.value;
            }
        }

        /// <summary>
        /// Raised from OnSelectChange with this card's index on every change, whether the toggle
        /// turned on or off, and also when no toggle is wired.
        /// </summary>
        public event Action<int> onSelect;

        /// <summary>
        /// Rebuilt on each profile update; when the manager has no profile for the index it is
        /// replaced by a fresh record, so the previous opponent's details are dropped.
        /// </summary>
        private stOpponentData opponentData = new stOpponentData();

        private UIWidget mWidget;

        private MatchUserProfile matchProfile = null;

        /// <summary>
        /// Read from opponentData, so UpdateRanking looks up whichever opponent the last profile
        /// update stored, or the fresh record's default.
        /// </summary>
        private long MemberIdx { get { return opponentData.memberIdx; } }

        /// <summary>
        /// Slot position set by Init; it selects the profile from the manager, names the render
        /// texture and scales the entry delay.
        /// </summary>
        private int index;

        /// <summary>
        /// Depth of the boxer texture captured in Awake; it stays null when no texture is wired,
        /// which turns off the depth change in OnSelectChange.
        /// </summary>
        private int? textureDepthBackup = null;

        private Vector3 enterStartPos;
        private Vector3 enterEndPos;
        private Tweener playingTween;

        /// <summary>
        /// Upcasts each SkillItem to BaseSkillItem so ConvertAll can copy the profile's skills into
        /// the opponent record's list type.
        /// </summary>
        private static System.Converter<SkillItem, BaseSkillItem> cpr = (skill) => { return skill; };

        public void Init(int index)
        {
            this.index = index;
            
            // Filling the card before subscribing makes it show data at once instead of waiting
            // for the next manager event.
            OnProfileUpdate();
            OnRankingUpdate();

            MonoSingleton<GroupMatchManager>.instance.OnProfileUpdate += OnProfileUpdate;
            MonoSingleton<GroupMatchManager>.instance.OnRankingUpdate += OnRankingUpdate;
        }

        /// <summary>
        /// Must run before PlayEnter: it records the current local position as the slide's
        /// destination and moves the card to the configured tween's end x as the starting point.
        /// </summary>
        public void ReadyEnter()
        {
            if (tweenEnter == null)
                return;

            enterStartPos = transform.localPosition;
            enterStartPos.x = (float)tweenEnter.endValueV3.x;
            enterEndPos = transform.localPosition;
            transform.localPosition = enterStartPos;
        }

        public void PlayEnter()
        {
            if (tweenEnter == null)
                return;

            // Staggers cards by slot: with a tween delay of 0.1 s, slot 0 starts at once and slot
            // 3 starts after 0.3 s.
            float delay = tweenEnter.delay * index;

            var targetTween = transform.DOLocalMoveX(enterEndPos.x, tweenEnter.duration, false);

            var param = new TweenParams().SetDelay(delay).OnComplete(OnTweenComplete);

            // A custom ease curve on the configured tween takes precedence over its ease type.
            if (tweenEnter.easeCurve != null)
                param.SetEase(tweenEnter.easeCurve);
            else
                param.SetEase(tweenEnter.easeType);
            if (tweenEnter.hasOnStart)
                param.OnStart(tweenEnter.onStart.Invoke);

            // The running tween is kept until OnTweenComplete clears it; Restart(true) replays it
            // from the start, including the delay.
            playingTween = targetTween.SetAs(param);
            playingTween.Restart(true);
        }

        public void OnTweenComplete()
        {
            playingTween = null;
        }

        void Awake()
        {
            if (textureBoxer != null)
            {
                // Recorded once so OnSelectChange can always return to the original depth, however
                // often the toggle flips.
                textureDepthBackup = textureBoxer.depth;
            }

            mWidget = GetComponent<UIWidget>();
        }

        void OnDestroy()
        {
            // The manager may already be gone during teardown, so the handlers are removed only
            // while its singleton is available.
            if (MonoSingleton<GroupMatchManager>.available)
            {
                MonoSingleton<GroupMatchManager>.instance.OnProfileUpdate -= OnProfileUpdate;
                MonoSingleton<GroupMatchManager>.instance.OnRankingUpdate -= OnRankingUpdate;
            }
        }

        private void OnProfileUpdate()
        {
            // Null for a slot with no profile, which takes the else branch and resets the record.
            matchProfile = MonoSingleton<GroupMatchManager>.instance.Get(index);
            if (matchProfile != null)
            {
                opponentData.type = OpponentType.Target;
                opponentData.name = matchProfile.UserName;
                opponentData.url = matchProfile.ProfileImgUrl;
                opponentData.country = matchProfile.Country;
                opponentData.memberIdx = matchProfile.MemberIdx;

                // ConvertAll creates a new list, so appending the megapunch below leaves the
                // profile's own skill list unchanged.
                opponentData.skills = matchProfile.Skills.ConvertAll(cpr);
                opponentData.skillPreset = new global::Champion.Skill.SkillPreset(matchProfile.SkillSlots, false);

                opponentData.vipInfo = matchProfile.VipData;

                opponentData.mainGlove = matchProfile.GetOutfitGear();
                opponentData.subGloves = matchProfile.GearItems;
                topInfo.Set(matchProfile.MemberIdx);
                // Applies the opponent's gear and set options to the shared enemy instance before
                // the megapunch skill is read from that same enemy.
                MonoSingleton<GameItemManager>.instance.ApplyGearOptions(GameManager.enemy, matchProfile.GearItems, matchProfile.OmegaSet);

                //필살기도 추가
                var megapunch = GameManager.enemy.skillSystem.megapunchSkill;
                if (megapunch != null)
                {
                    opponentData.skills.Add(megapunch);
                }
            }
            else
            {
                opponentData = new stOpponentData();
            }

            // The previews are refreshed even after a reset, so they show the empty record instead
            // of the previous opponent.
            if (previewInfo != null)
            {
                previewInfo.Init(opponentData);
            }

            if (previewSkill != null)
            {
                previewSkill.Init(opponentData);
            }

            if (previewGlove != null)
            {
                previewGlove.Init(opponentData);
            }

            if (sponsorInfo != null)
            {
                sponsorInfo.Set(opponentData.vipInfo, false);
            }

            InitBoxerTexture();
            UpdateProfileMessage();
        }

        //랭킹 정보 업데이트
        private void OnRankingUpdate()
        {
            UpdateRanking();
        }

        //랜더 텍스쳐 추출
        private void InitBoxerTexture()
        {
            if (textureBoxer == null)
            {
                return;
            }

            // Each slot reads its own render texture by index; for example, slot 1 reads
            // "GroupMatchTarget1".
            textureBoxer.mainTexture = RenderTextureHelper.GetTexture(string.Format("GroupMatchTarget{0}", index));
        }

        //상대 복서 메시지 업데이트
        private void UpdateProfileMessage()
        {
            if (labelProfileMessage == null)
            {
                return;
            }

            // With no profile, an empty message is sent, so the label is cleared instead of
            // keeping the last opponent's text.
            string msg = string.Empty;
            //유저에 정보가 있을떄와 없을떄
            if (matchProfile != null)
            {
                msg = matchProfile.IntroMsg;
            }

            labelProfileMessage.DoRefresh(msg);
        }

        //복서 랭킹 업데이트
        private void UpdateRanking()
        {
            // Null when the opponent has no current ranking entry; each display below then falls
            // back to its default style or a dash.
            DivisionRankingProfileData myRank = MonoSingleton<DivisionLeagueManager>.instance.GetCurrentRanking(MemberIdx);

            if (styleRanking != null)
            {
                // Tier ranks 1 to 3 map to style indices 0 to 2, so tier rank 2 selects style 1;
                // any other rank uses the default style.
                if (myRank != null && myRank.Tierrank <= 3)
                {
                    styleRanking.Select(myRank.Tierrank - 1);
                }
                else
                {
                    styleRanking.Select(styleRanking.DefaultStyleName);
                }
            }

            if (labelRanking != null)
            {
                if (myRank != null)
                {
                    labelRanking.DoRefresh(myRank.Tierrank);
                }
                else
                {
                    labelRanking.DoRefresh("-");
                }
            }

            if (labelScore != null)
            {
                if (myRank != null)
                {
                    // The score is read through the ranking record cast to DivisionRankingItem.
                    labelScore.DoRefresh(((DivisionRankingItem)myRank).SCORE);
                }
                else
                {
                    labelScore.DoRefresh("-");
                }
            }
        }

        /// <summary>
        /// Does nothing without a toggle; it only turns the toggle on, never off.
        /// </summary>
        public void Select()
        {
            if (toggleSelect == null)
                return;

            toggleSelect.value = true;
        }

        public void OnSelectChange()
        {
            if (toggleSelect != null)
            {
                //토글 on / off 일떄 랜더러 텍스쳐 depth 조절
                if (textureBoxer != null && textureDepthBackup != null)
                {
                    // With a saved depth of 10, a selected card draws at 11 and a deselected one
                    // returns to 10.
                    textureBoxer.depth = toggleSelect.value ? (int)(textureDepthBackup + 1) : (int)(textureDepthBackup);
                }

                // The select mode is looked up by name on each change, and a null result skips the
                // notification.
                GroupMatchSelectMode gameMode = MonoSingleton<GameManager>.instance.GetGameMode<GroupMatchSelectMode>("GroupMatchSelect");
                if (gameMode != null)
                {
                    gameMode.OnTargetSelected(index, toggleSelect.value);
                }
            }

            // Listeners hear about every change, and must read Selected to tell on from off.
            if (onSelect != null)
            {
                onSelect(index);
            }
        }
    }
}
