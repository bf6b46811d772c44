/*
 * Lists time-limited CRM shop offers with a countdown to the soonest deadline. OnCreate builds one
 * product slot per offer, marks each offer's notification, subscribes to purchase success and
 * starts two coroutines, which OnClose stops. UpdateTopTime chooses firstItem, the unexpired offer
 * with the earliest expiry, and moves on to the next one when it runs out. UpdateProductsTime
 * reads firstItem every second to redraw the deadline label, and it also ticks each slot's own
 * timer.
 */
using Champion.Game;
using Champion.SceneManagement;
using Evdebex.Shop;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Champion.UI
{
    public class UICountDownShopAlarmPopup : UIPopupActivity
    {
        [SerializeField]
        private UIScrollView scrollView;

        [SerializeField]
        private SimpleRenderTexture render;

        [SerializeField]
        private UITable table;

        /// <summary>
        /// Taken from the "ITEMS" intent value. If it is missing or no table is set, OnCreate
        /// returns before building slots or starting any timer.
        /// </summary>
        private List<CRMConditionInfo> items;

        private List<UIShopProductBase> products;

        [SerializeField]
        private UILabelHelper deadlineTime;

        /// <summary>
        /// Holds the offers still unexpired when UpdateTopTime starts; each is removed as it
        /// lapses.
        /// </summary>
        private List<CRMConditionInfo> NotExpiredItemList = new List<CRMConditionInfo>();

        /// <summary>
        /// Set when a purchase succeeds for a product whose CRM info is flagged as bought.
        /// </summary>
        private bool purchased;

        private CRMConditionInfo firstItem;

        public override void OnCreate(Intent context)
        {
            purchased = false;

            if (context != null && context.Contains("ITEMS"))
            {
                items = context.GetValue<List<CRMConditionInfo>>("ITEMS");
            }

            if (items == null || table == null)
                return;

            products = new List<UIShopProductBase>();

            SetRenderTexture();

            var itemsByTime = items.OrderBy(t => t.expired_date);
            // LINQ OrderBy is stable, so this second sort puts unexpired offers before expired
            // ones and keeps each group in expiry-date order.
            var itemsSortedByTime = itemsByTime.OrderBy(MarlboroExtension.IsExpired);

            foreach (var item in itemsSortedByTime)
            {
                var shopData = ShopPurchaseTable.Instance.GetPurchaseData(item.crm_id);

                UIShopProductBase uiProduct = UIShopProductBase.CreateSlot(table.gameObject, shopData.productID, ShopCategory.CRM);
                if (uiProduct != null)
                {
                    uiProduct.Refresh();
                    products.Add(uiProduct);
                }

                NotificationExtension.CRM.Set(item.crm_id);
            }

            table.repositionNow = true;
            GameManagerComponent<TelteRex.MaldivesPurchase>.instance.PurchaseSucceeded += OnPurchaseSucceeded;

            // Placeholder shown until UpdateTopTime picks the first offer.
            deadlineTime.DoRefresh("---");

            StartCoroutine("UpdateProductsTime");
            StartCoroutine("UpdateTopTime");
        }

        private void SetRenderTexture()
        {
            render.Attach();
            render.PlayAnimation("Willie_Deadline01");
        }

        private void OnPurchaseSucceeded(int productId)
        {
            CRMConditionInfo crmInfo = MonoSingleton<PCDataManager>.instance.GetCrmInfo(productId);

            if (crmInfo != null && crmInfo.buy)
            {
                LogManager.instance.UserAction(LogBase.ActionName.DEADLINE_POPUP_BUY, productId.ToString());

                purchased = true;
            }
        }
        
        public override void OnClose()
        {
            if (GameManagerComponent<TelteRex.MaldivesPurchase>.available)
                GameManagerComponent<TelteRex.MaldivesPurchase>.instance.PurchaseSucceeded -= OnPurchaseSucceeded;

            StopCoroutine("UpdateProductsTime");
            StopCoroutine("UpdateTopTime");
        }

        private IEnumerator UpdateProductsTime()
        {
            while (true)
            {
                // Runs once a second, so each slot's timer and the top label advance together.
                for (int zz = 0; zz < products.Count; zz++)
                {
                    products[zz].UpdateTime();
                }
                
                if (firstItem != null)
                {
                    var left = firstItem.expired_date - TelteRex.Util.CommonUtil.UTCNow;
                    deadlineTime.DoRefresh(left.ToString(2));
                }

                yield return YieldInstructionCache.WaitForSeconds(1f);
            }
        }

        private IEnumerator UpdateTopTime()
        {
            foreach (var item in items.Where(t => !t.IsExpired()))
            {
                NotExpiredItemList.Add(item);
            }

            while (true)
            {
                // On the first pass firstItem is null, so the wait ends at once and the earliest
                // offer is picked. Example: with offers due in 10 s and 60 s, the label counts
                // down the 10 s offer, then switches to the 60 s one, and after that expires the
                // loop exits and shows "---".
                yield return new WaitUntil(() =>
                {
                    return firstItem == null || firstItem.IsExpired() == true;
                });
                
                if (firstItem != null && firstItem.IsExpired())
                {
                    NotExpiredItemList.Remove(firstItem);
                }

                if (NotExpiredItemList.Count > 0)
                {
                    firstItem = NotExpiredItemList.OrderBy(t => t.expired_date).First();
                    var left = firstItem.expired_date - TelteRex.Util.CommonUtil.UTCNow;
                    deadlineTime.DoRefresh(left.ToString(2));
                }
                else
                {
                    break;
                }
            }

            deadlineTime.DoRefresh("---");
            NotExpiredItemList.Clear();
            firstItem = null;
        }

        /// <summary>
        /// Orders CRM slots so sold-out ones go after the rest, and otherwise an earlier
        /// expiredTime comes first.
        /// </summary>
        private int Comparer(Transform t1, Transform t2)
        {
            var productT1 = t1.GetComponent<UIShopProductCRM>();
            var productT2 = t2.GetComponent<UIShopProductCRM>();

            if (productT1.isSoldOut == true)
                return 1;

            if (productT2.isSoldOut == true)
                return -1;

            if (productT1.expiredTime > productT2.expiredTime)
            {
                return 1;
            }
            else
            {
                return -1;
            }
        }
    }
}
