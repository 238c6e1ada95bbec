// Stand-in for Unity IAP (UnityEngine.Purchasing, and the empty UnityEngine.Purchasing.Security): there is no store,
// so billing answers unpaid. Only a test's own call can give it products and a purchase outcome:
// StandInStore.SetProducts(...) and StandInStore.SetPurchaseOutcome(...) are test-only, public because tests are another assembly.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.Purchasing.Security
{
	// Shop.cs imports this namespace but uses nothing in it; a namespace exists only while it holds a type.
	internal class Placeholder {}
}

namespace UnityEngine.Purchasing
{
	public enum ProductType { Consumable, NonConsumable }
	public enum PurchaseProcessingResult { Complete }
	public enum InitializationFailureReason { NoProductsAvailable }
	public enum PurchaseFailureReason { ProductUnavailable, PaymentDeclined }

	public interface IExtensionProvider {}

	public interface IStoreController
	{
		ProductCollection products { get; }
		void InitiatePurchase(string productId);
	}

	public interface IStoreListener
	{
		void OnInitialized(IStoreController controller, IExtensionProvider extensions);
		void OnInitializeFailed(InitializationFailureReason error);
		PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e);
		void OnPurchaseFailed(Product i, PurchaseFailureReason p);
	}

	public class ProductDefinition
	{
		public string id { get; }
		internal ProductDefinition(string id) { this.id = id; }
	}

	public class ProductMetadata
	{
		public decimal localizedPrice { get; }
		public string localizedPriceString { get; }
		public string localizedDescription { get; }
		internal ProductMetadata(decimal price, string priceString, string description)
		{
			localizedPrice = price;
			localizedPriceString = priceString;
			localizedDescription = description;
		}
	}

	public class Product
	{
		public ProductDefinition definition { get; }
		public ProductMetadata metadata { get; }
		public bool availableToPurchase { get; }
		internal Product(string id, ProductMetadata metadata)
		{
			definition = new ProductDefinition(id);
			this.metadata = metadata ?? new ProductMetadata(0, "", "");
			availableToPurchase = metadata != null;
		}
	}

	public class ProductCollection
	{
		public Product[] all { get; }
		internal ProductCollection(Product[] all) { this.all = all; }
	}

	public class PurchaseEventArgs
	{
		public Product purchasedProduct { get; }
		internal PurchaseEventArgs(Product product) { purchasedProduct = product; }
	}

	public class StandardPurchasingModule
	{
		public static StandardPurchasingModule Instance() { return new StandardPurchasingModule(); }
	}

	public class ConfigurationBuilder
	{
		internal readonly List<string> ids = new List<string>();
		public static ConfigurationBuilder Instance(StandardPurchasingModule module) { return new ConfigurationBuilder(); }
		public ConfigurationBuilder AddProduct(string id, ProductType type) { ids.Add(id); return this; }
	}

	public static class UnityPurchasing
	{
		// Every defined product is in the collection; only those a test gave are available, as with ids a real store doesn't know.
		public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
		{
			var store = new StandInStore(listener, builder.ids.Select(id => new Product(id, StandInStore.given.GetValueOrDefault(id))).ToArray());
			if (store.products.all.Any(p => p.availableToPurchase)) listener.OnInitialized(store, store);
			else listener.OnInitializeFailed(InitializationFailureReason.NoProductsAvailable);
		}
	}

	public class StandInStore : IStoreController, IExtensionProvider
	{
		internal static Dictionary<string, ProductMetadata> given = new Dictionary<string, ProductMetadata>();
		static bool paid;
		static PurchaseFailureReason failure = PurchaseFailureReason.PaymentDeclined;

		// Test-only. Products for the next UnityPurchasing.Initialize; none (the default) means billing is unavailable.
		public static void SetProducts(params (string id, decimal price, string priceString, string descriptionJson)[] products)
		{
			given = products.ToDictionary(p => p.id, p => new ProductMetadata(p.price, p.priceString, p.descriptionJson));
		}

		// Test-only. Whether a purchase of an available product is paid (default: not paid, failing with PaymentDeclined).
		public static void SetPurchaseOutcome(bool purchasePaid, PurchaseFailureReason failureReason = PurchaseFailureReason.PaymentDeclined)
		{
			paid = purchasePaid;
			failure = failureReason;
		}

		readonly IStoreListener listener;
		public ProductCollection products { get; }

		internal StandInStore(IStoreListener listener, Product[] all)
		{
			this.listener = listener;
			products = new ProductCollection(all);
		}

		public void InitiatePurchase(string productId)
		{
			Product product = products.all.FirstOrDefault(p => p.definition.id == productId);
			if (product == null || !product.availableToPurchase) listener.OnPurchaseFailed(product, PurchaseFailureReason.ProductUnavailable);
			else if (paid) listener.ProcessPurchase(new PurchaseEventArgs(product));
			else listener.OnPurchaseFailed(product, failure);
		}
	}
}
