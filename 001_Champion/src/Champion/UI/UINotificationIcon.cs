/*
 * Shows a badge for the first item in items whose Match returns true. Its valueName goes on a
 * sprite or label on the same GameObject, and the children are toggled along with it. Every
 * enabled instance sits in a static list so RefreshAll can redraw all badges. Items flagged Show
 * record their key when displayed, both per instance and globally. The instance set is reset when
 * the badge is destroyed, and the global set whenever a UIPanelManager panel exits. Items flagged
 * Click reset their key when the badge is clicked, then refresh.
 */
using System.Collections.Generic;
using UnityEngine;
using Champion.Game;

namespace Champion.UI
{
    public class UINotificationIcon : MonoBehaviour
    {
        public List<NotificationIcon> items = new List<NotificationIcon>();

        private UISprite targetSprite;
        private UILabelHelper targetLabel;
        private UIButton parent;
        /// <summary>
        /// Keys this badge displayed with the Show flag; they are reset in OnDestroy.
        /// </summary>
        private HashSet<string> shows = new HashSet<string>();

        public NotificationIcon current
        {
            get;
            private set;
        }

        /// <summary>
        /// Holds enabled badges only: each is added in OnEnable and removed in OnDisable.
        /// </summary>
        private static List<UINotificationIcon> list = new List<UINotificationIcon>();
        /// <summary>
        /// Keys displayed with the Show flag by any badge; ResetAll resets and empties it.
        /// </summary>
        private static HashSet<string> showList = new HashSet<string>();

        /// <summary>
        /// True only when an enclosing UIButton exists and is disabled. In that case Find yields
        /// nothing and the badge hides.
        /// </summary>
        protected bool isParentDisabled
        {
            get { return parent != null && parent.isEnabled == false; }
        }

        public void Refresh()
        {
            var item = Find();
            Set(item);
        }

        /// <summary>
        /// The order of items sets priority: the first match wins even if later items also match.
        /// </summary>
        protected virtual NotificationIcon Find()
        {
            if (!isParentDisabled)
            {
                for (int i = 0; i < items.Count; i++)
                {
                    var item = items[i];
                    var match = item.Match();
                    if(match)
                    {
                        return item;
                    }
                }
            }
            return null;
        }

        private void Set(NotificationIcon item)
        {
            current = item;

            var show = item != null;
            Show(show);

            if (!show)
            {
                return;
            }

            // A sprite takes precedence over a label. valueName is a sprite name for the sprite
            // but a text id for the label.
            if (targetSprite != null)
            {
                targetSprite.spriteName = item.valueName;
                targetSprite.MakePixelPerfect();
            }
            else if (targetLabel != null)
            {
                targetLabel.SetTextWithId(item.valueName);
            }

            // The keys are only recorded here; they are reset later by OnDestroy or ResetAll, not
            // at the moment they are shown.
            if (item.HasFlag(ResetFlag.Show))
            {
                if (!shows.Contains(item.key))
                {
                    shows.Add(item.key);
                }

                if(!showList.Contains(item.key))
                {
                    showList.Add(item.key);
                }
            }
        }

        private void Show(bool show)
        {
            if (targetSprite != null)
            {
                targetSprite.enabled = show;
            }

            if (targetLabel != null)
            {
                targetLabel.Show(show);
            }

            for (int i = 0; i < transform.childCount; i++)
            {
                var child = transform.GetChild(i);
                child.gameObject.SetActive(show);
            }
        }

        /// <summary>
        /// Passes the same arguments to every item, whether or not it currently matches.
        /// </summary>
        public void Format(params object[] args)
        {
            for (int i = 0; i < items.Count; i++)
            {
                var item = items[i];
                item.Format(args);
            }
        }

        void Awake()
        {
            parent = GetComponentInParent<UIButton>();
            targetSprite = GetComponent<UISprite>();
            targetLabel = GetComponent<UILabelHelper>();

            // Subscribes only if the manager exists at Awake; a badge created without it never
            // gets the panel-exit reset.
            if (MonoSingleton<UIPanelManager>.available)
            {
                MonoSingleton<UIPanelManager>.instance.onExit += OnExitPanel;
            }
        }

        void OnEnable()
        {
            UINotificationIcon.list.Add(this);
            // Refreshing on each enable picks up data that changed while the badge was hidden.
            Refresh();
        }

        void OnDisable()
        {
            UINotificationIcon.list.Remove(this);
        }

        void OnDestroy()
        {
            if (MonoSingleton<UIPanelManager>.available)
            {
                MonoSingleton<UIPanelManager>.instance.onExit -= OnExitPanel;
            }
            // Resets only this badge's Show keys; copies of them in showList stay there until
            // ResetAll.
            Reset(ResetFlag.Show);
        }

        public static void RefreshAll()
        {
            foreach (var item in list)
            {
                if (item != null)
                {
                    item.Refresh();
                }
            }
        }

        public static void ResetAll()
        {
            foreach(var key in showList)
            {
                key.Reset();
            }
            showList.Clear();
        }

        private void OnExitPanel(UIPanelActivity panel)
        {
            // Any panel exit resets every Show key from every badge, not just this badge's own.
            ResetAll();
        }

        public void OnClick()
        {
            Reset(ResetFlag.Click);
        }

        private void Reset(ResetFlag flag)
        {
            switch(flag)
            {
                case ResetFlag.Click:
                    // Only an item carrying the Click flag has its key reset. The following
                    // Refresh may then pick another item or hide the badge.
                    if(current != null && current.HasFlag(flag))
                    {
                        current.key.Reset();
                        Refresh();
                    }
                    break;
                case ResetFlag.Show:                    
                    if(shows.Count > 0)
                    {
                         foreach(var key in shows)
                        {
                            key.Reset();
                        }
                        shows.Clear();
                    }
                    break;
            }
        }
    }
}
