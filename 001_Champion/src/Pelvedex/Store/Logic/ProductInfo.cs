/*
 * Plain store product record, built empty or from a Google SKU. priceValue comes from micros, for
 * example 1990000 / 1,000,000 gives "1.99". The float division and the "0.00" format round to two
 * decimals and use the current culture's separator. ToString leaves out priceValue.
 */
using TelteRex.LitJson;
using Evdebex.Xml;

namespace Pelvedex.Store.Logic {
    public class ProductInfo
    {
        public string marketProductId;
        public string title;
        public string description;
        public string price;
        public string priceValue;
        public string priceCurrency;

        public ProductInfo()
        {
        }

        public ProductInfo(Prime31.GoogleSkuInfo sku)
        {
            marketProductId = sku.productId;
            title = sku.title;
            description = sku.description;
            price = sku.price;
            priceValue = (sku.priceAmountMicros/1000000f).ToString("0.00");
            priceCurrency = sku.priceCurrencyCode;
        }

        public override string ToString()
        {
            return string.Format("[ProductInfo: marketProductId={0}, title={1}, description={2}, price={3}, priceCurrency={4}]", 
                                 marketProductId, title, description, price, priceCurrency);
        }
    }
}
