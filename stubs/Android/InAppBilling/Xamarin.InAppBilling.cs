// Stand-in for the Xamarin.InAppBilling component. The stand-in store answers unpaid: the connection
// succeeds, the store lists no products and holds no purchases, and a purchase request does not
// succeed: the store's purchase screen closes without payment (the activity gets the result Canceled
// for the purchase request, and HandleActivityResult raises OnUserCanceled). Nothing puts a purchase
// in the store.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using Android.OS;

namespace Xamarin.InAppBilling
{
	public enum InAppBillingErrorType
	{
		BillingNotSupported
	}

	public class Product
	{
		public string ProductId { get; set; }
		public string Price { get; set; }
		public string Price_Amount_Micros { get; set; }
		public string Price_Currency_Code { get; set; }
	}

	/// <summary>The values of Purchase.PurchaseState: 0 purchased (1 canceled, 2 refunded).</summary>
	public static class PurchaseState
	{
		public const int Purchased = 0;
	}

	public class Purchase
	{
		public string ProductId { get; set; }
		/// <summary>A PurchaseState value.</summary>
		public int PurchaseState { get; set; }
		public string PurchaseToken { get; set; }
	}

	public class InAppBillingServiceConnection : Java.Lang.Object
	{
		public delegate void OnConnectedDelegate();
		public delegate void OnDisconnectedDelegate();
		public delegate void OnInAppBillingErrorDelegate(InAppBillingErrorType error, string message);

		private readonly Activity activity;

		public InAppBillingServiceConnection(Activity activity, string publicKey)
		{
			this.activity = activity;
		}

		public event OnConnectedDelegate OnConnected;
		public event OnDisconnectedDelegate OnDisconnected;
		public event OnInAppBillingErrorDelegate OnInAppBillingError;

		public InAppBillingHandler BillingHandler { get; private set; }
		public bool Connected { get; private set; }

		/// <summary>Connects at once and raises OnConnected.</summary>
		public void Connect()
		{
			if (Connected)
				return;
			BillingHandler = new InAppBillingHandler(activity);
			Connected = true;
			OnConnected?.Invoke();
		}

		public void Disconnect()
		{
			if (!Connected)
				return;
			Connected = false;
			BillingHandler = null;
			OnDisconnected?.Invoke();
		}
	}

	public class InAppBillingHandler
	{
		public delegate void OnProductPurchasedDelegate(int response, Purchase purchase, string purchaseData, string purchaseSignature);
		public delegate void QueryInventoryErrorDelegate(int responseCode, Bundle skuDetails);
		public delegate void InAppBillingProcessingErrorDelegate(string message);
		public delegate void OnUserCanceledDelegate();
		public delegate void OnPurchaseFailedValidationDelegate(Purchase purchase, string purchaseData, string purchaseSignature);
		public delegate void BuyProductErrorDelegate(int responseCode, string sku);
		public delegate void OnProductPurchaseErrorDelegate(int responseCode, string sku);

		/// <summary>The request code of the component's purchase screen.</summary>
		private const int PurchaseRequestCode = 1001;

		private readonly Activity activity;

		internal InAppBillingHandler(Activity activity)
		{
			this.activity = activity;
		}

		public event OnProductPurchasedDelegate OnProductPurchased;
		public event QueryInventoryErrorDelegate QueryInventoryError;
		public event InAppBillingProcessingErrorDelegate InAppBillingProcesingError;
		public event OnUserCanceledDelegate OnUserCanceled;
		public event OnPurchaseFailedValidationDelegate OnPurchaseFailedValidation;
		public event BuyProductErrorDelegate BuyProductError;
		public event OnProductPurchaseErrorDelegate OnProductPurchasedError;

		/// <summary>The store has no products to list.</summary>
		public Task<IList<Product>> QueryInventoryAsync(IList<string> skuList, string itemType)
		{
			return Task.FromResult<IList<Product>>(new List<Product>());
		}

		/// <summary>Opens the store's purchase screen, which closes without payment: the activity gets the result Canceled.</summary>
		public void BuyProduct(Product product)
		{
			activity.DeliverResult(PurchaseRequestCode, Result.Canceled, null);
		}

		/// <summary>The store holds no purchases.</summary>
		public IList<Purchase> GetPurchases(string itemType)
		{
			return new List<Purchase>();
		}

		/// <summary>The store holds no purchase to take out: false.</summary>
		public bool ConsumePurchase(Purchase purchase)
		{
			return false;
		}

		/// <summary>The purchase screen's result: it was closed without payment, so OnUserCanceled is raised.</summary>
		public void HandleActivityResult(int requestCode, Result resultCode, Intent data)
		{
			if (requestCode == PurchaseRequestCode)
				OnUserCanceled?.Invoke();
		}
	}

	/// <summary>The component's own resource ids; the app's designer sets them (UpdateIdValues).</summary>
	public partial class Resource
	{
		public partial class String
		{
			public static int library_name = 0;

			private String()
			{
			}
		}

		private Resource()
		{
		}
	}
}
