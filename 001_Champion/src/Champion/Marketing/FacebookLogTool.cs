/*
 * Sends purchase events to the Facebook SDK. Awake initialises the SDK if needed and activates the
 * app. UserAction ignores every action except Purchase, and when the SDK is not yet initialised it
 * defers LogPurchase to the FB.Init callback.
 */
using System.Collections.Generic;
using Facebook.Unity;

namespace Champion.Marketing
{
    public class FacebookLogTool : MarketingBase
    {
        private void Awake()
        {
            if (!FB.IsInitialized)
            {
                // Initialize the Facebook SDK
                FB.Init(() =>
                {
                    FB.ActivateApp();
                });
            }
        }

        public override void UserAction(ActionName actionName, params object[] args)
        {
            if (actionName != ActionName.Purchase)
                return;

            if (!FB.IsInitialized)
            {
                // Initialize the Facebook SDK
                FB.Init(() =>
                {
                    LogPurchase(args);
                });
            }
            else
            {
                LogPurchase(args);
            }
        }

        private void LogPurchase(params object[] args)
        {
            if (!FB.IsInitialized)
                return;
            
            // Args are read by position: [0] product id as fb_content_id, [1] float price, [2]
            // currency, and an optional [3] product name as fb_description. With fewer than three
            // args nothing is logged.
            if (args == null || args.Length < 3)
                return;

            string productId = (string)args[0];
            float price = (float)args[1];
            string currency = (string)args[2];
            var parameters = new Dictionary<string, object>();
            parameters.Add("fb_content_id", productId);
            if (args.Length >= 4)
            {
                string productName = (string)args[3];
                parameters.Add("fb_description", productName);
            }

            FB.ActivateApp();
            FB.LogPurchase(price, currency, parameters);
        }

        public override bool IsValidAction(ActionName actionName) { return actionName == ActionName.Purchase; }
    }
}
