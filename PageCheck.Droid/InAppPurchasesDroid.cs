/*
 * Handles the single remove-adverts in-app product through the Xamarin.InAppBilling service
 * connection. The constructor connects at once. On OnConnected it wires the billing handler's
 * error and purchase events, queries the product's inventory and reads existing purchases. Owning
 * GlobalSettings.RemoveAdvertsIAPProductIDAndroid sets Settings.PageInsightsUnlocked. The
 * MainAppPage given to SetupCallBack is told through IAPCallBack whenever purchases are reloaded.
 * BuyRemoveAdverts only reaches BuyProduct once the inventory holds exactly one product.
 */
using System;
using System.Collections.Generic;
using Android.App;
using Android.Content;
using Xamarin.InAppBilling;
using Xamarin.InAppBilling.Utilities;
using PageCheck;
using PageCheck.Helpers;

using Android.OS;
using System.Threading.Tasks;

namespace PageCheck.Droid
{
    public class InAppPurchasesDroid : IInAppPurchases
    {
        /// <summary>
        /// Page to notify after purchases are reloaded. It stays null until SetupCallBack is
        /// called, and every notify site checks for that.
        /// </summary>
        private MainAppPage callback;
        private InAppBillingServiceConnection _serviceConnection;
        /// <summary>
        /// Filled by GetInventory after connecting. It is null until then, and also when the query
        /// returns nothing.
        /// </summary>
        private IList<Product> _products;
        private IList<Purchase> _purchases;
        private string androidKey;

        public InAppPurchasesDroid()
        {
            // The key passed to the billing connection is assembled by Security.Unify from four
            // string parts and the index order 0, 1, 2, 3.
            androidKey = Security.Unify(new string[]
                {
                "IAP_PUBLIC_KEY_PART_1",
                "IAP_PUBLIC_KEY_PART_2",
                "IAP_PUBLIC_KEY_PART_3",
                "IAP_PUBLIC_KEY_PART_4"
                },
                new int[]
                {
                0, 1, 2, 3
                }
            );
            // The connection is created against the static MainActivity.mainActivity, so that
            // field is read when this object is constructed.
            _serviceConnection = new InAppBillingServiceConnection(MainActivity.mainActivity, androidKey);

            _serviceConnection.OnInAppBillingError += (InAppBillingErrorType error, string message) => {

                System.Console.WriteLine($"---[IAP] In app billing processing error {message}");
            };

            // BillingHandler is only used inside OnConnected, so all its events are wired here
            // before inventory and purchases are queried.
            _serviceConnection.OnConnected += () =>
            {
                // Wire up the other events for the billing handler.
                // These will be raised based on response codes from requests made to The Google Play app

                _serviceConnection.BillingHandler.OnGetProductsError += (int responseCode, Bundle ownedItems) =>
                {
                    System.Console.WriteLine("****[IAP] Error getting products");

                };

                _serviceConnection.BillingHandler.OnInvalidOwnedItemsBundleReturned += (Bundle ownedItems) =>
                {
                    System.Console.WriteLine("****[IAP] Invalid owned items bundle returned");

                };

                _serviceConnection.BillingHandler.OnProductPurchasedError += (int responseCode, string sku) =>
                {
                    System.Console.WriteLine($"****[IAP] Error purchasing item {sku}");

                };

                _serviceConnection.BillingHandler.OnPurchaseConsumedError += (int responseCode, string token) =>
                {
                    System.Console.WriteLine("****[IAP] Error consuming previous purchase");

                };

                _serviceConnection.BillingHandler.InAppBillingProcesingError += (message) =>
                {
                    System.Console.WriteLine($"****[IAP] In app billing processing error {message}");


                };

                _serviceConnection.BillingHandler.OnProductPurchased += BillingHandler_OnProductPurchased;


                // in-app billing was setup properly.
                // Now that we're setup, go ahead and query our inventory, aka 
                // get any available products to sell and which ones have already been bought.
                GetInventory();
                // GetInventory is not awaited, so this runs while the product query may still be
                // in flight. LoadPurchasedItems reads GetPurchases, not _products, so it does not
                // wait on that query.
                LoadPurchasedItems();
            };

            System.Console.WriteLine($"[IAP] Attempting to connect");
            _serviceConnection.Connect();
        }

        ~InAppPurchasesDroid()
        {
            if(_serviceConnection != null)_serviceConnection.Disconnect();
        }

        private async Task GetInventory()
        {
            System.Console.WriteLine($"[IAP] Get Inventory");

            // Asks only for the remove-adverts SKU as a managed product. BuyRemoveAdverts relies
            // on this list holding exactly that one item.
            _products = await _serviceConnection.BillingHandler.QueryInventoryAsync(
                new List<string>
                {
                    GlobalSettings.RemoveAdvertsIAPProductIDAndroid, // The SKU of the item to sell
                                            },
                        ItemType.Product);

            if (_products == null)
            {
                System.Console.WriteLine($"[IAP] No Producst returned");
            }
        }

        private void LoadPurchasedItems()
        {
            // A matching SKU sets the unlocked flag. The flag is only ever set to true here and is
            // not cleared when the purchase is absent. The page is notified whether or not
            // anything matched.
            _purchases = _serviceConnection.BillingHandler.GetPurchases(ItemType.Product);

            foreach (var purchase in _purchases)
            {
                if (purchase != null && purchase.ProductId == GlobalSettings.RemoveAdvertsIAPProductIDAndroid)
                {
                    Settings.PageInsightsUnlocked = true;
                    break;
                }
            }

            if (callback != null) callback.IAPCallBack();
        }

        /// <summary>
        /// Passes the purchase flow's activity result to the billing handler, then reloads
        /// purchases. IAPCallBack runs twice on this path: once inside LoadPurchasedItems and again
        /// below.
        /// </summary>
        public void OnActivityResult(int requestCode, Result resultCode, Intent data)
        {
            _serviceConnection.BillingHandler.HandleActivityResult(requestCode, resultCode, data);
            LoadPurchasedItems();

            if (callback != null) callback.IAPCallBack();
        }

        private void BillingHandler_OnProductPurchased(int response, Purchase purchase, string purchaseData, string purchaseSignature)
        {
            System.Console.WriteLine("[IAP] BuyRemoveAdverts");
            LoadPurchasedItems();

            if (callback != null) callback.IAPCallBack();
        }

        /// <summary>
        /// Returns silently when the inventory is not loaded yet or does not hold exactly one
        /// product. A tap before the connection finishes therefore does nothing.
        /// </summary>
        public void BuyRemoveAdverts()
        {
            System.Console.WriteLine("[IAP] BuyRemoveAdverts");

            if (_products == null)
                return;
            System.Console.WriteLine("[IAP] BuyRemoveAdverts after null");
            if (_products.Count != 1)
                return;
            System.Console.WriteLine("[IAP] BuyRemoveAdverts after exception checks");
            _serviceConnection.BillingHandler.BuyProduct(_products[0]);
        }

        public void SetupCallBack(MainAppPage m)
        {
            callback = m;
        }

        /// <summary>
        /// Restoring only rereads owned purchases and notifies the page. It makes no purchase call.
        /// </summary>
        public void RestoreRemoveAdverts()
        {
            LoadPurchasedItems();
        }

        public string GetPurchasePrompt()
        {
            return GlobalSettings.IAPPrompt;
        }
    }
}
