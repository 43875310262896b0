// Stand-in for Unity's UnityEngine.Purchasing and UnityEngine.Purchasing.Security (a billing
// service, not rebuilt here). It answers unpaid: initialization reports the registered products,
// every purchase fails, there is nothing to restore, and the validator accepts only a receipt that
// is well formed for this bundle.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using LitJson;

namespace UnityEngine.Purchasing
{
	public enum ProductType { Consumable, NonConsumable, Subscription }
	public enum InitializationFailureReason { PurchasingUnavailable, NoProductsAvailable, AppNotKnown }
	public enum PurchaseProcessingResult { Complete, Pending }
	public enum PurchaseFailureReason { PurchasingUnavailable, ExistingPurchasePending, ProductUnavailable, SignatureInvalid, UserCancelled, PaymentDeclined, DuplicateTransaction, Unknown }

	public static class AppleAppStore { public const string Name = "AppleAppStore"; }
	public static class GooglePlay { public const string Name = "GooglePlay"; }
	public static class MacAppStore { public const string Name = "MacAppStore"; }

	public interface IPurchasingModule { }
	public interface IStoreExtension { }
	public interface IAppleExtensions : IStoreExtension { void RestoreTransactions(Action<bool> callback); }
	public interface IExtensionProvider { T GetExtension<T>() where T : IStoreExtension; }
	public interface IStoreController
	{
		ProductCollection products { get; }
		void InitiatePurchase(Product product);
	}
	public interface IStoreListener
	{
		void OnInitializeFailed(InitializationFailureReason error);
		PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e);
		void OnPurchaseFailed(Product i, PurchaseFailureReason p);
		void OnInitialized(IStoreController controller, IExtensionProvider extensions);
	}

	public class StandardPurchasingModule : IPurchasingModule
	{
		public static StandardPurchasingModule Instance() => new StandardPurchasingModule();
	}

	public class IDs : IEnumerable
	{
		internal readonly Dictionary<string, string> byStore = new Dictionary<string, string>();
		public void Add(string id, params string[] stores) { foreach (var s in stores) byStore[s] = id; }
		public IEnumerator GetEnumerator() => byStore.GetEnumerator();
	}

	public class ConfigurationBuilder
	{
		internal readonly List<Product> products = new List<Product>();
		public static ConfigurationBuilder Instance(IPurchasingModule module) => new ConfigurationBuilder();
		public ConfigurationBuilder AddProduct(string id, ProductType type, IDs storeIDs)
		{
			string store = Application.platform == RuntimePlatform.Android ? GooglePlay.Name
				: Application.platform == RuntimePlatform.OSXPlayer ? MacAppStore.Name : AppleAppStore.Name;
			storeIDs.byStore.TryGetValue(store, out var storeId);
			// Unlike Unity, which fills each product's metadata, price and availability from the
			// store during initialization, this stub builds every product at once with no receipt
			// and no transaction id.
			products.Add(new Product(new ProductDefinition(id, storeId ?? id, type), null, null));
			return this;
		}
	}

	public class ProductDefinition
	{
		public string id { get; }
		public string storeSpecificId { get; }
		public ProductType type { get; }
		public ProductDefinition(string id, string storeSpecificId, ProductType type)
		{
			this.id = id; this.storeSpecificId = storeSpecificId; this.type = type;
		}
	}

	public class ProductMetadata
	{
		public string localizedTitle, localizedDescription, isoCurrencyCode = "TWD", localizedPriceString;
		public decimal localizedPrice;
	}

	public class Product
	{
		public ProductDefinition definition { get; }
		public ProductMetadata metadata { get; }
		public bool availableToPurchase => true;
		public string receipt { get; }
		public string transactionID { get; }
		public Product(ProductDefinition definition, string receipt, string transactionID)
		{
			this.definition = definition; this.receipt = receipt; this.transactionID = transactionID;
			metadata = new ProductMetadata { localizedTitle = definition.id, localizedDescription = definition.id, localizedPriceString = "-" };
		}
	}

	public class ProductCollection
	{
		public Product[] all { get; }
		internal ProductCollection(IEnumerable<Product> products) { all = products.ToArray(); }
		public Product WithID(string id) => all.FirstOrDefault(p => p.definition.id == id);
	}

	public class PurchaseEventArgs
	{
		public Product purchasedProduct { get; }
		public PurchaseEventArgs(Product purchasedProduct) { this.purchasedProduct = purchasedProduct; }
	}

	public static class UnityPurchasing
	{
		class Store : IStoreController, IExtensionProvider, IAppleExtensions
		{
			public IStoreListener listener;
			public ProductCollection products { get; set; }
			/// <summary>
			/// Every purchase fails at once with PaymentDeclined here, whereas Unity hands it to
			/// the store and later calls ProcessPurchase or OnPurchaseFailed.
			/// </summary>
			public void InitiatePurchase(Product product) => listener.OnPurchaseFailed(product, PurchaseFailureReason.PaymentDeclined);
			public T GetExtension<T>() where T : IStoreExtension => (T)(object)this;
			/// <summary>
			/// Restoring reports success at once without replaying any transaction, where Unity
			/// asks the Apple store.
			/// </summary>
			public void RestoreTransactions(Action<bool> callback) => callback(true);
		}

		public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
		{
			var store = new Store { listener = listener, products = new ProductCollection(builder.products) };
			// OnInitialized is called synchronously inside Initialize and never fails here; in
			// Unity it arrives later, after the store answers, or OnInitializeFailed is called
			// instead.
			listener.OnInitialized(store, store);
		}
	}
}

namespace UnityEngine.Purchasing.Security
{
	public class IAPSecurityException : Exception
	{
		public IAPSecurityException(string message) : base(message) { }
	}

	public interface IPurchaseReceipt
	{
		string productID { get; }
		DateTime purchaseDate { get; }
		string transactionID { get; }
	}

	public class GooglePlayReceipt : IPurchaseReceipt
	{
		public string productID { get; internal set; }
		public DateTime purchaseDate { get; internal set; }
		public string transactionID { get; internal set; }
		public string purchaseToken { get; internal set; }
		public int purchaseState { get; internal set; }
	}

	public class AppleInAppPurchaseReceipt : IPurchaseReceipt
	{
		public string productID { get; internal set; }
		public DateTime purchaseDate { get; internal set; }
		public string transactionID { get; internal set; }
		public string originalTransactionIdentifier { get; internal set; }
		public DateTime cancellationDate { get; internal set; }
		public int quantity { get; internal set; }
	}

	public static class GooglePlayTangle { public static byte[] Data() => new byte[0]; }
	public static class AppleTangle { public static byte[] Data() => new byte[0]; }

	/// <summary>
	/// Accepts a receipt {"Store":"GooglePlay","TransactionID":..,"Payload":{"packageName":..,
	/// "productId":..,"purchaseTime":ms,"purchaseToken":..,"purchaseState":0}} whose packageName is
	/// this bundle; anything else throws.
	/// </summary>
	public class CrossPlatformValidator
	{
		readonly string bundleId;
		/// <summary>
		/// Both key arguments are ignored: unlike Unity's validator, no signature is checked, only
		/// the store name and the package name.
		/// </summary>
		public CrossPlatformValidator(byte[] googlePublicKey, byte[] appleRootCert, string appBundleId) { bundleId = appBundleId; }

		public IPurchaseReceipt[] Validate(string unityIAPReceipt)
		{
			try
			{
				var r = JsonMapper.ToObject(unityIAPReceipt);
				var p = r["Payload"];
				if ((string)r["Store"] != GooglePlay.Name) throw new IAPSecurityException("unknown store");
				if ((string)p["packageName"] != bundleId) throw new IAPSecurityException("receipt for another bundle");
				return new IPurchaseReceipt[] { new GooglePlayReceipt {
					productID = (string)p["productId"],
					transactionID = (string)r["TransactionID"],
					purchaseToken = (string)p["purchaseToken"],
					purchaseState = (int)p["purchaseState"],
					purchaseDate = DateTimeOffset.FromUnixTimeMilliseconds(long.Parse(p["purchaseTime"].ToString())).UtcDateTime,
				} };
			}
			catch (IAPSecurityException) { throw; }
			catch (Exception e) { throw new IAPSecurityException("malformed receipt: " + e.Message); }
		}
	}
}
