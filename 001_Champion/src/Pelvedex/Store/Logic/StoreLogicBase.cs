using System.Collections.Generic;
using Pelvedex.Store.Server;
using TelteRex;
using TelteRex.LitJson;
using UnityEngine;

namespace Pelvedex.Store.Logic
{
    /// <summary>
    /// 마켓별로 상이한 기능을 캡슐화 한 클래스
    /// </summary>
    public abstract class StoreLogicBase : MonoBehaviour, IStoreLogic
    {
        /// <summary>
        /// 구매 기능을 담당하는 Server 객체
        /// </summary>
        public IStoreServer iStoreServer { get; set; }

        /// <summary>
        /// 아이템 정보
        /// </summary>
        protected Dictionary<string, ProductInfo> products = new Dictionary<string, ProductInfo>();

        /// <summary>
        /// 복원중인 상품 리스트
        /// </summary>
        protected List<string> restoringProducts = new List<string>();

        /// <summary>
        /// 현재의 기능의 상태
        /// </summary>
        public eStoreLogicState State { get; protected set; }

        /// <summary>
        /// 게임 진입시 마켓 연결
        /// </summary>
        /// <param name="gameToken">GameToken.</param>
        public abstract void EnableLogic(string gameToken);

        #region RequestProductsInfo

        /// <summary>
        /// 아이템 정보 요청시 이벤트
        /// </summary>
        public event RequestProductsInfoFunc onRequestProductsInfo;

        /// <summary>
        /// 아이템 id로 Product 정보를 가져옴
        /// </summary>
        /// <param name="productId">제품 ID</param>
        /// <returns></returns>
        public ProductInfo GetProductInfo(string productId)
        {
            ProductInfo productInfo = null;

            // Null or empty ids return null instead of throwing in TryGetValue.
            if (this.products != null && string.IsNullOrEmpty(productId) == false)
                this.products.TryGetValue(productId, out productInfo);

            return productInfo;
        }

        /// <summary>
        /// 아이템 리스트 정보가 있는지의 여부
        /// </summary>
        protected virtual bool NeedToFetchProductsInfo()
        {
            // Any cached product makes the list count as loaded; it stays that way until Clear is
            // called.
            return this.products == null || this.products.Count == 0;
        }

        /// <summary>
        /// 아이템 정보를 요청
        /// </summary>
        public void RequestProductsInfo()
        {
            if (this.iStoreServer == null)
            {
                // Without a server object, listeners get an error instead of waiting for a reply
                // that never comes.
                this.OnRequestProductsInfoFinished("No Store Logic");
                return;
            }

            if (this.NeedToFetchProductsInfo() == false)
            {
                if (this.onRequestProductsInfo != null)
                    this.onRequestProductsInfo(null);
                return;
            }

            this.iStoreServer.GetProducts(
                (bool ok, GetProductsResponse res) =>
                {
                    if (ok == true)
                    {
                        List<string> productIds = new List<string>();

                        if (res.serverProductInfoList != null)
                        {
                            foreach (Evdebex.Shop.InAppPurchaseData data in res.serverProductInfoList)
                            {
                                // Only products with an id for the current market are asked about
                                // at the store; the others are dropped.
                                string marketProductId = data.GetMarketProductId(Champion.Util.Configuration.Market);
                                if (string.IsNullOrEmpty(marketProductId) == false)
                                {
                                    productIds.Add(marketProductId);
                                }
                            }
                        }
                        // Calls the market-specific overload, which fetches prices from the store
                        // and finishes through OnRequestProductsInfoFinished.
                        this.RequestProductsInfo(productIds);
                    }
                    else
                    {
                        this.OnRequestProductsInfoFinished("Failed to Get Products Info from Server");
                    }
                });
        }

        /// <summary>
        /// 마켓으로 부터 아이템 정보를 요청
        /// </summary>
        /// <param name="productIds">제품 아이디</param>
        protected abstract void RequestProductsInfo(List<string> productIds);

        /// <summary>
        /// 수신한 아이템 정보를 추가
        /// </summary>
        /// <param name="newProduct">새로운 상품정보</param>
        public void Add(ProductInfo newProduct)
        {
            if (this.products != null && newProduct != null)
                this.products[newProduct.marketProductId] = newProduct;
        }

        /// <summary>
        /// 아이템 구매 요청
        /// </summary>
        /// <param name="marketProductId">Market product identifier.</param>
        /// <param name="productIdx">Product index.</param>
        /// <param name="packageId">Package ID.</param>
        public abstract void Purchase(string gameToken, string marketProductId, int productIdx, int packageId);

        /// <summary>
        /// 아이템 정보 요청을 마쳤을 때의 이벤트
        /// </summary>
        /// <param name="error">에러의 내용</param>
        protected virtual void OnRequestProductsInfoFinished(string error = null)
        {
            if (this.onRequestProductsInfo != null)
                this.onRequestProductsInfo(error);
        }

        /// <summary>
        /// 모든 아이템 정보를 제거
        /// </summary>
        public void Clear()
        {
            if (this.products != null)
                this.products.Clear();
        }

        #endregion

        #region PurchaseProduct

        /// <summary>
        /// 상품에 대한 구매 결과를 수신
        /// </summary>
        public event RequestPurchaseFunc onPurchase;

        /// <summary>
        /// 상품에 대한 구매 결과를 수신
        /// </summary>
        /// <param name="result">상품 구매결과</param>
        /// <param name="productId">제품 ID</param>
        protected virtual void OnPurchaseResult(MaldivesResult result, string productId)
        {
            // Listeners run before the state changes, so during their call State still shows
            // Purchase or Restore.
            if (this.onPurchase != null)
                this.onPurchase(result, productId);

            switch (this.State)
            {
                case eStoreLogicState.Purchase:
                    this.State = eStoreLogicState.Ready;
                    break;
                case eStoreLogicState.Restore:
                    // Success removes one id; any failure clears the whole list, ending the
                    // restore at the first error.
                    if (result.isSuccess == true)
                    {
                        this.restoringProducts.Remove(productId);
                    }
                    else
                    {
                        this.restoringProducts.Clear();
                    }
                    // onRestore fires once, with the last result, when no ids are left.
                    if (this.restoringProducts.Count == 0)
                    {
                        if (this.onRestore != null)
                            this.onRestore(result);
                        this.State = eStoreLogicState.Ready;
                    }
                    break;
                default:
                    break;
            }
        }

        #endregion

        #region RestorePendingPurchase

        /// <summary>
        /// 미처리된 상품이 있는지의 여부를 확인
        /// </summary>
        public abstract bool NeedRestorePendingPurchasedItem();

        /// <summary>
        /// 미처리된 상품을 복원
        /// </summary>
        public abstract void RestorePenidngPurchasedItem();

        /// <summary>
        /// 복원 상품에 대한 구매 결과를 수신
        /// </summary>
        public event RequestResultFunc onRestore;

        #endregion
    }
}
