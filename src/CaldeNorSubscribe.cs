/*
 * Holds the app's subscription flags and Play Store product settings, persists them in the
 * "CaldeNor.Prefs" shared preferences, and drives Google Play in-app billing. The constructor
 * loads the saved values. BillingSetup opens the billing connection; once it connects, it attaches
 * logging and purchase handlers and runs CheckSubscribed. CheckSubscribed fills _products, records
 * the indexes of the configured product IDs and scans owned subscriptions, and BuySubscription
 * depends on that list. A purchase goes through NewPurchase, which saves the flags and posts the
 * order to the account update URL. Owned subscriptions found while the account is not yet marked
 * subscribed are sent to UpdateToSubscribed, which can store a new registration key.
 */
using Android.Content;
using Android.OS;
using Android.Widget;
using Flurl.Http;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using Xamarin.InAppBilling;

namespace ElbeRel
{

    public class CaldeNorSubscribe
    {
        /// <summary>
        /// Null until BillingSetup runs; ServiceDisconnect and BuySubscription use it without a
        /// null check.
        /// </summary>
        public InAppBillingServiceConnection _serviceConnection;
        /// <summary>
        /// Filled by CheckSubscribed and stays null until that query returns a list.
        /// </summary>
        private IList<Product> _products;

        public bool isGoogleSubscribed { get; set; }
        public bool isAccountSubscribed { get; set; }
        public bool isAccountTrial { get; set; }
        public bool isAccountLimit { get; set; }
        public bool isTopicCreated { get; set; }

        public string play_store_monthly_product_id { get; set; }
        public string play_store_annual_product_id { get; set; }
        public int play_store_monthly_product_index { get; set; }
        public int play_store_annual_product_index { get; set; }

        /// <summary>
        /// Handed to InAppBillingServiceConnection in BillingSetup.
        /// </summary>
        string playStorePublicKey = "YOUR_PLAY_STORE_PUBLIC_KEY";

        public CaldeNorSubscribe()
        {
            // Missing keys fall back to false, an empty string or 0, so on a first run both
            // product indexes point at position 0.
            var prefs = Android.App.Application.Context.GetSharedPreferences("CaldeNor.Prefs", FileCreationMode.Private);
            var prefEditor = prefs.Edit();

            isAccountSubscribed = prefs.GetBoolean("isAccountSubscribed", false);
            isAccountTrial = prefs.GetBoolean("isAccountTrial", false);
            isAccountLimit = prefs.GetBoolean("isAccountLimit", false);
            isGoogleSubscribed = prefs.GetBoolean("isGoogleSubscribed", false);
            play_store_monthly_product_id = prefs.GetString("playStoreMonthlyProductID", "");
            play_store_annual_product_id = prefs.GetString("playStoreAnnualProductID", "");
            play_store_monthly_product_index = prefs.GetInt("playStoreMonthlyProductIndex", 0);
            play_store_annual_product_index = prefs.GetInt("playStoreAnnualProductIndex", 0);
        }

        public void BillingSetup(Android.App.Activity app)
        {
            _serviceConnection = new InAppBillingServiceConnection(app, playStorePublicKey);
            // Handlers are attached inside OnConnected, so they exist only after the billing
            // service has connected, and each connection adds its own set.
            _serviceConnection.OnConnected += async () =>
            {
                _serviceConnection.BillingHandler.OnGetProductsError += (responseCode, ownedItems) => {
                    MondoAndroidHelper.LogDebug("BillingHandler Error getting products");
                };
                _serviceConnection.BillingHandler.OnInvalidOwnedItemsBundleReturned += (ownedItems) => {
                    MondoAndroidHelper.LogDebug("BillingHandler Invalid owned items bundle returned");
                };
                _serviceConnection.BillingHandler.OnProductPurchasedError += (responseCode, sku) => {
                    MondoAndroidHelper.LogDebug("BillingHandler Error purchasing item " + sku);
                };
                _serviceConnection.BillingHandler.OnPurchaseConsumedError += (responseCode, token) => {
                    MondoAndroidHelper.LogDebug("BillingHandler Error consuming previous purchase");
                };
                _serviceConnection.BillingHandler.InAppBillingProcesingError += (message) => {
                    MondoAndroidHelper.LogDebug("BillingHandler In app billing processing error " + message);
                };

                // Forwards the order ID, purchase token and product ID of a completed purchase to
                // NewPurchase.
                _serviceConnection.BillingHandler.OnProductPurchased += (response, purchase, purchaseData, purchaseSignature) => {
                    MondoAndroidHelper.LogDebug("BillingHandler Product Purchased " + purchase.ProductId);

                    NewPurchase(purchase.OrderId, purchase.PurchaseToken, purchase.ProductId);
                 };

                //check the status of the user's subscriptions
                await CheckSubscribed();
            };

            // Connect only starts the connection; the OnConnected handler above, including
            // CheckSubscribed, runs later.
            _serviceConnection.Connect();
        }

        /// <summary>
        /// Uses the same keys the constructor reads and writes them all with a single Commit.
        /// </summary>
        public void SaveSubscribeState()
        {
            var prefs = Android.App.Application.Context.GetSharedPreferences("CaldeNor.Prefs", FileCreationMode.Private);
            var prefEditor = prefs.Edit();

            prefEditor.PutBoolean("isAccountSubscribed", isAccountSubscribed);
            prefEditor.PutBoolean("isAccountTrial", isAccountTrial);
            prefEditor.PutBoolean("isAccountLimit", isAccountLimit);
            prefEditor.PutBoolean("isGoogleSubscribed", isGoogleSubscribed);
            prefEditor.PutString("playStoreMonthlyProductID", play_store_monthly_product_id);
            prefEditor.PutString("playStoreAnnualProductID", play_store_annual_product_id);
            prefEditor.PutInt("playStoreMonthlyProductIndex", play_store_monthly_product_index);
            prefEditor.PutInt("playStoreAnnualProductIndex", play_store_annual_product_index);

            prefEditor.Commit();
        }

        /// <summary>
        /// Buys the entry at play_store_monthly_product_index in _products, so CheckSubscribed must
        /// have filled the list and that index must be inside it, or this throws.
        /// </summary>
        public void BuySubscription(int term)
        {
            MondoAndroidHelper.LogDebug("CaldeNorSubscribe BuySubscription " + _products[play_store_monthly_product_index].ProductId);
            _serviceConnection.BillingHandler.BuyProduct(_products[play_store_monthly_product_index]);
        }


        /// <summary>
        /// Local flags are set and saved before the server call, so they stay set whatever the post
        /// returns.
        /// </summary>
        public void NewPurchase(string orderID, string purchase_token, string product_id)
        {
            isGoogleSubscribed = true;
            isAccountSubscribed = true;
            isAccountTrial = false;
            SaveSubscribeState();

            CaldeNorApp app = (CaldeNorApp)Android.App.Application.Context;
            string url = Android.App.Application.Context.Resources.GetString(Resource.String.UserAccountUpdateURL);
            // Form-style body carrying the registration key, order ID, purchase token, product ID
            // and a fixed platform value.
            string post = "regKey= " + app.RegistrationKey + "&set_orderID=" + orderID + "&purchase_token=" + purchase_token + "&productID=" + product_id + "&platform=1";

            try
            {
                MondoHTTPRequest http = new MondoHTTPRequest();
                string response = http.SendHTTPPost(url, post);

                MondoAndroidHelper.LogDebug("URL:" + url);
                MondoAndroidHelper.LogDebug("Post:" + post);
                MondoAndroidHelper.LogDebug("Repsonse:" + response);

                // An empty reply is logged as a failure. A non-empty reply is parsed as
                // MondoRegistrationResult, and errorCode 0 counts as success. Either way the
                // outcome is only logged.
                if (!string.IsNullOrWhiteSpace(response))
                {
                    MondoRegistrationResult result = JsonConvert.DeserializeObject<MondoRegistrationResult>(response);
                    if (result.errorCode == 0)
                    {
                        MondoAndroidHelper.LogDebug("CaldeNorSubscribe.NewPurchase update successful");
                    }
                    else
                    {
                        MondoAndroidHelper.LogDebug("CaldeNorSubscribe.NewPurchase error processing update");
                    }
                }
                else
                {
                    MondoAndroidHelper.LogDebug("CaldeNorSubscribe.NewPurchase failed");
                }
            }
            catch (Exception ex)
            {
                // Network and JSON parse errors end up here and are logged without being rethrown.
                MondoAndroidHelper.LogException("CaldeNorSubscribe.NewPurchase", ex);
            }
        }

        /// <summary>
        /// Used to check the server for new purchases and to update the local client subscribe state
        /// </summary>
        public async Task CheckSubscribed()
        {
            MondoAndroidHelper.LogDebug("CheckSubscribed start");

            // The inventory query asks only for the monthly product ID.
            _products = await _serviceConnection.BillingHandler.QueryInventoryAsync(new List<string>() { play_store_monthly_product_id }, ItemType.Subscription);

            MondoAndroidHelper.LogDebug("_products fetched");

            // With no product list, owned purchases are not checked and _products stays null.
            if (_products == null)
            {
                return;
            }

            for (int i = 0; i < _products.Count; i++)
            {
                MondoAndroidHelper.LogDebug("found products " + _products[i].Title + " - " + _products[i].ProductId);
                // Example: if the list comes back as [annual, monthly] and both IDs are
                // configured, the monthly index becomes 1 and the annual index 0. The empty-string
                // guard stops an unset annual ID from matching.
                if (_products[i].ProductId == play_store_monthly_product_id)
                {
                    play_store_monthly_product_index = i;
                }
                else if (play_store_annual_product_id != "" && _products[i].ProductId == play_store_annual_product_id)
                {
                    play_store_annual_product_index = i;
                }
            }

            var purchases = _serviceConnection.BillingHandler.GetPurchases(ItemType.Subscription);

            foreach (var item in purchases)
            {
                MondoAndroidHelper.LogDebug("In app billing processing purchase " + item.ProductId + " - " + item.PurchaseState);

                // isGoogleSubscribed is changed here in memory only; nothing here saves it.
                // isAccountSubscribed is not changed by UpdateToSubscribed, so each matching
                // purchase is sent to the server every time this runs while that flag is false.
                if (item.ProductId == play_store_monthly_product_id || item.ProductId == play_store_annual_product_id)
                {
                    isGoogleSubscribed = true;
                    if (!isAccountSubscribed)
                    { 
                        UpdateToSubscribed(item);                        
                    }
                }
            }
        }

        /// <summary>
        /// Posts the order ID to the account update URL. On errorCode 0 with a non-empty regKey, it
        /// stores that key and the Registered state in the app's registration details.
        /// </summary>
        private void UpdateToSubscribed(Purchase item)
        {
            string url = Android.App.Application.Context.Resources.GetString(Resource.String.UserAccountUpdateURL);
            string post = "check_orderID=" + item.OrderId + "&platform=1";

            try
            {
                MondoHTTPRequest http = new MondoHTTPRequest();
                string response = http.SendHTTPPost(url, post);

                MondoAndroidHelper.LogDebug("URL:" + url);
                MondoAndroidHelper.LogDebug("Post:" + post);
                MondoAndroidHelper.LogDebug("Repsonse:" + response);

                if (!string.IsNullOrWhiteSpace(response))
                {
                    MondoRegistrationResult result = JsonConvert.DeserializeObject<MondoRegistrationResult>(response);
                    if (result.errorCode == 0)
                    {
                        if (!result.regKey.Equals(""))
                        {
                            CaldeNorApp app = (CaldeNorApp)Android.App.Application.Context;
                            MondoRegistrationDetails rd = app.RegistrationDetails;
                            rd.RegistrationKey = result.regKey;

                            rd.RegistrationState = TelritroRegistrationState.Registered;

                            // Assigned back through the property so the app's setter receives the
                            // changed details.
                            app.RegistrationDetails = rd;
                        }
                    }
                }
                else
                {
                    MondoAndroidHelper.LogDebug("MondoRegistrationKeyHelper.RegisterNew no response from server");
                }
            }
            catch (Exception ex)
            {
                // Exceptions, including parse errors, are logged and swallowed; nothing is
                // rethrown.
                MondoAndroidHelper.LogException("MondoRegistrationKeyHelper.RegisterNew", ex);
            }
        }

        /// <summary>
        /// Disconnect the service connection if connected
        /// </summary>
        public void ServiceDisconnect()
        {
            // Disconnects and disposes only a connected service; throws if BillingSetup has not
            // been called.
            if (_serviceConnection.Connected)
            {
                _serviceConnection.Disconnect();
                _serviceConnection.Dispose();
            }
        }

        /// <summary>
        /// Derives from Java.Lang.Object, so instances can be passed to Android APIs that take Java
        /// objects.
        /// </summary>
        private class MondoAlert : Java.Lang.Object
        {
            public int alert_id { get; set; }
            public string alert_title { get; set; }
            public string search_terms { get; set; }
            public int hour { get; set; }
        }
    }
}
