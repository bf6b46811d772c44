/*
 * Drives one match node of a tournament bracket view. It builds two player widgets and a button
 * from prefabs, then shows ready, playing, win and lose states with connecting lines. Init lays
 * out a match from stored results, SetPlaying marks the current match, and PlayResult animates the
 * finish. When the winner's line animation ends, OnPlayLine hands the winner to the linked next
 * match through PlayEnter. Once that node's player widget reports Ready, it raises
 * onResultComplete with the earlier match. A loss is pushed backwards through prevMatch links, so
 * the matches that fed a losing slot are dimmed.
 */
using UnityEngine;
using Evdebex.Tournament;
using Champion.Game;

namespace Champion.UI
{
    public class UITournamentMatchItem : MonoBehaviour
    {
        public TournamentMatchInfo MatchInfo { get; private set; }
        /// <summary>
        /// Raised from OnUserStateChange on the node that received PlayEnter, and it carries the
        /// match that fed that node, not the node's own MatchInfo.
        /// </summary>
        public event System.Action<TournamentMatchInfo> onResultComplete;

        private const string UserItemPrefabLeft = "prefabs/ui/listitems/TournamentUserItem_Left";
        private const string UserItemPrefabRight = "prefabs/ui/listitems/TournamentUserItem_Right";
        private const string ButtonItemPrefab = "prefabs/ui/listitems/TournamentButtonItem";

        [SerializeField]
        private int matchSeq;
        public int MatchSeq { get { return matchSeq; } }

        [SerializeField]
        private bool isInitialMatch = false;

        [SerializeField]
        private UIWidget.Pivot alignSide = UIWidget.Pivot.Left;

        /// <summary>
        /// One entry per player slot; PlayEnter picks an entry by index, so entry order decides
        /// which slot a feeding match fills.
        /// </summary>
        [SerializeField]
        private UserItemData[] userItemData;

        [SerializeField]
        private UITournamentMatchItem nextMatch;

        [SerializeField]
        private GameObject spawnButton;
        
        [SerializeField]
        private Transform spawnNextMatch;
        public Transform SpawnNextMatch { get { return spawnNextMatch; } }

        private UITournamentButtonItem buttonItem;
        /// <summary>
        /// Set by PlayEnter, then handed to listeners and cleared by OnUserStateChange.
        /// </summary>
        private TournamentMatchInfo matchPrev;
        /// <summary>
        /// Set in PlayResult and read by OnPlayLine; it stays null if no slot of a finished match
        /// counts as a win.
        /// </summary>
        private TournamentUserProfile winner;

        private void Awake()
        {
            if (userItemData != null)
            {
                foreach (UserItemData item in userItemData)
                {
                    item.userItem = SpawnUserItem(item.spawnTarget, item.playerType);

                    if (item.userItem)
                    {
                        // Each widget's completed state change comes back to OnUserStateChange,
                        // which only acts on Ready.
                        item.userItem.onChangeComplete += OnUserStateChange;
                        item.userItem.SetInitialMatch(isInitialMatch);
                    }

                    if (item.line != null)
                        EventDelegate.Set(item.line.onAnimComplete, OnPlayLine);
                }
            }

            buttonItem = SpawnButtonItem(spawnButton);
        }

        /// <summary>
        /// 정렬 대상 UI
        /// </summary>
        private UITournamentUserItem SpawnUserItem(GameObject parent, PlayerType playerType)
        {
            UITournamentUserItem ret = null;

            // Left is the fallback for any pivot not listed. With Center, the PlayerA slot uses
            // the left prefab and the other slot the right one, so the pair faces each other.
            string prefabPath = UserItemPrefabLeft;
            switch (alignSide)
            {
                case UIWidget.Pivot.Left:
                    prefabPath = UserItemPrefabLeft;
                    break;
                case UIWidget.Pivot.Right:
                    prefabPath = UserItemPrefabRight;
                    break;
                case UIWidget.Pivot.Center:
                    prefabPath = playerType == PlayerType.PlayerA ? UserItemPrefabLeft : UserItemPrefabRight;
                    break;
            }

            GameObject prefab = ResourceManager.Load<GameObject>(prefabPath, null);
            if (prefab != null)
            {
                GameObject clone = NGUITools.AddChild(parent, prefab);
                if (clone != null)
                {
                    // Yields null if the prefab fails to load or carries no UITournamentUserItem,
                    // which is why callers test userItem before use.
                    ret = clone.GetComponentInChildren<UITournamentUserItem>();
                }
            }

            return ret;
        }

        private UITournamentButtonItem SpawnButtonItem(GameObject parent)
        {
            UITournamentButtonItem ret = null;

            GameObject prefab = ResourceManager.Load<GameObject>(ButtonItemPrefab, null);
            if (prefab != null)
            {
                GameObject clone = NGUITools.AddChild(parent, prefab);
                if (clone != null)
                {
                    // Yields null in the same way when the button prefab or its component is
                    // absent.
                    ret = clone.GetComponentInChildren<UITournamentButtonItem>();
                }
            }

            return ret;
        }

        public void Init(TournamentMatchInfo newInfo)
        {
            MatchInfo = newInfo;

            if (userItemData != null)
            {
                // The result check is asked once for the whole match and then applied to each
                // slot.
                bool isResulted = GameManagerComponent<TournamentManager>.instance.IsResultFinished(MatchInfo);
                foreach (UserItemData item in userItemData)
                {
                    if (item == null) continue;

                    if (item.userItem != null)
                    {
                        item.userItem.Init(newInfo, item.PrevMatchInfo, item.playerType);
                    }

                    if (isResulted)
                    {
                        // In a resulted match, the winning slot's line is lit and the losing
                        // slot's line is turned off. The chain of matches that fed the loser is
                        // also marked lost. An unresolved match shows both lines off.
                        bool isWin = MatchInfo.IsWin(item.playerType);
                        item.SetLine(isWin);

                        if (isWin == false && item.prevMatch != null)
                        {
                            item.prevMatch.LoseRecursively();
                        }
                    }
                    else
                    {
                        item.SetLine(false);
                    }
                }
            }

            if (buttonItem)
            {
                buttonItem.Init(MatchInfo);
            }
        }

        /// <summary>
        /// Walks back through prevMatch links depth first. Each slot in this match and in the
        /// matches feeding it gets the disabled line style and the Lose state, so one loss dims a
        /// player's whole earlier path.
        /// </summary>
        public void LoseRecursively()
        {
            if (userItemData != null)
            {
                foreach (UserItemData item in userItemData)
                {
                    if (item.line != null)
                    {
                        item.line.Apply(eTreeLineStyle.tournament_win_disabled);
                    }

                    if (item.userItem != null)
                    {
                        item.userItem.Set(UITournamentUserItem.State.Lose);
                    }

                    if (item.prevMatch != null)
                    {
                        item.prevMatch.LoseRecursively();
                    }
                }
            }
        }

        /// <summary>
        /// 이전 매치에서 이 매치로 올라왔을 때 셋업.
        /// </summary>
        public void PlayEnter(TournamentMatchInfo match, TournamentUserProfile user)
        {
            if (match == null)
            {
                return;
            }

            matchPrev = match;

            // The slot comes from the parity of the feeding match's sequence. A feeder with
            // MatchSeq 4 gives (4+1)%2 = 1 and fills slot 1, while MatchSeq 3 gives 0 and fills
            // slot 0.
            int otherIndex = (match.MatchSeq + 1) % 2;
            UITournamentUserItem otherItem = GetUserItem(otherIndex);
            // matchPrev is already stored when this returns early, so it stays pending until a
            // later Ready change or PlayEnter.
            if (otherItem == null)
            {
                return;
            }

            otherItem.Set(user);
            // Ready is the only state OnUserStateChange reacts to before raising onResultComplete.
            otherItem.Change(UITournamentUserItem.State.Ready);
        }

        private UITournamentUserItem GetUserItem(int index)
        {
            UITournamentUserItem ret = null;

            // Returns null when the array is missing or the index is at or past its end.
            if (userItemData != null && index < userItemData.Length)
            {
                ret = userItemData[index].userItem;
            }

            return ret;
        }

        /// <summary>
        /// 토너먼트 진행이 시작되면 현재 매치인 경우 플레이 중으로 설정합니다.
        /// </summary>
        public void SetPlaying()
        {
            // Only the node the manager reports as current moves its widgets to Progress, but the
            // button is refreshed in either case.
            bool isCurrent = GameManagerComponent<TournamentManager>.instance.IsCurrentMatch(MatchInfo);
            if (isCurrent)
            {
                foreach (UserItemData item in userItemData)
                {
                    if (item.userItem != null)
                    {
                        item.userItem.Change(UITournamentUserItem.State.Progress);
                    }
                }
            }

            if (buttonItem != null)
            {
                buttonItem.UpdateState();
            }
        }

        /// <summary>
        /// 매치가 끝나고 결과를 연출합니다.
        /// </summary>
        [ContextMenu("Play")]
        public void PlayResult()
        {
            // Nothing is shown until the match is finished. The winner is reset after that check,
            // so a replay does not carry an old winner forward.
            if (!MatchInfo.IsFinished) return;

            winner = null;

            if (userItemData == null) return;

            bool isMatchResulted = false;
            foreach (UserItemData item in userItemData)
            {
                bool isWin = MatchInfo.IsWin(item.playerType);

                if (isWin)
                {
                    if (item.userItem != null)
                    {
                        item.userItem.Change(UITournamentUserItem.State.Win);
                    }

                    if (item.line != null)
                    {
                        item.line.PlayLine();
                        // This flag records that a line animation started. In that case,
                        // OnPlayLine notifies the button when the animation ends instead of this
                        // method, so the button hears OnPlayResult once per result either way.
                        isMatchResulted = true;
                    }

                    // If more than one slot reports a win, the last one in array order is kept.
                    winner = MatchInfo.GetUserProfile(item.playerType);
                }
                else
                {
                    if (item.userItem != null)
                    {
                        item.userItem.Change(UITournamentUserItem.State.Lose);
                    }

                    if (item.line != null)
                    {
                        item.line.SetLine(false);
                    }

                    if (item.prevMatch != null)
                    {
                        // As in Init, a loss also dims every match that fed the losing slot.
                        item.prevMatch.LoseRecursively();
                    }
                }
            }

            if (isMatchResulted == false && buttonItem != null)
            {
                buttonItem.OnPlayResult();
            }
        }

        /// <summary>
        /// UserItem 결과 연출 완료.
        /// 매치 결과 연출 완료시점이니 다음 매치 처리.(enter)
        /// </summary>
        public void OnPlayLine()
        {
            // Runs when the winner's line animation completes. It passes this match and the winner
            // recorded by PlayResult to the next bracket node, which places the winner in one of
            // its slots.
            if (nextMatch)
            {
                nextMatch.PlayEnter(MatchInfo, winner);
            }

            if (buttonItem != null)
            {
                buttonItem.OnPlayResult();
            }
        }

        /// <summary>
        /// 유저 아이템 상태 변경.
        ///   - 결과 플레이 완료 후 다음 진행을 시작할 수 있도록 알림.
        /// </summary>
        public void OnUserStateChange(UITournamentUserItem.State state)
        {
            // matchPrev is cleared only after a listener ran, so with no subscriber it stays until
            // the next PlayEnter overwrites it.
            if (state != UITournamentUserItem.State.Ready) return;
            if (onResultComplete != null)
            {        
                onResultComplete(matchPrev);
                matchPrev = null;
            }
        }

        public UITournamentButtonItem.State GetButtonState()
        {
            // Reads the state of the button spawned in Awake.
            return buttonItem.buttonState;
        }

        [System.Serializable]
        private class UserItemData
        {
            /// <summary>
            /// 유저가 선수1인지 선수2인지.
            /// </summary>
            public PlayerType playerType;
            /// <summary>
            /// 결과 연출 트리.
            /// </summary>
            public UIAnimTreeNode line;
            /// <summary>
            /// UserItem이 만들어지는 부모 객체.
            /// </summary>
            public GameObject spawnTarget;
            /// <summary>
            /// 선수 출전 정보.
            /// </summary>
            [System.NonSerialized]
            public UITournamentUserItem userItem;
            /// <summary>
            /// 이전 매치 정보.
            /// </summary>
            public UITournamentMatchItem prevMatch;

            /// <summary>
            /// Null when the slot has no feeding match, and that null is what Init passes on to the
            /// user widget.
            /// </summary>
            public TournamentMatchInfo PrevMatchInfo
            {
                get
                {
                    return prevMatch != null ? prevMatch.MatchInfo : null;
                }
            }

            public void SetLine(bool on)
            {
                if (line != null)
                {
                    line.SetLine(on);
                }
            }
        }
    }
}
