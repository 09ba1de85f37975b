/*
 * Sets up Unity IAP with one consumable product and handles its purchase. The store controller and
 * extension provider are static and shared by all instances, so Start initializes only while no
 * controller exists. OnInitialized fills both, and IsInitialized requires both. BuyConsumable
 * looks up the product and starts an asynchronous purchase; ProcessPurchase, called back by the
 * store, sets CloudVariables.ImportantValues[1] to 1 for the recognized product. RestorePurchases
 * works only on iPhone and macOS players, through the Apple extension.
 */
using UnityEngine;
using System;
using UnityEngine.Purchasing;

public class InAppPurchase : MonoBehaviour, IStoreListener {

	/// <summary>
	/// Store-independent product ID that ProcessPurchase matches, using ordinal comparison, against
	/// the purchased product's definition id.
	/// </summary>
	public static string kProductIDConsumable = "consumable";
	private static string kProductNameAppleSubscription =  "com.unity3d.subscription.new";
	
	private static string kProductNameGooglePlayConsumable = "com.io_games.zic.zombies_in_city.apocalypse_survival_game_free";
	private static IStoreController m_StoreController;
	private static IExtensionProvider m_StoreExtensionProvider;
	
	void Start () {
		if (m_StoreController == null) InitializePurchasing();
	}
	
	public void InitializePurchasing() 
	{
		if (IsInitialized()) return;
		
		var builder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance());

		// The IDs map gives the store-specific identifier for this product under each store name.
		builder.AddProduct(kProductIDConsumable, ProductType.Consumable, new IDs(){
			{ kProductNameGooglePlayConsumable, "AppleAppStore" },
			{ kProductNameGooglePlayConsumable, "GooglePlay" },
		});
		
		
		// Initialization is asynchronous: until OnInitialized runs, BuyProductID and
		// RestorePurchases only log a failure.
		UnityPurchasing.Initialize (this, builder);
	}
	
	
	private bool IsInitialized()
	{
		return m_StoreController != null && m_StoreExtensionProvider != null;
	}
	
	
	public void BuyConsumable()
	{
		BuyProductID(kProductIDConsumable);
	}
	
	
	public void BuyNonConsumable()
	{
		
	}
	
	
	public void BuySubscription()
	{
		
	}
	
	
	void BuyProductID(string productId)
	{
		if (IsInitialized())
		{
			Product product = m_StoreController.products.WithID(productId);
			
			// A product that is unknown or not currently available is logged and not purchased.
			if (product != null && product.availableToPurchase)
			{
				Debug.Log (string.Format("Purchasing product asychronously: '{0}'", product.definition.id));
				m_StoreController.InitiatePurchase(product);
			}
			else
			{
				Debug.Log ("BuyProductID: FAIL. Not purchasing product, either is not found or is not available for purchase");
			}
		}
		else
		{
			Debug.Log("BuyProductID FAIL. Not initialized.");
		}
	}
	
	
	public void RestorePurchases()
	{
		if (!IsInitialized())
		{
			Debug.Log("RestorePurchases FAIL. Not initialized.");
			return;
		}
		
		if (Application.platform == RuntimePlatform.IPhonePlayer || Application.platform == RuntimePlatform.OSXPlayer)
		{
			Debug.Log("RestorePurchases started ...");

			var apple = m_StoreExtensionProvider.GetExtension<IAppleExtensions>();
			// Only the callback's result flag is logged here.
			apple.RestoreTransactions((result) => {
				Debug.Log("RestorePurchases continuing: " + result + ". If no further messages, no purchases available to restore.");
			});
		}
		else
		{
			Debug.Log("RestorePurchases FAIL. Not supported on this platform. Current = " + Application.platform);
		}
	}
	
	
	//  
	// --- IStoreListener
	//
	
	public void OnInitialized(IStoreController controller, IExtensionProvider extensions)
	{
		Debug.Log("OnInitialized: PASS");
		m_StoreController = controller;
		m_StoreExtensionProvider = extensions;
	}
	
	
	public void OnInitializeFailed(InitializationFailureReason error)
	{
		Debug.Log("OnInitializeFailed InitializationFailureReason:" + error);
	}
	
	
	public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs args) {
		if (String.Equals(args.purchasedProduct.definition.id, kProductIDConsumable, StringComparison.Ordinal))
		{
			Debug.Log(string.Format("ProcessPurchase: PASS. Product: '{0}'", args.purchasedProduct.definition.id));
			// Any number of purchases of the consumable leave the same value, 1, in this slot.
			CloudVariables.ImportantValues[1] = 1;
		}
		else
		{
			Debug.Log(string.Format("ProcessPurchase: FAIL. Unrecognized product: '{0}'", args.purchasedProduct.definition.id));
		}
		
		// Complete is returned for recognized and unrecognized products alike, so the store treats
		// every delivered purchase as finished.
		return PurchaseProcessingResult.Complete;
	}
	
	
	public void OnPurchaseFailed(Product product, PurchaseFailureReason failureReason)
	{
		Debug.Log(string.Format("OnPurchaseFailed: FAIL. Product: '{0}', PurchaseFailureReason: {1}", product.definition.storeSpecificId, failureReason));
	}
}
