using System.Collections.Generic;
using Evdebex.GameItem;
using Evdebex.Clan;

namespace TelteRex
{
	public class MaldivesGameShop : MaldivesBase<MaldivesGameShop>
	{
		Dictionary<int, GameShopProduct>	_products = null;
		
		public override bool isLoaded
		{
			get{ return _products != null; }
			protected set{ base.isLoaded = value; }
		}

		public override void Init (Intent it)
		{
#if UNITY_EDITOR || UNITY_STANDALONE_WIN
			_products = new Dictionary<int, GameShopProduct>();
#else
			if( it.Contains("SHOP_PRODUCT") )
			{
                // 서버 데이터 파싱 받은걸 MaldivesGameShop 내부 변수에 저장 하는 부분!
                // assgin server data
				var products = it["SHOP_PRODUCT"] as List<GameShopProduct>;
				_products = new Dictionary<int, GameShopProduct>();
				if( products != null && 0 < products.Count )
				{
					for( int index = 0; index < products.Count; ++index )
					{
						GameShopProduct item = products[index];
						_products[item.ProductID] = item;
					}
				}
			}
			else
			{
				// issue get-request
				LoadGameShopProducts( (int)Evdebex.GameItem.GameShopProductType.PRODUCT_GROUP_LOBBY, null );
			}
#endif
			
			base.Init (it);
		}

		public bool IsExistProduct( int productID )
		{
			return FindProduct( productID ) != null;
		}

		public GameShopProduct FindProduct( int productID )
		{
			GameShopProduct item = null;
			if( _products != null )
			{
				_products.TryGetValue( productID, out item );
			}
			return item;
		}

        // 서버 데이터 요청 하고 받아오는 부분! 
		public void LoadGameItemInfo( OnActionResult onLoad )
		{
			if (isBusy){
				return;
			}
			isBusy = true;
			
			// issue get-request
			GameItemService.RequestDownloadGameItemInfo( (result, items) => {
				isBusy = false;
				if( onLoad != null ){
					onLoad( result );
				}
			});
		}
		
		public void LoadGameShopProducts( int productGroup, OnActionResult onLoad )
		{
			if (isBusy){
				return;
			}
			isBusy = true;
			
			// issue get-request
			GameItemService.RequestDownloadGameshopProduct( productGroup, (result, products) => {
				if(result.isSuccess) {
					if( _products == null ){
						_products = new Dictionary<int, GameShopProduct>();
					}
					if( products != null ){
						for( int index = 0; index < products.Count; ++index ){
							GameShopProduct item = products[index];
							_products[item.ProductID] = item;
						}
					}
				}
				
				if( onLoad != null ){
					onLoad( result );
				}
				isBusy = false;
			});				
		}

		public void PurchaseGameShopProduct( int productId, OnPurchaseResult onPurchase )
		{
			if (isBusy){
				return;
			}
			isBusy = true;

			// issue cash-purchase
			GameItemService.RequestPurchaseGameshopProduct( productId, 
				(result, inven, resultblackGold/*블랙골드 사용 실패 했을 경우값이 있음*/, clanExpInfo/*소속원이 용사의 무덤 패치 전에서 테만타이르 구매했을때 클랜 경험치 변경값*/) =>{
				isBusy = false;
				
				if( onPurchase != null ){
					onPurchase( result, inven, resultblackGold, clanExpInfo );
				}
			});				
		}

		public void ConsumeGameItem( long itemSn, int consumeCount, OnConsumeResult onConsume )
		{
			if (isBusy){
				return;
			}
			
			isBusy = true;
			// issue use request
			GameItemService.RequestConsumeGameItem( itemSn, consumeCount, (result, inven) => {
				isBusy = false;
				
				if( onConsume != null ){
					onConsume( result, inven );
				}
			});
		}

        #region[Redmine_ID_Num:498835]
		public void UseGameItemByCash( int productId, int consumeCount, OnConsumeResult resultCallback )
		{
			if (isBusy){
				return;
			}
			
			isBusy = true;
			// issue use request
			GameItemService.RequestUseItemByCash( productId, consumeCount, (result, inven) => {
				isBusy = false;
				
				if( resultCallback != null ){
					resultCallback( result, inven );
				}
			});
		}
        #endregion

		#region[Redmine_ID_Num:552328]

		public void ExchangeGoldByCash( int gold, OnExchangeResult onResult )
		{
			if (isBusy){
				return;
			}
			isBusy = true;
			
			// issue request
			GameItemService.RequestExchangeGoldByCash( gold, (result) =>{
				isBusy = false;
				
				if( onResult != null ){
					onResult( result );
				}
			});
		}
		#endregion

		public delegate void OnConsumeResult( MaldivesResult result, InventoryItem item );
		public delegate void OnExchangeResult( MaldivesResult result );

		public delegate void OnPurchaseResult( MaldivesResult result, InventoryItem inven, long? blackGold/*블랙골드 사용 실패 했을 경우값이 있음*/, ClanExpChangeInfo clanExpInfo/*소속원이 용사의 무덤 패치 전에서 테만타이르 구매했을때 클랜 경험치 변경값*/ );
    }
}
