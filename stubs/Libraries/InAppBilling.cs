// Stand-in for the Xamarin.InAppBilling component (Google Play in-app billing): no Play store here, and it
// answers UNPAID. It connects and lists the products asked for, but holds no purchases, and every purchase
// flow ends cancelled: the store's purchase screen returns RESULT_CANCELED to the activity under request code
// 1001, and HandleActivityResult raises OnProductPurchasedError with the user-cancelled code. Only a test's own call
// (InAppBillingHandler.GivePurchaseForTest) can give it a purchase; no setting, start or default does.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Util;

namespace Xamarin.InAppBilling
{
	public static class ItemType
	{
		public const string Subscription = "subs";
	}

	public class Product
	{
		public string ProductId { get; set; }
		public string Title { get; set; }
	}

	public class Purchase
	{
		public string OrderId { get; set; }
		public string PurchaseToken { get; set; }
		public string ProductId { get; set; }
		public int PurchaseState { get; set; }
	}

	public delegate void OnConnectedDelegate();

	public class InAppBillingServiceConnection : Java.Lang.Object
	{
		readonly Activity mActivity;

		public InAppBillingServiceConnection(Activity activity, string publicKey)
		{
			mActivity = activity;
		}

		public event OnConnectedDelegate OnConnected;

		public bool Connected { get; private set; }

		public InAppBillingHandler BillingHandler { get; private set; }

		/// <summary>Binds to the billing service; OnConnected comes later on the main loop, as on Android.</summary>
		public void Connect()
		{
			new Handler(Looper.MainLooper).Post(() =>
			{
				BillingHandler = new InAppBillingHandler(mActivity);
				Connected = true;
				lock (InAppBillingHandler.sConnected) InAppBillingHandler.sConnected.Add(BillingHandler);
				if (OnConnected != null)
					OnConnected();
			});
		}

		public void Disconnect()
		{
			Connected = false;
			lock (InAppBillingHandler.sConnected) InAppBillingHandler.sConnected.Remove(BillingHandler);
		}
	}

	public class InAppBillingHandler
	{
		/// <summary>User pressed back or cancelled the purchase dialog (Play billing response code 1).</summary>
		const int BillingResponseUserCancelled = 1;
		/// <summary>The request code the library starts the purchase screen with.</summary>
		const int PurchaseRequestCode = 1001;
		string mPurchasingSku;

		internal static readonly List<InAppBillingHandler> sConnected = new List<InAppBillingHandler>();
		static readonly List<Purchase> sPurchases = new List<Purchase>();

		readonly Activity mActivity;

		internal InAppBillingHandler(Activity activity)
		{
			mActivity = activity;
		}

		public event Action<int, Purchase, string, string> OnProductPurchased;
		public event Action<int, string> OnProductPurchasedError;
		public event Action<int, string> OnPurchaseConsumedError;
		public event Action<int, Bundle> OnGetProductsError;
		public event Action<Bundle> OnInvalidOwnedItemsBundleReturned;
		public event Action<string> InAppBillingProcesingError;

		public Task<IList<Product>> QueryInventoryAsync(IList<string> skuList, string itemType)
		{
			IList<Product> products = skuList.Where(sku => !string.IsNullOrEmpty(sku))
				.Select(sku => new Product { ProductId = sku, Title = sku }).ToList();
			return Task.FromResult(products);
		}

		public IList<Purchase> GetPurchases(string itemType)
		{
			lock (sPurchases) return sPurchases.ToList();
		}

		/// <summary>Starts the purchase flow; here the user always cancels it, so nothing is bought.</summary>
		public void BuyProduct(Product product)
		{
			BuyProduct(product.ProductId, ItemType.Subscription, "");
		}

		/// <summary>As the library does, the store's purchase screen is started for result (request code 1001)
		/// on the activity; its answer comes back through the activity's OnActivityResult.</summary>
		public void BuyProduct(string sku, string itemType, string payload)
		{
			Log.Info("InAppBilling", "purchase of " + sku + " cancelled (billing stand-in answers unpaid)");
			mPurchasingSku = sku;
			mActivity.RunOnUiThread(() => mActivity.StartActivityForResult(new Intent(mActivity, typeof(PurchaseScreen)), PurchaseRequestCode));
		}

		/// <summary>The activity hands the purchase screen's answer here; a cancelled flow raises OnProductPurchasedError.</summary>
		public void HandleActivityResult(int requestCode, Result resultCode, Intent data)
		{
			if (requestCode != PurchaseRequestCode || resultCode == Result.Ok)
				return;
			if (OnProductPurchasedError != null)
				OnProductPurchasedError(BillingResponseUserCancelled, mPurchasingSku);
		}

		/// <summary>The store's purchase screen: the user cancels at once.</summary>
		class PurchaseScreen : Activity
		{
			protected override void OnCreate(Bundle savedInstanceState)
			{
				SetResult(Result.Canceled);
				Finish();
			}
		}

		/// <summary>For tests only: the store records this purchase and tells every connected handler.</summary>
		public static void GivePurchaseForTest(Purchase purchase)
		{
			lock (sPurchases) sPurchases.Add(purchase);
			List<InAppBillingHandler> handlers;
			lock (sConnected) handlers = sConnected.ToList();
			foreach (InAppBillingHandler handler in handlers)
				if (handler.OnProductPurchased != null)
					handler.OnProductPurchased(0, purchase, "{\"orderId\":\"" + purchase.OrderId + "\"}", "");
		}

		/// <summary>For tests only: forgets the purchases given by GivePurchaseForTest.</summary>
		public static void ClearPurchasesForTest()
		{
			lock (sPurchases) sPurchases.Clear();
		}
	}
}
