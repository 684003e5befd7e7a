// Stand-in for Google Play billing (Xamarin.InAppBilling). It answers unpaid: nothing is owned
// unless a test adds a purchase to OwnedPurchases, and a purchase always fails.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using Android.OS;

namespace Xamarin.InAppBilling
{
    public enum InAppBillingErrorType { SetupError, VerificationError }

    public static class ItemType
    {
        public const string Product = "inapp";
    }

    public class Product
    {
        public string ProductId { get; set; }
    }

    public class Purchase
    {
        public string ProductId { get; set; }
    }

    public class InAppBillingServiceConnection
    {
        public InAppBillingServiceConnection(Activity activity, string publicKey) { }

        public event Action OnConnected;
        public event Action<InAppBillingErrorType, string> OnInAppBillingError;

        public BillingHandler BillingHandler { get; } = new BillingHandler();

        public void Connect() => OnConnected?.Invoke();

        public void Disconnect() { }
    }

    public class BillingHandler
    {
        public const int ResultItemUnavailable = 4;

        public static readonly List<Purchase> OwnedPurchases = new List<Purchase>();

        public event Action<int, Bundle> OnGetProductsError;
        public event Action<Bundle> OnInvalidOwnedItemsBundleReturned;
        public event Action<int, string> OnProductPurchasedError;
        public event Action<int, string> OnPurchaseConsumedError;
        public event Action<string> InAppBillingProcesingError;
        public event Action<int, Purchase, string, string> OnProductPurchased;

        public Task<IList<Product>> QueryInventoryAsync(IList<string> skuList, string itemType)
        {
            return Task.FromResult<IList<Product>>(skuList.Select(sku => new Product { ProductId = sku }).ToList());
        }

        public IList<Purchase> GetPurchases(string itemType) => OwnedPurchases.ToList();

        public void BuyProduct(Product product) => OnProductPurchasedError?.Invoke(ResultItemUnavailable, product.ProductId);

        // The stand-in starts no purchase activity, so no result is its own.
        public void HandleActivityResult(int requestCode, Result resultCode, Intent data) { }
    }
}

namespace Xamarin.InAppBilling.Utilities
{
    public static class Security
    {
        // Decodes nothing: the stand-in checks no signatures, so the key is empty.
        public static string Unify(string[] element, int[] order) => "";
    }
}
