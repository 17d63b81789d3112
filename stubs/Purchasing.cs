// Stand-in for the Unity IAP SDK (UnityEngine.Purchasing, UnityEngine.Purchasing.Security): a store that answers unpaid
// unless a test marks a product paid, and a receipt validator that accepts only the receipts this store issued.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine.Purchasing {

	public enum ProductType {
		Consumable,
		NonConsumable
	}

	public enum FakeStoreUIMode {
		StandardUser
	}

	public enum PurchaseProcessingResult {
		Complete
	}

	public enum InitializationFailureReason {
		PurchasingUnavailable,
		NoProductsAvailable,
		AppNotKnown
	}

	public enum PurchaseFailureReason {
		ProductUnavailable,
		PaymentDeclined
	}

	public class StandardPurchasingModule {
		static readonly StandardPurchasingModule instance = new StandardPurchasingModule();
		static readonly HashSet<string> paid = new HashSet<string>();
		// Receipts this store issued; non-consumables keep theirs (product id -> receipt) and show it at the next Initialize.
		internal static readonly HashSet<string> issuedReceipts = new HashSet<string>();
		internal static readonly Dictionary<string, string> ownedReceipts = new Dictionary<string, string>();
		// Test use: the product ids passed to InitiatePurchase, oldest first.
		public static readonly List<string> purchaseAttempts = new List<string>();

		public FakeStoreUIMode useFakeStoreUIMode { get; set; }

		public static StandardPurchasingModule Instance() {
			return instance;
		}

		// Test use only: the store takes payment for this product from now on.
		public static void MarkPaid(string productId) {
			paid.Add(productId);
		}

		internal static bool IsPaid(string productId) {
			return paid.Contains(productId);
		}

		internal static string IssueReceipt(string productId) {
			string receipt = "{\"Store\":\"StandInStore\",\"ProductId\":\"" + productId + "\",\"TransactionID\":\"" + Guid.NewGuid().ToString("N") + "\"}";
			issuedReceipts.Add(receipt);
			return receipt;
		}

		// Test use: nothing paid, no receipts, no attempts.
		public static void Reset() {
			paid.Clear();
			issuedReceipts.Clear();
			ownedReceipts.Clear();
			purchaseAttempts.Clear();
		}
	}

	public interface IGooglePlayConfiguration {
		void SetPublicKey(string key);
	}

	class GooglePlayConfiguration : IGooglePlayConfiguration {
		public string publicKey;

		public void SetPublicKey(string key) {
			publicKey = key;
		}
	}

	public class IDs : IEnumerable<KeyValuePair<string, string>> {
		// store name -> the product's id in that store
		readonly Dictionary<string, string> ids = new Dictionary<string, string>();

		public void Add(string id, params string[] stores) {
			foreach (string store in stores)
				ids[store] = id;
		}

		public IEnumerator<KeyValuePair<string, string>> GetEnumerator() {
			return ids.GetEnumerator();
		}

		IEnumerator IEnumerable.GetEnumerator() {
			return GetEnumerator();
		}
	}

	public class ConfigurationBuilder {
		readonly GooglePlayConfiguration googlePlay = new GooglePlayConfiguration();
		internal readonly List<ProductDefinition> products = new List<ProductDefinition>();

		public StandardPurchasingModule module { get; private set; }

		public static ConfigurationBuilder Instance(StandardPurchasingModule module) {
			return new ConfigurationBuilder { module = module };
		}

		public T Configure<T>() {
			return (T)(object)googlePlay;
		}

		/// <summary>
		/// Only the id given for the GooglePlay store is kept, and ids for other stores are
		/// dropped, unlike Unity IAP, which keeps one id per store.
		/// </summary>
		public ConfigurationBuilder AddProduct(string id, ProductType type, IDs storeIDs) {
			string storeSpecificId = id;
			if (storeIDs != null)
				foreach (var s in storeIDs)
					if (s.Key == "GooglePlay")
						storeSpecificId = s.Value;
			products.Add(new ProductDefinition(id, storeSpecificId, type));
			return this;
		}
	}

	public class ProductDefinition {
		public string id { get; private set; }
		public string storeSpecificId { get; private set; }
		public ProductType type { get; private set; }

		public ProductDefinition(string id, string storeSpecificId, ProductType type) {
			this.id = id;
			this.storeSpecificId = storeSpecificId;
			this.type = type;
		}
	}

	public class ProductMetadata {
		public string localizedTitle { get; private set; }
		public string localizedPriceString { get; private set; }

		public ProductMetadata(string localizedTitle, string localizedPriceString) {
			this.localizedTitle = localizedTitle;
			this.localizedPriceString = localizedPriceString;
		}
	}

	public class Product {
		public ProductDefinition definition { get; private set; }
		public ProductMetadata metadata { get; private set; }
		public bool availableToPurchase { get; set; }
		public string receipt { get; set; }

		public bool hasReceipt {
			get { return !string.IsNullOrEmpty(receipt); }
		}

		public Product(ProductDefinition definition, ProductMetadata metadata) {
			this.definition = definition;
			this.metadata = metadata;
		}
	}

	public class ProductCollection {
		public Product[] all { get; private set; }

		public ProductCollection(Product[] all) {
			this.all = all;
		}
	}

	public class PurchaseEventArgs {
		public Product purchasedProduct { get; private set; }

		public PurchaseEventArgs(Product purchasedProduct) {
			this.purchasedProduct = purchasedProduct;
		}
	}

	public interface IExtensionProvider {
	}

	public interface IStoreController {
		ProductCollection products { get; }
		void InitiatePurchase(string productId);
	}

	public interface IStoreListener {
		void OnInitialized(IStoreController controller, IExtensionProvider extensions);
		void OnInitializeFailed(InitializationFailureReason error);
		PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e);
		void OnPurchaseFailed(Product product, PurchaseFailureReason reason);
	}

	class StandInStoreController : IStoreController, IExtensionProvider {
		readonly IStoreListener listener;

		public ProductCollection products { get; private set; }

		public StandInStoreController(IStoreListener listener, ProductCollection products) {
			this.listener = listener;
			this.products = products;
		}

		/// <summary>
		/// This stub answers before returning, with no store dialog; with a real store, Unity IAP
		/// reports the result on a later frame, after the store's own payment flow.
		/// </summary>
		public void InitiatePurchase(string productId) {
			StandardPurchasingModule.purchaseAttempts.Add(productId);
			Product product = Array.Find(products.all, p => p.definition.id == productId);
			if (product == null) {
				listener.OnPurchaseFailed(new Product(new ProductDefinition(productId, productId, ProductType.Consumable), new ProductMetadata(productId, string.Empty)), PurchaseFailureReason.ProductUnavailable);
				return;
			}
			if (!StandardPurchasingModule.IsPaid(productId)) {
				listener.OnPurchaseFailed(product, PurchaseFailureReason.PaymentDeclined);
				return;
			}
			product.receipt = StandardPurchasingModule.IssueReceipt(productId);
			if (product.definition.type == ProductType.NonConsumable)
				StandardPurchasingModule.ownedReceipts[productId] = product.receipt;
			if (listener.ProcessPurchase(new PurchaseEventArgs(product)) == PurchaseProcessingResult.Complete && product.definition.type == ProductType.Consumable)
				product.receipt = null;
		}
	}

	public static class UnityPurchasing {
		public static void Initialize(IStoreListener listener, ConfigurationBuilder builder) {
			if (builder.products.Count == 0) {
				listener.OnInitializeFailed(InitializationFailureReason.NoProductsAvailable);
				return;
			}
			var all = new Product[builder.products.Count];
			for (int i = 0; i < all.Length; ++i) {
				ProductDefinition d = builder.products[i];
				// The title is the product id and the price is made up, where Unity IAP takes both
				// from the store's catalogue.
				all[i] = new Product(d, new ProductMetadata(d.id, PriceOf(d.id)));
				all[i].availableToPurchase = true;
				string receipt;
				if (StandardPurchasingModule.ownedReceipts.TryGetValue(d.id, out receipt))
					all[i].receipt = receipt;
			}
			var controller = new StandInStoreController(listener, new ProductCollection(all));
			// The store answers on a later frame, as a real store does.
			GameObject go = new GameObject("StandInStore");
			go.AddComponent<StoreAnswer>().StartCoroutine(Answer(go, () => listener.OnInitialized(controller, controller)));
		}

		static IEnumerator Answer(GameObject go, Action answer) {
			yield return null;
			UnityEngine.Object.Destroy(go);
			answer();
		}

		class StoreAnswer : MonoBehaviour {
		}

		// A price from the id's characters, from $0.99 to $9.99, the same on every run.
		static string PriceOf(string id) {
			int sum = 0;
			foreach (char c in id)
				sum += c;
			return "$" + (sum % 10) + ".99";
		}
	}
}

namespace UnityEngine.Purchasing.Security {

	public class IAPSecurityException : Exception {
		public IAPSecurityException(string message) : base(message) {
		}
	}

	public class CrossPlatformValidator {
		/// <summary>
		/// The keys and the bundle id are ignored in this stub; Unity IAP uses them to check the
		/// signatures on receipts.
		/// </summary>
		public CrossPlatformValidator(byte[] googlePublicKey, byte[] appleRootCert, string appBundleId) {
		}

		public void Validate(string receipt) {
			if (receipt == null || !StandardPurchasingModule.issuedReceipts.Contains(receipt))
				throw new IAPSecurityException("The receipt was not issued by the store");
		}
	}
}
