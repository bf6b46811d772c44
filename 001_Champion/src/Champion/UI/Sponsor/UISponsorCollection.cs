/*
 * Shows one gear item in a sponsor collection. It creates the gear item view once, flags it as
 * purchasable or upgradable, and shows it disabled until the item has been purchased. When a "new"
 * notification exists for the item, the slot takes part in an IPlayable sequence: Count reports
 * one pending effect, and Play shows the effect, then sets the completed state and reports back
 * through the finished callback.
 */
using System;
using Champion.UI.Gear;
using DG.Tweening;
using Evdebex.GameItem;
using Evdebex.Vip;
using Evdebex.Xml;
using TelteRex;
using UnityEngine;

namespace Champion.UI.Sponsor
{
    public class UISponsorCollection : MonoBehaviour, IPlayable
    {
        /// <summary>
        /// Prefab attached under this transform the first time Set runs; later calls reuse the same
        /// gear item.
        /// </summary>
        [SerializeField] GameObject Prefab = null;
        [SerializeField] UINotificationIcon iconNew = null;
        [SerializeField] GameObject upgradableMark = null;
        [SerializeField] GameObject purchasableMark = null;

        [Header("Effect")]
        [SerializeField] string effectPoolName = null;
        [SerializeField] string effectPrefabName = null;
        /// <summary>
        /// A value of 0 means the effect's own duration is used.
        /// </summary>
        [SerializeField] float effectDuration = 0f;

        

        /// <summary>
        /// Raised with this slot's GameObject after the gear detail popup is opened.
        /// </summary>
        public event Action<GameObject> onClick;

        private UIGearItem gearItem = null;
        private GearItemData gearData = null;

        private SponsorSetData setData = null;

        private UIWidget[] gearSprites;
        private bool showEffect = false;
        private PlayableCallback onFinished;

        /// <summary>
        /// The upgradable mark takes priority: turning it on hides the purchasable mark, while
        /// turning it off leaves the purchasable mark alone.
        /// </summary>
        public bool ExistUpgradable
        {
            set
            {
                if (upgradableMark != null)
                    upgradableMark.SetActive(value);

                if (value)
                    Purchsable = false;
            }
        }

        public bool Purchsable
        {
            set
            {
                if (purchasableMark != null)
                    purchasableMark.SetActive(value);
            }
        }

        private bool _Completed = false;
        /// <summary>
        /// The gear item looks disabled while not completed, and completing hides both marks.
        /// </summary>
        private bool Completed
        {
            get { return _Completed; }
            set
            {
                if (gearItem != null)
                    gearItem.SetDisabled(value == false);

                _Completed = value;


                if (value)
                {
                    ExistUpgradable = false;
                    Purchsable = false;
                }
            }
        }

        /// <summary>
        /// If the gear item cannot be created, the method stops and no marks or state are set.
        /// </summary>
        public void Set(SponsorSetData setData, GearItemData collectionData)
        {
            this.setData = setData;
            gearData = collectionData;
            if (gearItem == null)
            {
                gearItem = GameObjectUtils.AttatchObject<UIGearItem>(transform, Prefab);
                if (gearItem == null)
                    return;

                gearSprites = gearItem.GetComponentsInChildren<UIWidget>();
            }

            gearItem.Set(collectionData);

            if (iconNew != null)
            {
                iconNew.Format(setData.SponsorId, setData.Grade, collectionData.itemID);
                iconNew.Refresh();
            }

            // The order matters: when an upgrade exists, ExistUpgradable turns the purchasable
            // mark back off.
            Purchsable = ShopService.IsSale(collectionData.itemID);
            ExistUpgradable = MaldivesInventory.Instance.IsExistUpgradable(collectionData.itemID);

            showEffect = Game.NotificationExtension.Sponsor.Exist(Game.NotificationExtension.Sponsor.Type.New, setData.SponsorId, setData.Grade, collectionData.itemID);

            // A new item stays disabled until its reveal effect plays, and Play sets the real
            // completed state.
            if (showEffect)
            {
                Completed = false;
            }
            else
            {
                UpdateComplete();
            }
        }

        /// <summary>
        /// An item counts as completed once it has been purchased; with no gear data it counts as
        /// not completed.
        /// </summary>
        private void UpdateComplete()
        {
            if (gearItem == null)
                return;

            bool completed = false;
            if(gearData != null)
                completed = MaldivesInventory.IsPurchasedItem(gearData.itemID);

            Completed = completed;
        }

        public void OnClickItem()
        {
            if (gearData == null)
                return;

            UIPopupShortcut.ShowGearDetailPopup(gearData.itemID,
                UIGearDetailPopup.FlowType.Sponsor);

            if (onClick != null)
                onClick(gameObject);
        }

        /// <summary>
        /// 1 while the reveal effect is still pending, 0 after it has played or when there is
        /// nothing to reveal.
        /// </summary>
        int IPlayable.Count
        {
            get { return showEffect ? 1 : 0; }
        }

        /// <summary>
        /// Stores the callback first, because OnEffectPlayFinished may run at once when the effect
        /// cannot be created. Completion is set when the effect starts, and the finish is reported
        /// after the duration through a DOTween delayed call.
        /// </summary>
        void IPlayable.Play(PlayableCallback finished)
        {
            onFinished = finished;

            EffectObject effectObject = EffectObject.Create(gameObject, effectPrefabName, effectPoolName);
            if (effectObject == null)
            {
                OnEffectPlayFinished();
                return;
            }

            float duration = effectDuration;
            if (duration == 0f)
                duration = effectObject.GetDuration();

            effectObject.Play();

            UpdateComplete();

            // Set delayed
            DOVirtual.DelayedCall(duration, OnEffectPlayFinished);
        }

        /// <summary>
        /// Clearing showEffect makes Count return 0, so the effect is not played again.
        /// </summary>
        private void OnEffectPlayFinished()
        {
            showEffect = false;

            if (onFinished != null)
                onFinished(this);
        }
    }
}
