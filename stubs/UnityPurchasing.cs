// Stand-in for Unity IAP (Unity In-App Purchasing: namespace UnityEngine.Purchasing, and the imported namespace
// Stores), written for this project from the game's calls in src/DragRaceGame.BracketAndPurchasing.cs; not the
// maker's SDK. Billing answers unpaid: UnityPurchasing.Initialize succeeds at once with the builder's products,
// and InitiatePurchase fails (OnPurchaseFailed, PaymentDeclined). The store pays only when a test sets
// StandInStore.PayNext: the next purchase then calls ProcessPurchase with the product. RestoreTransactions answers
// true (the restore ran) and restores nothing: the store keeps no purchases.
using System;
using System.Collections;
using System.Collections.Generic;

namespace Stores { internal static class StandIn { } } // imported only; a type keeps the namespace in the assembly

namespace UnityEngine.Purchasing {
	public enum ProductType { Consumable, NonConsumable }
	public enum PurchaseProcessingResult { Complete }
	public enum PurchaseFailureReason { PaymentDeclined }
	public enum InitializationFailureReason { PurchasingUnavailable }

	public class AppleAppStore { public const string Name = "AppleAppStore"; }
	public class GooglePlay { public const string Name = "GooglePlay"; }
	public class StandardPurchasingModule { public static StandardPurchasingModule Instance() { return new StandardPurchasingModule(); } }

	public class IDs : IEnumerable<KeyValuePair<string, string>> { // store name -> product id in that store
		readonly List<KeyValuePair<string, string>> ids = new List<KeyValuePair<string, string>>();
		public void Add(string id, params string[] stores) { foreach (string s in stores) ids.Add(new KeyValuePair<string, string>(s, id)); }
		public IEnumerator<KeyValuePair<string, string>> GetEnumerator() { return ids.GetEnumerator(); }
		IEnumerator IEnumerable.GetEnumerator() { return GetEnumerator(); }
	}

	public class ProductDefinition {
		public string id { get; private set; }
		public string storeSpecificId { get { return id; } } // the stand-in store uses the plain ids
		internal ProductDefinition(string id) { this.id = id; }
	}
	public class Product {
		public ProductDefinition definition { get; private set; }
		public bool availableToPurchase { get { return true; } }
		internal Product(string id) { definition = new ProductDefinition(id); }
	}
	public class ProductCollection {
		internal readonly List<Product> all = new List<Product>();
		public Product WithID(string id) { return all.Find(p => p.definition.id == id); }
	}
	public class PurchaseEventArgs { public Product purchasedProduct { get; private set; } internal PurchaseEventArgs(Product p) { purchasedProduct = p; } }

	public class ConfigurationBuilder {
		internal readonly ProductCollection products = new ProductCollection();
		public static ConfigurationBuilder Instance(StandardPurchasingModule module) { return new ConfigurationBuilder(); }
		public ConfigurationBuilder AddProduct(string id, ProductType type, IDs storeIDs) {
			if (products.WithID(id) == null) products.all.Add(new Product(id));
			return this;
		}
	}

	public interface IStoreExtension { }
	public interface IAppleExtensions : IStoreExtension { void RestoreTransactions(Action<bool> callback); }
	public interface IExtensionProvider { T GetExtension<T>() where T : IStoreExtension; }
	public interface IStoreController { ProductCollection products { get; } void InitiatePurchase(Product product); }
	public interface IStoreListener {
		void OnInitialized(IStoreController controller, IExtensionProvider extensions);
		void OnInitializeFailed(InitializationFailureReason error);
		PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e);
		void OnPurchaseFailed(Product i, PurchaseFailureReason p);
	}

	public static class UnityPurchasing {
		public static void Initialize(IStoreListener listener, ConfigurationBuilder builder) {
			var store = new StandInStore(listener, builder.products);
			listener.OnInitialized(store, store);
		}
	}

	/// <summary>The stand-in store: controller and extensions in one. It pays only when a test says so.</summary>
	public class StandInStore : IStoreController, IExtensionProvider, IAppleExtensions {
		/// <summary>Test-only: when set, the next InitiatePurchase pays (ProcessPurchase) instead of failing; then it clears.</summary>
		public static bool PayNext;
		readonly IStoreListener listener;
		public ProductCollection products { get; private set; }
		internal StandInStore(IStoreListener listener, ProductCollection products) { this.listener = listener; this.products = products; }
		public void InitiatePurchase(Product product) {
			if (!PayNext) { listener.OnPurchaseFailed(product, PurchaseFailureReason.PaymentDeclined); return; }
			PayNext = false;
			listener.ProcessPurchase(new PurchaseEventArgs(product));
		}
		public T GetExtension<T>() where T : IStoreExtension { return this is T t ? t : default(T); }
		public void RestoreTransactions(Action<bool> callback) { if (callback != null) callback(true); }
	}
}
