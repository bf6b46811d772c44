/*
 * Drives the top menu bar of each game scene. When the scene manager calls Change, the bar applies
 * the scene's named menu style, its title, the back button and the chat preview, then refreshes
 * the currency items. Notification-count changes and asset refreshes are not applied at once: they
 * set bits in a dirty flag, and a single end-of-frame coroutine applies them. Popup open and close
 * events, wired in Create, raise the overlay panels above the popup and later restore their saved
 * depths.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using UnityEngine;
using Evdebex;
using Evdebex.GameAuth;
using Evdebex.Xml;
using Champion.UI;
using Champion.SceneManagement;
using Champion.Game;
using Champion.UI.Popup;

namespace  Champion.UI
{
    public class UITopMenu : MonoBehaviour, IGameSceneHandler, IBackable
    {
        /// <summary>
        /// Each bit marks a part that still needs a refresh, so several requests in one frame
        /// collapse into one UpdateDirties run.
        /// </summary>
        [Flags]
        private enum DirtyFlag : int
        {
            None = 0,
            Asset = 1 << 0,
            Notification = 1 << 1
        }
        /// <summary>
        /// Static, so the style table is fetched once and shared by every instance.
        /// </summary>
        private static MenuStyleTable menuStyles;

        [SerializeField]
        private string assetItemPrefabName;

        [SerializeField]
        private UILabelHelper title;

        [SerializeField]
        private GameObject backButton;

        [SerializeField]
        private UITable backButtonTable;

        [SerializeField]
        private UIPanel[] overlays;

        [SerializeField]
        private UITable tableAssets;

        [SerializeField]
        private UICommonMenu commonMenu;

        [SerializeField]
        private UINotificationIcon newIcon;

        [SerializeField]
        private UIMessagePreview messagePreview;

        private MenuStyleData style;

        /// <summary>
        /// Each overlay panel's depth as captured in Awake; it is the baseline both for restoring
        /// and for offsetting above popups.
        /// </summary>
        private Dictionary<UIPanel, int> overlayBackups = new Dictionary<UIPanel, int>();

        /// <summary>
        /// Holds one item per AssetType value, created once in InitAssetItems; activeAssets holds
        /// the subset the current style shows, in style order.
        /// </summary>
        private Dictionary<AssetType, UIAssetItem> assets = new Dictionary<AssetType, UIAssetItem>();

        private List<UIAssetItem> activeAssets = new List<UIAssetItem>();

        private bool dirty;

        private DirtyFlag dirtyFlag;


        /// <summary>
        /// The popup open and close handlers are subscribed only when the prefab attached; a null
        /// result is passed back to the caller.
        /// </summary>
        public static UITopMenu Create(Transform parent, string prefabName, IPopupController popupManager)
        {
            var prefab = ResourceManager.LoadPrefab(prefabName, null);
            var target = GameObjectUtils.AttatchObject<UITopMenu>(parent, prefab);
            if (target != null)
            {
                popupManager.onOpen += target.OnOpenPopup;
                popupManager.onClose += target.OnClosePopup;
            }
            return target;
        }

        public bool showBackButton
        {
            get
            {
                return backButton != null ? backButton.activeSelf : false;
            }
            private set
            {
                if ( backButton != null )
                {
                    // The table is repositioned only on an actual change, so assigning the same
                    // value again costs no layout pass.
                    bool changed = backButton.gameObject.activeSelf != value;
                    backButton.SetActive(value);
                    if ( backButtonTable != null
                            && changed )
                    {
                        backButtonTable.Reposition();
                    }
                }
            }
        }

        public bool showMessagePreview
        {
            get { return messagePreview != null ? messagePreview.gameObject.activeSelf : false; }
            private set
            {
                if ( messagePreview != null )
                {
                    messagePreview.gameObject.SetActive(value);
                    if (value)
                    {
                        // Replays the preview's tweens from the start each time it is shown.
                        DG.Tweening.DOTween.Restart(messagePreview.gameObject, true);
                    }
                }
            }
        }

        #region Unity Event
        /// <summary>
        /// Items and overlay depths are set up here because Change and the popup handlers later
        /// read them. The notification subscription is limited to play mode and is removed in
        /// OnDestroy under the same check.
        /// </summary>
        private void Awake()
        {
            if ( menuStyles == null )
            {
                menuStyles = MenuStyleTable.Instance;
            }
            InitAssetItems();
            BackupOverlays();
            if ( Application.isPlaying)
            {
                NotificationExtension.onCountChange += OnNotificationChange;
            }
            if ( UIManager.available )
            {
                UIManager.instance.Add((IBackable)this);
            }
        }
        private void OnEnable()
        {
            // Unity stops a coroutine when its object is deactivated, so bits set before that stay
            // pending; restarting here applies them once the menu is active again.
            if ( dirtyFlag != DirtyFlag.None )
            {
                StartCoroutine("UpdateDirties");
            }
        }
        private void OnDestroy()
        {
            if (Application.isPlaying)
            {
                NotificationExtension.onCountChange -= OnNotificationChange;
            }
            if ( UIManager.available )
            {
                UIManager.instance.Remove(this);
            }
        }
        #endregion //Unity Event

        public void Show( bool show )
        {
            gameObject.SetActive(show);
        }

        #region Assets
        private void InitAssetItems()
        {
           // Repeated calls keep the existing items rather than creating duplicates.
           if ( assets.Count > 0 )
           {
               return;
           }

            var enumUtil = EnumUtil<AssetType>.Instance;
            for (int i = 0; i < enumUtil.EnumCount; i++)
            {
                AssetType asset = enumUtil.EnumValues[i];
                var item = UIAssetItem.Create(asset, tableAssets.transform, assetItemPrefabName);
                item.onReposition += OnAssetReposition;
                item.gameObject.SetActive(false);
                assets.Add(asset, item);
            }
        }

        private void SetAssets(List<AssetType> actives)
        {
            // Every item is hidden first, so types absent from the list stay hidden; a null or
            // empty list leaves none shown.
            foreach ( var item in assets.Values )
            {
                item.gameObject.SetActive(false);
            }
            activeAssets.Clear();

            int cnt = actives != null ? actives.Count : 0;
            if ( cnt > 0 )
            {
                for (int i = 0; i < cnt; ++i)
                {
                    var type = actives[i];
                    UIAssetItem item = null;
                    assets.TryGetValue(type, out item);

                    item.gameObject.SetActive(true);

                    // Names count down with position: three active items become 3_Asset_...,
                    // 2_Asset_... and 1_Asset_..., so the first listed type gets the largest
                    // number.
                    item.name = string.Format("{0}_Asset_{1}", (cnt - i), type );
                    activeAssets.Add(item);
                }
            }
        }

        private void OnAssetReposition()
        {
            if ( tableAssets != null )
            {
                tableAssets.Reposition();
            }
        }
        #endregion

        #region Style
        private void SetStyle(string styleName)
        {
            // An unknown style name changes nothing, and the previous style stays active.
            var next = menuStyles.Get(styleName);
            if ( next == null )
            {
                return;
            }
            style = next;
            Show(style.show);
            // A hidden style returns here, so the common menu, the overlays and the assets keep
            // their previous settings.
            if (style.show == false)
            {
                return;
            }
            // Set active components

            if ( commonMenu != null )
            {
                commonMenu.isEnabled = style.enableCommonMenu;
                // The home button is disabled only on the style named Home.
                commonMenu.isHomeButtonEnabled = style.name != "Home";
            }
            
            // Styles without overlay put the panels back to their saved depths, undoing any
            // earlier popup raise.
            if ( style.overlay == false )
            {
                RestoreOverlays();
            }

            SetAssets(style.assets);
        }
        #endregion

        #region Title
        private void SetTitle(string stringId)
        {
            if ( title != null )
            {
                if ( Evdebex.StringTable.StringTable.Instance.IsExist(stringId) )
                {
                    title.SetTextWithId(stringId);
                }
                else
                {
                    // An id missing from the string table blanks the title instead of leaving the
                    // previous scene's text.
                    title.Text = string.Empty;                    
                }
            }
        }
        #endregion

        #region IGameSceneHandler (Interface)
        public void Change(GameSceneData scene)
        {
            // SetStyle must run first because it fills activeAssets, which UpdateAssetsImmediate
            // then refreshes.
            SetStyle(scene.menuStyle);
            SetTitle(scene.titleStringId);
            showBackButton = GameManager.instance.sceneManager.canBack;
            showMessagePreview = scene.chatButton;
            UpdateAssetsImmediate();

            // This is a one-shot subscription: OnSceneChangeEnd repositions the table once the
            // scene change finishes, then unsubscribes itself.
            GameManager.instance.onSceneChangeEnd += OnSceneChangeEnd;
        }
        private void OnSceneChangeEnd(GameSceneData scene)
        {
            OnAssetReposition();
            GameManager.instance.onSceneChangeEnd -= OnSceneChangeEnd;
        }
        #endregion //IGameSceneHandler

        private void OnNotificationChange(string key)
        {
            // Only the key Notification affects the new icon; other count keys are ignored.
            if ( key.Equals("Notification") )
            {
                RefreshNewIcon();
            }
        }

        private void RefreshNewIcon()
        {
            // While the object is inactive the request is dropped rather than queued, since no
            // coroutine can start on it.
            if ( gameObject.activeInHierarchy == false )
            {
                return;
            }
            // The coroutine starts only for the first bit set since the last run; later requests
            // before it runs just add their bit.
            if ( dirtyFlag == DirtyFlag.None )
            {
                StartCoroutine("UpdateDirties" );
            }
            dirtyFlag |= DirtyFlag.Notification;            
        }

        /// <summary>
        /// Uses the same coalescing as RefreshNewIcon, but for the currency items.
        /// </summary>
        private void RefreshAssets()
        {
            if (gameObject.activeInHierarchy == false)
            {
                return;
            }
            if (dirtyFlag == DirtyFlag.None)
            {
                StartCoroutine("UpdateDirties");
            }
            dirtyFlag |= DirtyFlag.Asset;
        }

        private IEnumerator UpdateDirties()
        {
            // Waiting for the end of the frame lets every request made during this frame join one
            // pass.
            yield return YieldInstructionCache.WaitForEndOfFrame;
            
            int checkBit = 0;
            
            checkBit = (int)dirtyFlag & (int)DirtyFlag.Asset;
            if ( checkBit != 0 )
            {
                UpdateAssetsImmediate();
                // XOR clears the bit here because the check above proved it set.
                dirtyFlag ^= DirtyFlag.Asset;
            }
            
            checkBit = (int)dirtyFlag & (int)DirtyFlag.Notification;
            if ( checkBit != 0 )
            {
                UpdateNotificationIcon();
                dirtyFlag ^= DirtyFlag.Notification;
            }
        }

        /// <summary>
        /// Refreshes each shown item's content and inner table, then repositions the outer table
        /// once.
        /// </summary>
        private void UpdateAssetsImmediate()
        {
            for (int i = 0; i < activeAssets.Count; ++i)
            {
                var item = activeAssets[i];
                item.Refresh();
                item.RefreshTable();
            }
            OnAssetReposition();
        }

        private void UpdateNotificationIcon()
        {
            if ( newIcon != null )
            {
                newIcon.Refresh();
            }
        }
        
        #region Overlay
        private void BackupOverlays()
        {
            for (int i = 0; i < overlays.Length; ++i)
            {                
                var overlay = overlays[i];
                // Indexer assignment overwrites, so a panel listed twice keeps a single entry.
                overlayBackups[overlay] = overlay.depth;
            }
        }

        private void RestoreOverlays()
        {
            for (int i = 0; i < overlays.Length; ++i)
            {
                int depth = 0;
                var overlay = overlays[i];
                // A panel with no saved depth gets 0.
                overlayBackups.TryGetValue(overlay, out depth);
                overlay.depth = depth;
            }
        }

        private void AdjustOverlays(int depth)
        {
            for (int i = 0; i < overlays.Length; ++i)
            {
                int cachedDepth = 0;
                var overlay = overlays[i];
                overlayBackups.TryGetValue(overlay, out cachedDepth);
                // For example, a panel saved at depth 5 under a popup at depth 100 becomes 105,
                // which keeps the overlays' relative order above the popup.
                overlay.depth = depth + cachedDepth;
            }
        }

        private void OnOpenPopup(UIPopupActivity popup)
        {
            // Only styles that allow overlays raise the panels; style is null until the first
            // Change.
            if (style != null && style.overlay)
            {
                AdjustOverlays(popup.depth);
            }
        }

        private void OnClosePopup()
        {
            // Restores unconditionally, even when the open did not raise the panels.
            RestoreOverlays();
        }
        #endregion //Overlay
        
        #region IBackable (Interface)
        /// <summary>
        /// Returns true when the back press was consumed by the toggle of an open common menu;
        /// false lets other back handlers act.
        /// </summary>
        public bool Back()
        {
            if (commonMenu != null && commonMenu.isOpened )
            {
                commonMenu.OnClickMenu();
                return true;
            }            

            return false;
        }

        public void OnBackButton()
        {
            GameManager.instance.OnBackButton();
        }

        #endregion //IBackable
    }
}
