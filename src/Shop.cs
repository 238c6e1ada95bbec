/*
 * Loads in-app products through Unity IAP and exposes their prices and extra data, keyed by the
 * game's own buy IDs. productIDs maps each buy ID to a store product ID from configuration, and
 * building it also fills the consumables list that LoadProducts registers. StoreListener receives
 * the store's callbacks, keeps the purchasable products, and forwards load and purchase results to
 * static delegates. Lookups and purchases therefore need LoadProducts to have succeeded first;
 * before that the product table is empty and HasProduct returns false.
 */
using System.Collections.Generic;
using UnityEngine.Purchasing;
using UnityEngine.Purchasing.Security;
using UnityEngine;

public static class Shop
{

	/// <summary>
	/// Per-product data read from store metadata, with extra fields carried as a JSON object
	/// embedded in the localized description.
	/// </summary>
	public class ProductData
	{
		public float			price;
		public string			localizedPriceString;
		public string			localizedDescription;
		Dictionary<string, object> _json;


		public ProductData()
		{
				
		}


		public ProductData( Product	product )
		{
			localizedPriceString = product.metadata.localizedPriceString;
			localizedDescription = product.metadata.localizedDescription;
			// localizedPrice is a decimal, so narrowing it to float can lose precision.
			price = (float)product.metadata.localizedPrice;

		}


		public Dictionary<string, object >json
		{
			get
			{
				// Parsed lazily from the text between the first { and the last }: for a
				// description of Gold {"coins":500} that text is {"coins":500}. With no such span,
				// _json stays null and the search repeats on every access.
				if( _json == null )
				{
					int start = localizedDescription.IndexOf( "{" );
					int end = localizedDescription.LastIndexOf( "}" );
					if( start != -1 && start < end ) 
					{
						_json = (Dictionary<string, object>)Utils.HomogeniseObject( tiny.jsontocs.FromJson( 
						localizedDescription.Substring( start, end - start + 1 ) ) );
						
					}
				}
				return _json;
			}
		}
	}


	public class CoinData : ProductData
	{
		public CoinData() {}
		public CoinData( Product product ) : base( product ) {}


		public int			coins
		{
			get
			{
				// Yields -1 unless the key exists and the parsed value is exactly an int, so a
				// value parsed as another numeric type also gives -1.
				if( json != null && json.ContainsKey( "coins" ) && json[ "coins" ].GetType() == typeof( int ) ) return (int)json[ "coins" ];
				return -1;
			}
		}

	}


	public class MembershipData : ProductData
	{
		public MembershipData() {}
		public MembershipData( Product product ) : base( product ) {}


		public int			multiplier
		{
			get
			{
				// Every getter here follows the same rule: it returns the typed value when
				// present, and otherwise -1 for numbers and null for strings.
				if( json != null && json.ContainsKey( "multiplier" ) && json[ "multiplier" ].GetType() == typeof( int ) ) return (int)json[ "multiplier" ];
				return -1;
			}
		}

		public int			cards
		{
			get
			{
				if( json != null && json.ContainsKey( "cards" ) && json[ "cards" ].GetType() == typeof( int ) ) return (int)json[ "cards" ];
				return -1;
			}
		}

		public string			message
		{
			get
			{
				if( json != null && json.ContainsKey( "msg" ) && json[ "msg" ].GetType() == typeof( string ) ) return (string)json[ "msg" ];
				return null;
			}
		}

		public string			description
		{
			get
			{
				if( json != null && json.ContainsKey( "description" ) && json[ "description" ].GetType() == typeof( string ) ) return (string)json[ "description" ];
				return null;
			}
		}
	}


	private class StoreListener : IStoreListener
	{
		public IStoreController storeController;
		public Dictionary<string, Product> products = new Dictionary<string, Product>( );


		public StoreListener()
		{
		}


		public void OnInitialized( IStoreController controller, IExtensionProvider extensions )
		{
			storeController = controller;
			foreach (var product in storeController.products.all)
			{
				// Only products the store marks as available are kept, keyed by store ID, so
				// unavailable ones look missing to HasProduct.
				if( product.availableToPurchase ) products[ product.definition.id ] = product;
			}
			
			OnProductsLoaded(true);
		}


		public void OnInitializeFailed( InitializationFailureReason error )
		{
			OnProductsLoaded(false);
		}


		public PurchaseProcessingResult ProcessPurchase( PurchaseEventArgs e )
		{
			// Returning Complete tells Unity IAP the purchase is finished as soon as the callback
			// has been notified.
			OnProductPurchased( true, e.purchasedProduct.definition.id );
			return PurchaseProcessingResult.Complete;
		}


		public void OnPurchaseFailed( Product product, PurchaseFailureReason reason )
		{
			OnProductPurchased(false, product.definition.id );
		}
	}


	public delegate void		LoadedDelegate( bool bSuccess );
	private static LoadedDelegate	loadedDelegate;

	public delegate void		PurchaseDelegate( bool bSuccess, string id );
	private static PurchaseDelegate	purchaseDelegate;


	private static StoreListener	storeListener = new StoreListener();
	private static List<string> consumables = new List<string>();
	private static List<string> non_consumables = new List<string>();
	private static bool			initialisedAndLoaded = false;
	private static Dictionary<string, string> _productIDs;
	static Dictionary<string, string> 	productIDs 
	{
		get
		{
			// Built once: both config tables go into one map and every store ID is listed as
			// consumable. A buy ID repeated across the tables makes Add throw.
			if( _productIDs == null )
			{
				_productIDs = new Dictionary<string, string>();
				foreach( KeyValuePair<string,string> productList in Common.appConfig.buyIDs )
				{
					consumables.Add( productList.Value );
					_productIDs.Add( productList.Key, productList.Value );
				}
				foreach( KeyValuePair<string,string> productList in Common.appConfig.buyMembershipIDs )
				{
					consumables.Add( productList.Value );
					_productIDs.Add( productList.Key, productList.Value );
				}
			}
			return _productIDs;
		}
	}


	public static bool ProductsLoaded()
	{
		return initialisedAndLoaded;
	}


	public static void LoadProducts( LoadedDelegate	callback = null )
	{
		// Remove-then-add keeps one copy of a repeated callback; callbacks are never cleared, so
		// each one hears every later load result.
		loadedDelegate -= callback;
		loadedDelegate += callback;
			
		// With no network the load fails at once, without contacting the store.
		if( Application.internetReachability == NetworkReachability.NotReachable )
		{
			OnProductsLoaded(false);
			return;
		}
		var module = StandardPurchasingModule.Instance();
		var builder = ConfigurationBuilder.Instance(module);
	
		// Reading productIDs forces the lazy build, which is what fills consumables before the
		// loops below.
		_productIDs = productIDs;
		
		foreach (var id in consumables)
		{
			builder.AddProduct(id, ProductType.Consumable);
		}
		
		foreach (var id in non_consumables)
		{
			builder.AddProduct(id, ProductType.NonConsumable);
		}
		
		UnityPurchasing.Initialize(storeListener, builder);
	}


	private static void OnProductsLoaded(bool bSuccess)
	{
		// A later failed load resets the loaded flag to false.
		initialisedAndLoaded = bSuccess;
		if (loadedDelegate != null) loadedDelegate(bSuccess);
	}


	public static CoinData GetCoinData( string buyID)
	{
		// An unknown buyID throws from the productIDs lookup, while a known one that the store did
		// not return gives null.
		return storeListener.products.ContainsKey( productIDs[ buyID] ) ? new CoinData( storeListener.products[ productIDs[ buyID] ] ) : null;
	}


	public static MembershipData GetMembershipData( string buyID)
	{
		return storeListener.products.ContainsKey( productIDs[ buyID] ) ? new MembershipData( storeListener.products[ productIDs[ buyID] ] ) : null;
	}


	public static bool HasProduct(string buyID)
	{
		return true == storeListener.products.ContainsKey(productIDs[buyID]);
	}


	public static void BuyProduct( string buyID, PurchaseDelegate	callback = null )
	{
		// Looked up first, so an unknown buyID throws before any callback is set.
		string storeID = productIDs[buyID];

		if( HasProduct(buyID) )
		{
            purchaseDelegate -= callback;
            // The assignment replaces any earlier purchase callback, so only the latest buyer is
            // notified.
            purchaseDelegate = callback;
			storeListener.storeController.InitiatePurchase( storeID );
			return;
		}
		
		Debug.Log("missing product: " + buyID);
		// A product the store never loaded fails synchronously, so the callback runs before
		// BuyProduct returns.
		purchaseDelegate = callback;
		OnProductPurchased( false, storeID );

	}


	private static void OnProductPurchased(bool bSuccess, string storeID = null)
	{
		Debug.Log("item purchase " + (bSuccess ? "succeeded" : "failed"));
		// The callback receives the key that productIDs.Inverse() holds for the store ID, and it
		// stays registered after the call.
		if (purchaseDelegate != null) purchaseDelegate(bSuccess, productIDs.Inverse()[storeID]);
	}
}
