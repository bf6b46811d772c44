/*
 * Handles the iOS side of store purchases by keeping one saved server order number per market
 * product id. Purchase first reads that saved value; if one exists, it asks the server to cancel
 * that order, deletes the saved value and calls itself again. With nothing saved, it sends the
 * product, package and any cached price and currency to the server to get an order number and
 * saves it under the product id. StoreKit failure and cancel handlers turn their error text into
 * failed results and report them through the base OnPurchaseResult.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using TelteRex;
using Consts = TelteRex.Consts;
using TelteRex.LitJson;
using TelteRex.Util;
using Pelvedex.Store.Server;
using Evdebex.Xml;

namespace Pelvedex.Store.Logic
{
    public class StoreLogiciOS : StoreLogicBase, IStoreLogic
    {
        HashSet<string> errorProductIds = new HashSet<string>();

        string getBase64EncodedReceipt()
        {
            string receiptData64 = null;

            return receiptData64;
        }

        #region Unity MonoBehaviour

        void Awake()
        {
        }

        public override void EnableLogic(string gameToken)
        {
        }

        void OnEnable()
        {
        }

        void OnDisable()
        {
        }

        #endregion

        protected override void RequestProductsInfo(List<string> productIds)
        {
            string[] productNames = productIds.ToArray();
        }

        public override void Purchase(string gameToken, string marketProductId, int productIdx, int packagedId)
        {
            // "not found" is the fallback, so any other value means an order number was saved by
            // an earlier call for this product id.
            string purchaseId =CommonUtil.GetString(marketProductId, "not found");
            if (purchaseId != "not found")
            {
                Evdebex.Bill.PurchaseRequestParam purchaseParam = new Evdebex.Bill.PurchaseRequestParam();
                purchaseParam.purchaseId = Convert.ToInt32( purchaseId );

                // The earlier order is cancelled on the server before a new order number is
                // requested, so a product never has two saved order numbers at once.
                this.iStoreServer.PurchaseCancel(
                    purchaseParam,
                    (MaldivesResult result, JsonData ack) =>
                    {
                        if (result.isSuccess == true)
                        {
                            CommonUtil.DeleteKey(marketProductId);

                            // With the key deleted, this call reads "not found" again and takes
                            // the request branch, so the recursion runs only one level deep.
                            Purchase(gameToken, marketProductId, productIdx, packagedId);
                        }
                        else
                        {
                            UIPopupShortcut.CreateServerRequestFailed(result, null, 0);
                        }
                    }
                );
            }
            else
            {
                GetPurchaseIdRequest request = new GetPurchaseIdRequest();
                request.gameToken = gameToken;
                request.marketProductId = marketProductId;
                request.productIdx = productIdx;
                request.packageId = packagedId;

                ProductInfo productInfo = GetProductInfo(marketProductId);
                if (productInfo != null)
                {
                    request.price = productInfo.priceValue;
                    request.currencyCode = productInfo.priceCurrency;
                }

                this.iStoreServer.GetPurchaseId(
                    request,
                    (MaldivesResult result, JsonData ack) =>
                    {
                        // A refused request is reported as a purchase result for this product, and
                        // nothing is saved.
                        if (result.isSuccess == false)
                        {
                            this.OnPurchaseResult(result, marketProductId);
                            return;
                        }

                        long orderSeq = (long)ack["ORDER_SEQ"];

                        // The order number is saved as text under the market product id, which is
                        // the value the lookup at the top of Purchase reads back.
                        CommonUtil.SetString(marketProductId, orderSeq.ToString());
                    }
                );
            }
        }

        public override bool NeedRestorePendingPurchasedItem()
        {
            // Returning false means callers never start the base class restore flow for this
            // store.
            return false;
        }

        public override void RestorePenidngPurchasedItem()
        {
        }

        #region handleDelegate

        void StoreKitManager_purchaseFailedEvent(string error)
        {
            // No product id is passed, so listeners get a failed result with a null product id.
            MaldivesResult result = MaldivesResult.CreateError(Consts.ClientErrorResultCode.InAppPurchaseError, error);

            this.OnPurchaseResult(result, null);
        }

        void StoreKitManager_purchaseCancelledEvent(string error)
        {
            MaldivesResult result = MaldivesResult.CreateError(Consts.ClientErrorResultCode.InAppPurchaseCancel, error);

            this.OnPurchaseResult(result, null);
        }

        void StoreKitManager_restoreTransactionsFailedEvent(string error)
        {
        }

        void StoreKitManager_restoreTransactionsFinishedEvent()
        {
        }

        #endregion
    }
}
