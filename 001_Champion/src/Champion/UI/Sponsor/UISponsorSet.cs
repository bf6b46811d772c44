/*
 * Shows one sponsor set: a title and description from the string table, falling back to the
 * achievement title, a list of gear items from the achievement's collection, and a completion
 * state. Completable shows the complete-state object and the reward icon, and Completed (already
 * rewarded) shows the highlight. Collection entries that report pending effects are recorded by
 * index in playings; while any are pending, Set hides both states, and Play starts them one every
 * effectDelay in index order. When the last one finishes, the completion state is recomputed, a
 * completion effect plays if the set is completable, and the finished callback is invoked.
 * OnClickOpen asks VipManager to complete the set and, on success, refreshes the state, broadcasts
 * a tab icon refresh and shows a reward toast.
 */
using Evdebex.Achievement;
using Evdebex.GameItem;
using Evdebex.Rewards;
using Evdebex.StringTable;
using Evdebex.Vip;
using Evdebex.Xml;
using TelteRex;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Champion.UI.Sponsor
{
    public class UISponsorSet : MonoBehaviour, IPlayable
    {
        [SerializeField]
        UILabelHelper labelTitle;
        [SerializeField]
        UILabelHelper labelDesc;
        [SerializeField]
        UIWidgetStyleController hightlightStyle;
        [SerializeField]
        GameObject highlightObject;
        [SerializeField]
        GameObject progressState;
        [SerializeField]
        GameObject completeState;
        [SerializeField]
        UITexture rewardIcon;
        [SerializeField]
        ListItemHelper collectionItems;

        [Header("Effect")]
        [SerializeField]
        string effectPoolName;
        [SerializeField]
        string completeEffectName;
        [SerializeField]
        float effectDelay = 0.2f;

        bool _Completable;
        /// <summary>
        /// The setters also toggle their objects, so assigning the property is enough to update the
        /// view.
        /// </summary>
        bool Completable { get { return _Completable; } set { if (completeState != null) completeState.SetActive(value); _Completable = value; } }
        bool _Completed;
        bool Completed { get { return _Completed; } set { if (highlightObject != null) highlightObject.SetActive(value); _Completed = value; } }

        SponsorSetData SetData { get; set; }
        AchievementData AchievementData { get; set; }

        /// <summary>
        /// Rebuilt by UpdateCollections; its indices match the list item indices passed to
        /// InitCollectionItem.
        /// </summary>
        List<GearItemData> Collections = new List<GearItemData>();
        /// <summary>
        /// Keyed by collection index, so Values come out in index order when Play builds its queue.
        /// </summary>
        SortedList<int, IPlayable> playings = new SortedList<int, IPlayable>();
        Queue<IPlayable> queueItems = new Queue<IPlayable>();
        PlayableCallback onFinished;

        public event Action<GameObject> onSetClick;
        public event Action<GameObject> onCollectionClick;

        /// <summary>
        /// The number of collection entries whose effects have not finished yet.
        /// </summary>
        int IPlayable.Count { get { return playings.Count; } }

        public void Set(SponsorSetData data)
        {
            SetData = data;
            // Looked up once per Set and used as the title and description fallback.
            AchievementData = BaseTable<int, AchievementData, AchievementContainer, AchievementTable>.Instance.Get(SetData.AchievementId);

            UpdateBaseInfo();
            UpdateCollections();

            if (hightlightStyle != null)
            {
                hightlightStyle.Select(data.SponsorId.ToString());
            }

            // Checked after UpdateCollections: while effects are pending, both states stay hidden
            // until OnEffectPlayFinished recomputes them.
            if (((IPlayable)this).Count > 0)
            {
                Completable = false;
                Completed = false;
            }
            else
            {
                UpdateComplete();
            }
        }

        /// <summary>
        /// 보상 아이콘을 설정한다.
        /// </summary>
        void SetRewardIcon()
        {
            if (rewardIcon == null || SetData == null) return;

            // A valid icon name on the set wins; otherwise the first reward of the achievement is
            // shown, and with no rewards the icon is left unchanged.
            if (XmlUtil.IsValidValue(SetData.IconName))
            {
                rewardIcon.SetTexture(SetData.IconName);
            }
            else
            {
                var achieveData = BaseTable<int, AchievementData, AchievementContainer, AchievementTable>.Instance.Get(SetData.AchievementId);
                if (achieveData != null && achieveData.Rewards != null && achieveData.Rewards.Count > 0)
                {
                    rewardIcon.Set(achieveData.Rewards[0]);
                }
            }
        }

        void UpdateComplete()
        {
            var achivType = SetData.AchievementId;

            // Completable requires that the reward has not been taken yet, so Completable and
            // Completed are never both true.
            Completable = MonoSingleton<AchievementManager>.instance.CanComplete(achivType) && 
                            MonoSingleton<AchievementManager>.instance.IsRewarded(achivType) == false;

            // The reward icon is only set when the set can be completed now.
            if (Completable)
                SetRewardIcon();

            Completed = MonoSingleton<AchievementManager>.instance.IsRewarded(achivType);
        }

        /// <summary>
        /// 기본 정보를 갱신한다.
        /// </summary>
        void UpdateBaseInfo()
        {
            // 타이틀
            if (labelTitle != null)
            {
                string titleText = null;
                // 스트링 테이블에 타이틀 값이 있으면 그대로 출력한다.
                if (BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.IsExist(SetData.TitleId))
                {
                    titleText = BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.GetItem(SetData.TitleId);
                }
                else
                {
                    titleText = AchievementManager.GetTitleText(AchievementData);
                }

                labelTitle.DoRefresh(titleText);
            }

            // 설명
            if (labelDesc != null)
            {
                string descText = null;
                if (BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.IsExist(SetData.DescId))
                {
                    descText = BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.GetItem(SetData.DescId);
                }
                else
                {
                    // With no description string, the achievement title is used, the same fallback
                    // as the title.
                    descText = AchievementManager.GetTitleText(AchievementData);
                }

                labelDesc.DoRefresh(descText);
            }
        }

        /// <summary>
        /// 콜랙션 아이템을 갱신한다.
        /// </summary>
        void UpdateCollections()
        {
            Collections.Clear();
            // Clearing playings here drops entries left over from a previous Set before the items
            // are initialised again.
            playings.Clear();

            var collectionData = AchievementManager.GetCollectionData(SetData.AchievementId);
            if (collectionData != null && collectionData.CollectList != null)
            {
                foreach (var collectTid in collectionData.CollectList)
                {
                    // Collect ids that are not gear items are skipped, so list indices can differ
                    // from CollectList positions.
                    GearItemData itemData = GameItemTable.Instance.GetItemData(collectTid) as GearItemData;
                    if (itemData != null)
                    {
                        Collections.Add(itemData);
                    }
                }
            }

            if (collectionItems != null)
            {
                // Assigned before SetCount so every item that SetCount sets up goes through
                // InitCollectionItem.
                collectionItems.onInit = InitCollectionItem;
                collectionItems.SetCount(Collections.Count);
            }
        }

        void InitCollectionItem(GameObject item, int index)
        {
            if (item == null || Collections == null || index < 0 || index >= Collections.Count)
                return;

            UISponsorCollection collection = item.GetComponent<UISponsorCollection>();
            if (collection == null)
                return;

            var itemData = Collections[index];

            collection.Set(SetData, itemData);
            // Removing before adding keeps a reused item from being subscribed twice.
            collection.onClick -= OnClickCollection;
            collection.onClick += OnClickCollection;

            // 연출 대상이면 큐에 담아둔다
            IPlayable playable = collection as IPlayable;
            if (playable != null && playable.Count > 0)
            {
                // The index is the key, so initialising the same index again overwrites its entry
                // instead of adding a duplicate.
                playings[index] = collection;
            }
        }

        /// <summary>
        /// 연출을 시작한다.
        /// </summary>
        void IPlayable.Play(PlayableCallback finished)
        {
            // 연출 대상이 없으면 바로 종료한다.
            if(playings.Count == 0)
            {
                // With nothing to play, the callback is invoked right away and not stored.
                if(finished != null)
                {
                    finished(this);
                }
                return;
            }

            // The queue is a snapshot in index order; playings itself shrinks as each effect
            // finishes.
            queueItems = new Queue<IPlayable>(playings.Values);
            onFinished = finished;

            StartCoroutine(PlayEffect());
        }

        /// <summary>
        /// 연출을 각 큐에게 돌립니다.
        /// </summary>
        IEnumerator PlayEffect()
        {
            var wait = YieldInstructionCache.WaitForSeconds(effectDelay);
            while(queueItems.Count > 0)
            {
                var item = queueItems.Dequeue();
                // Items are started one after another without waiting for the previous one to end,
                // so their effects overlap; three items with a 0.2 delay start at 0, 0.2 and 0.4
                // seconds.
                item.Play(OnEffectPlayFinished);
                
                yield return wait;
            }
        }

        void OnEffectPlayFinished(IPlayable item)
        {
            // Callbacks from items not in playings are ignored for removal.
            if (playings.ContainsValue(item))
            {
                var index = playings.IndexOfValue(item);
                playings.RemoveAt(index);
            }

            // 모두 처리했으면 종료한다.
            if (playings.Count > 0)
                return;

            // Reached only when the last pending item finishes, so the completion state appears
            // after all collection effects.
            UpdateComplete();

            if (Completable)
            {
                // 완료 이펙트 연출을 실행한다.
                EffectObject effect = EffectObject.Create(gameObject, completeEffectName, effectPoolName);
                if (effect != null)
                {
                    effect.Play();
                }
            }

            // 콜백이 널이 아니면 호출한다.
            if (onFinished != null)
            {
                onFinished(this);
            }

            // Cleared so the callback is not invoked again by a later finish.
            onFinished = null;
        }

        /// <summary>
        /// 오픈 버튼을 눌렀을 때
        /// </summary>
        public void OnClickOpen()
        {
            if(SetData == null)
            {
                return;
            }

            // The request completes later through the callback, while onSetClick below fires right
            // away, before any result.
            MonoSingleton<VipManager>.instance.RequestCompleteSet(SetData, (MaldivesResult result, List<GameItemReward> rewards) => {
                if (result.isSuccess)
                {
                    UpdateComplete();
                    // DontRequireReceiver lets the broadcast pass UI objects that have no
                    // RefreshNewIconOnTab method.
                    UIManager.instance.BroadcastMessage("RefreshNewIconOnTab", SendMessageOptions.DontRequireReceiver);

                    // 보상 아이템 토스트
                    if (rewards != null && rewards.Count > 0)
                    {
                        var icon = ToastCommonRewardIcon.Create(rewards);
                        icon.ShowCommonRewardIcon();
                    }
                }
            });

            if (onSetClick != null)
            {
                onSetClick(gameObject);
            }
        }

        void OnClickCollection(GameObject go)
        {
            if (onCollectionClick != null)
            {
                onCollectionClick(go);
            }
        }
    }
}
