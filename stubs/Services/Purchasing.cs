// Stand-in for Unity IAP (UnityEngine.Purchasing, .Security): a plain store, not the real one.
// It knows the configured products; every purchase is answered unpaid (OnPurchaseFailed).
// Only test code may set StandInStore.TestPaid, to check the listener's ProcessPurchase.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Purchasing.Security;

namespace UnityEngine.Purchasing {
	public enum ProductType { Consumable, NonConsumable }
	public enum PurchaseProcessingResult { Complete }
	public enum PurchaseFailureReason { PaymentDeclined }
	public enum InitializationFailureReason { }

	public static class AppleAppStore { public const string Name = "AppleAppStore"; }
	public static class GooglePlay { public const string Name = "GooglePlay"; }

	// Store name -> store-specific id.
	public class IDs : Dictionary<string, string> {
		/// <summary>
		/// Takes one store name per call; Unity's IDs.Add accepts several store names for the same
		/// id.
		/// </summary>
		public new void Add(string id, string store) { this[store] = id; }
	}

	public class StandardPurchasingModule {
		public static StandardPurchasingModule Instance() { return new StandardPurchasingModule(); }
	}

	public class ConfigurationBuilder {
		internal readonly List<Product> Products = new List<Product>();

		public static ConfigurationBuilder Instance(StandardPurchasingModule module) { return new ConfigurationBuilder(); }

		public ConfigurationBuilder AddProduct(string id, ProductType type, IDs storeIDs) {
			string specific;
			// The GooglePlay id is used whatever the platform, with the product id as the
			// fallback; Unity picks the id for the store actually in use.
			Products.Add(new Product(new ProductDefinition(id, storeIDs.TryGetValue(GooglePlay.Name, out specific) ? specific : id)));
			return this;
		}
	}

	public class ProductDefinition {
		public string id { get; private set; }
		public string storeSpecificId { get; private set; }

		public ProductDefinition(string id, string storeSpecificId) {
			this.id = id;
			this.storeSpecificId = storeSpecificId;
		}
	}

	public class ProductMetadata {
		/// <summary>
		/// Every product reports this same fixed price and currency here, where Unity reads them
		/// from the store.
		/// </summary>
		public string localizedPriceString = "$0.99";
		public string localizedTitle;
		public string localizedDescription = "";
		public string isoCurrencyCode = "USD";
		public decimal localizedPrice = 0.99m;
	}

	public class Product {
		public ProductDefinition definition { get; private set; }
		public ProductMetadata metadata { get; private set; }
		public bool availableToPurchase { get { return true; } }
		public string receipt { get; internal set; }

		public Product(ProductDefinition definition) {
			this.definition = definition;
			metadata = new ProductMetadata { localizedTitle = definition.id };
		}
	}

	public class ProductCollection {
		public Product[] all { get; private set; }

		public ProductCollection(Product[] all) { this.all = all; }

		public Product WithID(string id) { return all.FirstOrDefault(p => p.definition.id == id); }
	}

	public class PurchaseEventArgs {
		public Product purchasedProduct { get; private set; }

		public PurchaseEventArgs(Product product) { purchasedProduct = product; }
	}

	public interface IStoreExtension {}

	public interface IAppleExtensions : IStoreExtension {
		void RestoreTransactions(Action<bool> callback);
	}

	public interface IExtensionProvider {
		T GetExtension<T>() where T : IStoreExtension;
	}

	public interface IStoreController {
		ProductCollection products { get; }
		void InitiatePurchase(Product product);
	}

	public interface IStoreListener {
		void OnInitialized(IStoreController controller, IExtensionProvider extensions);
		PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e);
		void OnPurchaseFailed(Product product, PurchaseFailureReason reason);
	}

	public static class UnityPurchasing {
		public static void Initialize(IStoreListener listener, ConfigurationBuilder builder) {
			var store = new StandInStore(listener, builder.Products.ToArray());
			// The listener is told at once, before Initialize returns; Unity's store initializes
			// asynchronously and may call OnInitializeFailed instead.
			listener.OnInitialized(store, store);
		}
	}

	public class StandInStore : IStoreController, IExtensionProvider, IAppleExtensions {
		// Set only by tests: purchases then go to ProcessPurchase with a receipt this store issued.
		// Nothing in the game or the player may set it.
		public static bool TestPaid;

		private readonly IStoreListener _listener;

		public ProductCollection products { get; private set; }

		internal StandInStore(IStoreListener listener, Product[] all) {
			_listener = listener;
			products = new ProductCollection(all);
		}

		public void InitiatePurchase(Product product) {
			if (!TestPaid) {
				_listener.OnPurchaseFailed(product, PurchaseFailureReason.PaymentDeclined);
				return;
			}
			product.receipt = "test-" + Guid.NewGuid();
			CrossPlatformValidator.Issued[product.receipt] = new StandInReceipt { productID = product.definition.id, purchaseDate = DateTime.Now, transactionID = product.receipt };
			_listener.ProcessPurchase(new PurchaseEventArgs(product));
		}

		public T GetExtension<T>() where T : IStoreExtension { return this is T t ? t : default(T); }

		/// <summary>
		/// Reports success without restoring anything.
		/// </summary>
		public void RestoreTransactions(Action<bool> callback) { callback(true); }
	}
}

namespace UnityEngine.Purchasing.Security {
	public interface IPurchaseReceipt {
		string productID { get; }
		DateTime purchaseDate { get; }
		string transactionID { get; }
	}

	internal class StandInReceipt : IPurchaseReceipt {
		public string productID { get; set; }
		public DateTime purchaseDate { get; set; }
		public string transactionID { get; set; }
	}

	public class IAPSecurityException : Exception {}

	// Decodes nothing: a receipt is valid only if the stand-in store issued it.
	public class CrossPlatformValidator {
		internal static readonly Dictionary<string, IPurchaseReceipt> Issued = new Dictionary<string, IPurchaseReceipt>();

		public CrossPlatformValidator(byte[] googlePublicKey, byte[] appleRootCert, string appBundleId) {}

		public IPurchaseReceipt[] Validate(string receipt) {
			IPurchaseReceipt r;
			if (receipt == null || !Issued.TryGetValue(receipt, out r)) {
				throw new IAPSecurityException();
			}
			return new[] { r };
		}
	}
}
