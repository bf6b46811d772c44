using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using Prime31;
using Pelvedex.Store.Server;
using System;
using Evdebex.Bill;
using Evdebex.Shop;
using Evdebex.Xml;
using TelteRex.LitJson;
using TelteRex;
using Consts = TelteRex.Consts;

namespace Pelvedex.Store.Logic
{
	/// <summary>
	/// Goolge Play 에서 사용하는 Store Logic 모델
	/// </summary>
	public class StoreLogicAndroid : StoreLogicBase
	{
		/// <summary>
		/// Product ids whose server check failed and were then consumed; their consume-success
		/// event must not be reported as a completed purchase.
		/// </summary>
		HashSet<string> errorProductIds = new HashSet<string>();

		/// <summary>
		/// 구매 전에 미처리된 결제 아이템들을 보관하는 리스트
		/// </summary>
		List<GooglePurchase> pendingTransactions = new List<GooglePurchase>();

		/// <summary>
        /// 현재 Google Play와 연결 되었는지의 여부
        /// </summary>
        bool billingSupport { get; set; }

        /// <summary>
        /// True only when the inventory query was sent to fetch product info, so the success and
        /// failure handlers report the product list only in that case.
        /// </summary>
        bool didQueryInventoryForProductsInfo;
        /// <summary>
        /// Market id of the purchase now in progress; the inventory handler skips it so it is not
        /// also queued as a pending transaction.
        /// </summary>
        string purchasingProductId;

        /// <summary>
        /// 게임 진입시 Google Play 연결
        /// </summary>
        /// <param name="gameToken">GameToken.</param>
        public override void EnableLogic( string gameToken )
        {
            // Google Play와 연결되어 있지 않으면 다시 연결
            if (!this.billingSupport)
            {
                // Re-initialising is what later raises billingSupportedEvent or
                // billingNotSupportedEvent, which set billingSupport.
                GoogleIAB.init( string.Empty );
            }
        }

		/// <summary>
        /// Google Play로부터 아이템에 대한 정보를 요청
        /// </summary>
        /// <param name="productIds">Product identifiers.</param>
        protected override void RequestProductsInfo(List<string> productIds)
        {
            // Set before querying, because the query result arrives later through
            // queryInventorySucceededEvent, which reads this flag.
            didQueryInventoryForProductsInfo = true;
            // A null list becomes a null sku array rather than throwing.
            string[] skus = productIds != null ? productIds.ToArray() : null;
            this.QueryInventory(skus);
        }

		/// <summary>
        /// 구매 내역에 대한 정보를 조회
        /// </summary>
        /// <param name="skus">Skus.</param>
        void QueryInventory( string[] skus )
        {
            GoogleIAB.queryInventory( skus );
        }

        /// <summary>
        /// 아이템을 Google Play에서 구매
        /// </summary>
        /// <param name="gameToken">GameToken.</param>
        /// <param name="marketProductId">Market product identifier.</param>
        /// <param name="productIdx">Product index.</param>
        /// <param name="packagedId">Package ID.</param>
        public override void Purchase( string gameToken, string marketProductId, int productIdx, int packagedId )
        {
            // Recorded before the server call so an inventory refresh during the purchase does not
            // treat this product as pending.
            purchasingProductId = marketProductId;

            GetPurchaseIdRequest request = new GetPurchaseIdRequest();
            request.gameToken = gameToken;
            request.marketProductId = marketProductId;
            request.productIdx = productIdx;
            request.packageId = packagedId;

            ProductInfo productInfo = GetProductInfo(marketProductId);
            if (productInfo != null)
            {
                // Price and currency are sent only when the store already returned product info;
                // otherwise the request goes out without them.
                request.price = productInfo.priceValue;
                request.currencyCode = productInfo.priceCurrency;
            }

            this.iStoreServer.GetPurchaseId(
                request,
                (MaldivesResult result, JsonData ack) =>
                {
                    // A failed order-number request ends the purchase here, so the store purchase
                    // is never started.
                    if (result.isSuccess == false)
                    {
                        this.OnPurchaseResult(result, marketProductId);
                        return;
                    }

                    // The server order number travels as the developer payload, and
                    // PurchaseStep3Impl reads it back from purchase.developerPayload as a long.
                    long purchaseId = (long)ack["ORDER_SEQ"];

                    GoogleIAB.purchaseProduct( marketProductId, purchaseId.ToString() );
                }
            );
        }

        private void OnApplicationPause(bool pause)
        {
            // Only on resume; an inventory refresh here picks up purchases finished outside the
            // app.
            if (pause == false)
            {
                //await 상태일 때만 처리
                switch( this.State )
                {
                    case eStoreLogicState.Ready:
                        // Only when the product list is known, since the query needs its skus.
                        if (products != null && products.Count > 0)
                        {
                            string[] skus = products.Keys.ToArray<string>();

                            // Cleared so this refresh only refills pendingTransactions and does
                            // not raise onRequestProductsInfo again.
                            didQueryInventoryForProductsInfo = false;
                            this.QueryInventory(skus);
                        }
                    break;
                }
            }
        }

        #region Unity MonoBehaviour

        /// <summary>
        /// Google IAB에 Event 등록
        /// </summary>
        void Awake()
        {
            // Listen to all events
            GoogleIABManager.billingSupportedEvent += GoogleIABManager_billingSupportedEvent;
            GoogleIABManager.billingNotSupportedEvent += GoogleIABManager_billingNotSupportedEvent;
            GoogleIABManager.queryInventorySucceededEvent += GoogleIABManager_queryInventorySucceededEvent;
            GoogleIABManager.queryInventoryFailedEvent += GoogleIABManager_queryInventoryFailedEvent;
            GoogleIABManager.purchaseCompleteAwaitingVerificationEvent += GoogleIABManager_purchaseCompleteAwaitingVerificationEvent;
            GoogleIABManager.purchaseSucceededEvent += GoogleIABManager_purchaseSucceededEvent;
            GoogleIABManager.purchaseFailedEvent += GoogleIABManager_purchaseFailedEvent;
            GoogleIABManager.consumePurchaseSucceededEvent += GoogleIABManager_consumePurchaseSucceededEvent;
            GoogleIABManager.consumePurchaseFailedEvent += GoogleIABManager_consumePurchaseFailedEvent;

            // Handlers are attached before init so billingSupportedEvent cannot fire before anyone
            // is listening.
            GoogleIAB.init( string.Empty );

            // Signatures are not checked on the device; the receipt and signature are sent to the
            // server in PurchaseStep3Impl instead.
            GoogleIAB.setAutoVerifySignatures( false );
        }

        /// <summary>
        /// 게임 종료시 Google Play 연결 해제
        /// </summary>
        void OnDestroy()
        {
            // Unbinds before detaching the handlers; each += in Awake needs a matching -= here, or
            // the static events keep calling a destroyed object.
            GoogleIAB.unbindService();

            // Remove all event handlers
            GoogleIABManager.billingSupportedEvent -= GoogleIABManager_billingSupportedEvent;
            GoogleIABManager.billingNotSupportedEvent -= GoogleIABManager_billingNotSupportedEvent;
            GoogleIABManager.queryInventorySucceededEvent -= GoogleIABManager_queryInventorySucceededEvent;
            GoogleIABManager.queryInventoryFailedEvent -= GoogleIABManager_queryInventoryFailedEvent;
            GoogleIABManager.purchaseCompleteAwaitingVerificationEvent -= GoogleIABManager_purchaseCompleteAwaitingVerificationEvent;
            GoogleIABManager.purchaseSucceededEvent -= GoogleIABManager_purchaseSucceededEvent;
            GoogleIABManager.purchaseFailedEvent -= GoogleIABManager_purchaseFailedEvent;
            GoogleIABManager.consumePurchaseSucceededEvent -= GoogleIABManager_consumePurchaseSucceededEvent;
            GoogleIABManager.consumePurchaseFailedEvent -= GoogleIABManager_consumePurchaseFailedEvent;
        }

        #endregion

        #region StoreLogicBase override

        protected override void OnPurchaseResult(MaldivesResult result, string productId)
        {
            switch (this.State)
            {
                case eStoreLogicState.Purchase:
                    // Clears the in-progress id before the base class moves the state from
                    // Purchase back to Ready, which happens in base.OnPurchaseResult.
                    this.purchasingProductId = null;
                    break;
            }

            base.OnPurchaseResult(result, productId);
        }

        #endregion

        #region GoogleIAB

        /// <summary>
        /// Google Play 연결 성공
        /// </summary>
        void GoogleIABManager_billingSupportedEvent()
        {
            this.billingSupport = true;
        }

        /// <summary>
        /// Google Play 연결 실패
        /// </summary>
        void GoogleIABManager_billingNotSupportedEvent(string error)
        {
            this.billingSupport = false;
        }

        /// <summary>
        /// 구매 내역 조회 성공
        /// </summary>
        void GoogleIABManager_queryInventorySucceededEvent(List<GooglePurchase> purchases, List<GoogleSkuInfo> skus)
        {
            if (this.didQueryInventoryForProductsInfo)
            {
                if (skus != null && skus.Count > 0)
                {
                    foreach (GoogleSkuInfo sku in skus)
                    {
                        ProductInfo product = new ProductInfo(sku);
                        // Entries are keyed by market product id, so a later query overwrites
                        // existing entries rather than adding duplicates.
                        products[product.marketProductId] = product;
                    }
                }

                OnRequestProductsInfoFinished();
            }

            // Rebuilt from scratch on every successful query, so the list only holds what the
            // store reports as still owned.
            this.pendingTransactions.Clear();

            if (purchases != null && purchases.Count > 0)
            {
                foreach (GooglePurchase purchase in purchases)
                {
                    // The purchase now in progress is finished by its own success event, so it is
                    // skipped here to avoid sending it twice.
                    if(purchase.productId == this.purchasingProductId)
                    {
                        continue;
                    }

                    this.pendingTransactions.Add( purchase );
                }
            }
        }

        /// <summary>
        /// 구매 내역 조회 실패
        /// </summary>
        void GoogleIABManager_queryInventoryFailedEvent(string error)
		{
            if (this.didQueryInventoryForProductsInfo)
            {
                OnRequestProductsInfoFinished(error);
            }
        }

        /// <summary>
        /// 결제 확인 전 거치는 처리
        /// </summary>
        void GoogleIABManager_purchaseCompleteAwaitingVerificationEvent(string purchaseData, string signature)
        {
        }
		
		/// <summary>
		/// 소모성 상품 결제 성공시 Event
		/// </summary>
		void GoogleIABManager_purchaseSucceededEvent(GooglePurchase purchase)
		{
            PurchaseStep3Impl(purchase);
		}

        void PurchaseStep3Impl(GooglePurchase purchase)
        {
            // Every market id bought must exist in InAppPurchaseTable; table is dereferenced right
            // away without a null check.
            InAppPurchaseData table = InAppPurchaseTable.Instance.Get(purchase.productId);

            PurchaseRequestParam param = new PurchaseRequestParam();
            param.productMarketId = purchase.productId;		//실제 마켓에 등록된 product ID
            param.productId = table.ProductID;				//서버에서 관리중인 SERVER_PRODUCTS 테이블의 ID 값
            // Throws if the payload is not a number, for example on a purchase not started through
            // Purchase.
            param.purchaseId = Convert.ToInt64(purchase.developerPayload);
            param.receipt = purchase.originalJson;
            param.signature = purchase.signature;
            
            this.iStoreServer.Purchase(param, (MaldivesResult result, JsonData ack) =>
            {
                if (result.isSuccess == false)
                {
                    // The error is reported first; the id is then added to errorProductIds so the
                    // consume that follows does not also report success.
                    this.OnPurchaseResult(result, purchase.productId);

                    this.errorProductIds.Add( purchase.productId );

                    if( this.NeedConsumeOnPurchaseError(result) == true )
                        GoogleIAB.consumeProduct( purchase.productId );
                }
                else
                {
                    // Consumed only after the server accepts the receipt; the consume-success
                    // handler then reports the purchase result.
                    GoogleIAB.consumeProduct( purchase.productId );
                }
            });
        }

        bool NeedConsumeOnPurchaseError( MaldivesResult result )
        {
            return true;
        }
		
		/// <summary>
		/// 소모성 상품 결제 실패시 Event
		/// </summary>
		void GoogleIABManager_purchaseFailedEvent( string error, int response )
        {
            MaldivesResult result = null;
            // Store response codes map to client error codes; every unlisted code becomes the
            // generic connection error.
            switch( response )
            {
                case -1005:
                    result = MaldivesResult.CreateError(Consts.ClientErrorResultCode.InAppPurchaseCancel, error);
                    break;
                case -1002:
                    result = MaldivesResult.CreateError( Consts.ClientErrorResultCode.GoogleIabConnectingError_GPM1002, error );
                    break;
                case 7:
                    result = MaldivesResult.CreateError( Consts.ClientErrorResultCode.GoogleIabConnectingError_GP7, error );
                    break;
                default:
                    result = MaldivesResult.CreateError(Consts.ClientErrorResultCode.GoogleIabConnectingError, error);
                    break;
            }

            JsonData data = new JsonData();
            // The raw store response code is attached so callers can tell the cases apart.
            data.AddObject("ERROR_CODE", response );
            result.SetData(data);

            this.OnPurchaseResult(result, null);
        }

        /// <summary>
        /// 결제 성공에 대해서 서버 처리가 완료된 후 Google Play에서 삭제된 경우
        /// </summary>
        void GoogleIABManager_consumePurchaseSucceededEvent(GooglePurchase purchase)
        {
            // 서버 처리가 실패해서 소비를 하고 실패를 처리하고 다시 구매 요청을 한 경우 임시로 보관해둔 리스트에서 아이템을 제거해줘야 주기적으로 빌링 시스템을 connect 해도 취소 못한 결제건이 pending 되지 않음.
            if (errorProductIds.Contains(purchase.productId))
            {
                // A consume after a server error finishes quietly; the error was already reported
                // in PurchaseStep3Impl.
                errorProductIds.Remove(purchase.productId);
            }
            else
            {
                // Normal path: reporting success here, after the consume, is the moment the
                // purchase counts as done.
                MaldivesResult result = MaldivesResult.CreateSuccess();

                JsonData data = new JsonData();
                data.AddObject("INAPP_ID", purchase.productId);

                result.SetData(data);

                this.OnPurchaseResult(result, purchase.productId);
            }
        }

        /// <summary>
        /// 결제 성공에 대해서 서버 처리가 완료된 후 Google Play에서 삭제가 실패 된 경우
        /// </summary>
        void GoogleIABManager_consumePurchaseFailedEvent(string error)
        {
            MaldivesResult result = MaldivesResult.CreateError( Consts.ClientErrorResultCode.GoogleIabConnectingError, error );

            this.OnPurchaseResult(result, null);
        }

        #endregion

        #region StoreLogicBase override

        /// <summary>
        /// 결제 처리 되지 않은 아이템을 모두 처리 및 소모
        /// </summary>
        public override void RestorePenidngPurchasedItem()
        {
            // Restore state makes each OnPurchaseResult count down restoringProducts instead of
            // ending a single purchase.
            this.State = eStoreLogicState.Restore;
            this.restoringProducts.Clear();

            // 처리되지 않은 결제 아이템을 서버에 다시 요청
            foreach (GooglePurchase pendingPurchase in this.pendingTransactions)
            {
                // The id is added before the server call, so the count covers every pending item
                // even if a reply returns at once.
                this.restoringProducts.Add( pendingPurchase.productId );

                PurchaseStep3Impl(pendingPurchase);
            }
        }

        /// <summary>
        /// 결제 처리 되지 않은 아이템이 있는지 체크
        /// </summary>
        /// <returns></returns>
        public override bool NeedRestorePendingPurchasedItem()
        {
            // Only filled by the last successful inventory query; it stays empty until one has
            // run.
            return this.pendingTransactions != null && this.pendingTransactions.Count > 0;
        }

        #endregion
    }
}
