/*
 * Connects the game to Google Play in-app billing and turns verified purchases into coins, cash or
 * ad removal. Billing is started once through the static initialize. While this component is
 * enabled, it listens to GoogleIABManager events. When billing is supported, it queries the
 * inventory for all fifteen product ids. Each returned purchase, and each newly completed one, is
 * sent with its signature to ServerCallHandler for verification. A successful verification
 * consumes the product, adds to the balances stored by PreferenceManager, and raises the static
 * events that store screens subscribe to.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using Prime31;

// This class handles In App Handling of purchases, transactions, restore.
public class InAppHandler : MonoBehaviour
{
	
	//STORE product id
	public const string InAppID_AdRemoval = "tsb.noads";
	/// <summary>
	/// Store product ids. The full list of fifteen ids is written out in billingSupportedEvent,
	/// purchaseFailedEvent and RestorePurchases, so a new product has to be added to all three
	/// arrays as well as to updateDataOnInAppSuccess.
	/// </summary>
	public const string InAppID_Coins1 = "aape0001";
	public const string InAppID_Coins2 = "aape0002";
	public const string InAppID_Coins3 = "aape0003";
	public const string InAppID_Coins4 = "aape0004";
	public const string InAppID_Coins5 = "aape0005";
	public const string InAppID_Coins6 = "aape0006";
	public const string InAppID_Coins7 = "aape0007";
	public const string InAppID_Cash1 = "aape0008";
	public const string InAppID_Cash2 = "aape0009";
	public const string InAppID_Cash3 = "aape0010";
	public const string InAppID_Cash4 = "aape0011";
	public const string InAppID_Cash5 = "aape0012";
	public const string InAppID_Cash6 = "aape0013";
	public const string InAppID_Cash7 = "aape0014";
	
	//Constant quantity of item in store
	public const int Coins1 = 15;
	/// <summary>
	/// Amount granted for each coin product, added through PreferenceManager.incrementPlayerCoins.
	/// For example, a verified InAppID_Coins3 adds Coins3, which is 80 coins.
	/// </summary>
	public const int Coins2 = 30;
	public const int Coins3 = 80;
	public const int Coins4 = 165;
	public const int Coins5 = 250;
	public const int Coins6 = 520;
	public const int Coins7 = 900;
	
	/// <summary>
	/// Amount granted for each cash product, added through PreferenceManager.incrementPlayerCash.
	/// Each amount is also the value passed to CashPurchased.
	/// </summary>
	public const int Cash1 = 3750;
	public const int Cash2 = 7500;
	public const int Cash3 = 20000;
	public const int Cash4 = 41250;
	public const int Cash5 = 62500;
	public const int Cash6 = 130000;
	public const int Cash7 = 225000;
	
	private bool doneInit;
	private bool shownOnce;
	
	/// <summary>
	/// Set to true by billingSupportedEvent just before the first inventory query is sent.
	/// </summary>
	public static bool ShouldQueryInventory=false;
	/// <summary>
	/// Becomes true once the ad-removal product is verified. After that, inventory callbacks stop
	/// sending AdStatusRecieved(false). It is a static field and is not stored by this class.
	/// </summary>
	public static bool areAdsDisabled = false;
	
	/// <summary>
	/// These four events start with an empty delegate, so Invoke needs no null check even when
	/// nothing has subscribed.
	/// </summary>
	public static event Action<bool> AdStatusRecieved=delegate{};
	public static event Action<int> CashPurchased=delegate{};
	public static event Action InAppCanceled=delegate{};
	/// <summary>
	/// InAppCompleted is cleared right after each invocation, so a subscriber is called for one
	/// completed purchase only.
	/// </summary>
	public static event Action InAppCompleted=delegate{};
	public static event Action ContinuePurchased;
    public static event Action AirstrikePurchased;
	
	#region unity monobehaviour lifecycle
	public void Start()
	{
		// Keeps this object alive across scene loads, so its billing subscriptions stay in place
		// during the whole session.
		DontDestroyOnLoad(this);
		initialize();
	}
	
	/// <summary>
	/// A static guard shared by every caller: InAppScreenHandler.Start also calls initialize, and
	/// GoogleIAB.init runs only the first time.
	/// </summary>
	static bool initialized = false;
	public static void initialize()
	{
		if (!initialized)
		{
			//Initialize Google IAB with Proper public key
			//######################_PASTE YOUR PUBLIC KEY HERE_#####################################
			var key = "YOUR_GOOGLE_PLAY_PUBLIC_KEY";
			// The reply arrives later as billingSupportedEvent or billingNotSupportedEvent. Those
			// events reach this class only while it is enabled.
			GoogleIAB.init(key); //Change key
			Debug.Log("after init");
			initialized = true;
		}
		else
		{
			Debug.Log("InApp Already initialized.");
		}
	}
	
	void OnEnable()
	{
		// Listen to all events for illustration purposes
		GoogleIABManager.billingSupportedEvent += billingSupportedEvent;
		// Each subscription here has a matching removal in OnDisable. Both lists must be changed
		// together, or a handler would stay attached to the static manager events.
		GoogleIABManager.billingNotSupportedEvent += billingNotSupportedEvent;
		GoogleIABManager.queryInventorySucceededEvent += queryInventorySucceededEvent;
		GoogleIABManager.queryInventoryFailedEvent += queryInventoryFailedEvent;
		GoogleIABManager.purchaseCompleteAwaitingVerificationEvent += purchaseCompleteAwaitingVerificationEvent;
		GoogleIABManager.purchaseSucceededEvent += purchaseSucceededEvent;
		GoogleIABManager.purchaseFailedEvent += purchaseFailedEvent;
		GoogleIABManager.consumePurchaseSucceededEvent += consumePurchaseSucceededEvent;
		GoogleIABManager.consumePurchaseFailedEvent += consumePurchaseFailedEvent;
	}
	
	
	void AdStatus(bool status)
	{
		print("Ad Status = " + status);
	}
	
	//remove all event handlers
	void OnDisable()
	{
		GoogleIABManager.billingSupportedEvent -= billingSupportedEvent;
		GoogleIABManager.billingNotSupportedEvent -= billingNotSupportedEvent;
		GoogleIABManager.queryInventorySucceededEvent -= queryInventorySucceededEvent;
		GoogleIABManager.queryInventoryFailedEvent -= queryInventoryFailedEvent;
		GoogleIABManager.purchaseCompleteAwaitingVerificationEvent -= purchaseCompleteAwaitingVerificationEvent;
		GoogleIABManager.purchaseSucceededEvent -= purchaseSucceededEvent;
		GoogleIABManager.purchaseFailedEvent -= purchaseFailedEvent;
		GoogleIABManager.consumePurchaseSucceededEvent -= consumePurchaseSucceededEvent;
		GoogleIABManager.consumePurchaseFailedEvent -= consumePurchaseFailedEvent;
	}


	void OnDestroy()
	{
	}
	#endregion


	void itemDataRequestFailedEvent()
	{
		Debug.Log("itemDataRequestFailedEvent");
	}


	void purchaseUpdatesRequestFailedEvent()
	{
		Debug.Log("purchaseUpdatesRequestFailedEvent");
	}


	void onSdkAvailableEvent(bool isTestMode)
	{
		Debug.Log("onSdkAvailableEvent. isTestMode: " + isTestMode);
	}


	void onGetUserIdResponseEvent(string userId)
	{
		Debug.Log("onGetUserIdResponseEvent: " + userId);
	}

	#region event listeners
	// Called only once on each session launch
	void billingSupportedEvent()
	{
		Debug.Log("billingSupportedEvent");
		// This is the first inventory query. Its results go to queryInventorySucceededEvent, which
		// verifies any purchases the player already owns.
		ShouldQueryInventory=true;
		GoogleIAB.queryInventory(new string[] { InAppID_AdRemoval, InAppID_Coins1, InAppID_Coins2, InAppID_Coins3, InAppID_Coins4, InAppID_Coins5, InAppID_Coins6, InAppID_Coins7, InAppID_Cash1, InAppID_Cash2,InAppID_Cash3,InAppID_Cash4,InAppID_Cash5,InAppID_Cash6,InAppID_Cash7});

	}
	
	void billingNotSupportedEvent(string error)
	{
		Debug.Log("billingNotSupportedEvent: " + error);
	}
	
	void purchaseSucceededEvent(GooglePurchase purchase)
	{
		// Nothing is granted here; rewards are given only through verifyReceiptForAndroid.
		Debug.Log("purchaseSucceededEvent: " + purchase);
		
	}
	
	/// <summary>
	/// All the active subscriptions and non-consumables (an unlocked level or qualified item)
	/// that the player owns will be returned here. Consumable products that have not been
	/// consumed will be here as well and since you cannot consume them, they will show
	/// in the outstanding purchases.
	/// </summary>
	/// <param name="purchases">Purchases.</param>
	/// <param name="skus">Skus.</param>.
	void queryInventorySucceededEvent(List<GooglePurchase> purchases, List<GoogleSkuInfo> skus)
	{
		Debug.Log(string.Format("queryInventorySucceededEvent. total purchases: {0}, total skus: {1}", purchases.Count, skus.Count));
		Prime31.Utils.logObject(purchases);
		Prime31.Utils.logObject(skus);
		// Store prices are recorded by product id in Constants.InApp_PriceList, so the UI can show
		// them.
		for (int i = 0; i < skus.Count; i++) {
			Constants.InApp_PriceList.Add(skus[i].productId,skus[i].price);
			Debug.LogError(" InAPPGw ..."+skus[i].productId + " _____ " + skus[i].price);
		}
		
		// Every owned item goes through server verification. This includes ad removal and any
		// consumable that was never consumed. For example, a coin pack from an interrupted
		// purchase is granted here and then consumed.
		for (int i = 0; i < purchases.Count; i++) {
			
			GooglePurchase p=purchases[i];
			verifyReceiptForAndroid(p.originalJson, p.signature);
			
		}
		
		// Listeners hear false only while no ad-removal grant has set areAdsDisabled.
		if (!areAdsDisabled){
			AdStatusRecieved.Invoke(false);
		}
	}
	
	void queryInventoryFailedEvent(string error)
	{
		Debug.Log("queryInventoryFailedEvent: " + error);
		// A failed query also reports that ads are on, unless they were already disabled.
		if (!areAdsDisabled){
			AdStatusRecieved.Invoke(false);
		}
	}
	
	void purchaseCompleteAwaitingVerificationEvent(string purchaseData, string signature)
	{
		Debug.Log("purchaseCompleteAwaitingVerificationEvent. purchaseData: " + purchaseData + ", signature: " + signature);
		// This is the normal path for a new purchase: the store hands over the raw purchase JSON
		// and its signature, and they go to the server.
		verifyReceiptForAndroid(purchaseData, signature);
		
	}

	#endregion

	#region Server Side Verification
	public void verifyReceiptForAndroid(string purchaseData, string signature)
	{
		Debug.Log("verifyReceiptForAndroid. purchaseData: " + purchaseData + ", signature: " + signature);
		// The server's reply picks the product through the sku it returns. Only
		// ResponceStatusCodes.Success grants anything. Every other code is only logged, and the
		// product is left unconsumed.
		ServerCallHandler.VerifyInappPurchase(this,purchaseData,signature,delegate (ServerConstants.ResponceStatusCodes code, string msg, string sku) {
			
			switch(code)
			{
			case ServerConstants.ResponceStatusCodes.Success:
				ServerCallHandler.PrintMessageInLog("Verification Success: " + msg);
				Debug.Log("Purchase successful with Product_id: " + sku);
				updateDataOnInAppSuccess(sku);
				break;
				
			default:
				ServerCallHandler.PrintMessageInLog("Verification Failed: " + msg);
				break;
			}
		});
	}
	
	/// <summary>
	/// The argument is the product id confirmed by the server. Each id is compared with every known
	/// product. The ids are distinct, so at most one branch runs, and an unknown id grants nothing.
	/// For example, InAppID_Cash3 consumes the product, adds 20000 cash, and sends
	/// CashPurchased(20000).
	/// </summary>
	void updateDataOnInAppSuccess(string purchase)
	{
		Debug.Log("purchaseSucceededEvent: " + purchase);

		// Invoke to handle postTransaction Events
		InAppCompleted.Invoke();
		// Clearing the event after the call makes the post-transaction callbacks one-shot. A
		// screen must subscribe again for its next purchase.
		InAppCompleted = delegate{};
		
		
		// Handle Different Purchase Cases 
		
		if (purchase.Equals(InAppID_AdRemoval)){
			// Ad removal is never consumed, so later inventory queries keep returning it and it is
			// granted again.
			AdStatusRecieved.Invoke(true);
			
			areAdsDisabled = true;
			
			
		}
		
		if (purchase.Equals(InAppID_Coins1))
		{
			// The product is consumed before the balance is added, so the same product can be
			// bought again. CashPurchased carries the amount for both coin and cash packs.
			GoogleIAB.consumeProduct(InAppID_Coins1);
			PreferenceManager.incrementPlayerCoins(Coins1);

			CashPurchased.Invoke(Coins1);
		}

		if (purchase.Equals(InAppID_Coins2))
		{
			GoogleIAB.consumeProduct(InAppID_Coins2);
			PreferenceManager.incrementPlayerCoins(Coins2);

			CashPurchased.Invoke(Coins2);
		}


		if (purchase.Equals(InAppID_Coins3))
		{
			GoogleIAB.consumeProduct(InAppID_Coins3);
			PreferenceManager.incrementPlayerCoins(Coins3);

			CashPurchased.Invoke(Coins3);
		}
		
		if (purchase.Equals(InAppID_Coins4))
		{
			GoogleIAB.consumeProduct(InAppID_Coins4);
			PreferenceManager.incrementPlayerCoins(Coins4);

			CashPurchased.Invoke(Coins4);
		}
		
		if (purchase.Equals(InAppID_Coins5))
		{
			GoogleIAB.consumeProduct(InAppID_Coins5);
			PreferenceManager.incrementPlayerCoins(Coins5);

			CashPurchased.Invoke(Coins5);
		}
		
		if (purchase.Equals(InAppID_Coins6))
		{
			GoogleIAB.consumeProduct(InAppID_Coins6);
			PreferenceManager.incrementPlayerCoins(Coins6);

			CashPurchased.Invoke(Coins6);
		}
		
		if (purchase.Equals(InAppID_Coins7))
		{
			GoogleIAB.consumeProduct(InAppID_Coins7);
			PreferenceManager.incrementPlayerCoins(Coins7);

			CashPurchased.Invoke(Coins7);
		}
		
		if (purchase.Equals(InAppID_Cash1))
		{
			GoogleIAB.consumeProduct(InAppID_Cash1);
			PreferenceManager.incrementPlayerCash(Cash1);

			CashPurchased.Invoke(Cash1);
		}

		if (purchase.Equals(InAppID_Cash2))
		{
			GoogleIAB.consumeProduct(InAppID_Cash2);
			PreferenceManager.incrementPlayerCash(Cash2);

			CashPurchased.Invoke(Cash2);
		}
		
		if (purchase.Equals(InAppID_Cash3))
		{
			GoogleIAB.consumeProduct(InAppID_Cash3);
			PreferenceManager.incrementPlayerCash(Cash3);

			CashPurchased.Invoke(Cash3);
		}
		
		if (purchase.Equals(InAppID_Cash4))
		{
			GoogleIAB.consumeProduct(InAppID_Cash4);
			PreferenceManager.incrementPlayerCash(Cash4);

			CashPurchased.Invoke(Cash4);
		}
		
		if (purchase.Equals(InAppID_Cash5))
		{
			GoogleIAB.consumeProduct(InAppID_Cash5);
			PreferenceManager.incrementPlayerCash(Cash5);

			CashPurchased.Invoke(Cash5);
		}

		if (purchase.Equals(InAppID_Cash6))
		{
			GoogleIAB.consumeProduct(InAppID_Cash6);
			PreferenceManager.incrementPlayerCash(Cash6);

			CashPurchased.Invoke(Cash6);
		}

		if (purchase.Equals(InAppID_Cash7))
		{
			GoogleIAB.consumeProduct(InAppID_Cash7);
			PreferenceManager.incrementPlayerCash(Cash7);

			CashPurchased.Invoke(Cash7);
		}

	}
	#endregion

	void purchaseFailedEvent(string error, int errorCode)
	{
		
		Debug.Log("purchaseFailedEvent: " + error);
		
		// An already-owned product is requeried instead of cancelled. The inventory path then
		// verifies it, grants it and consumes it.
		if (error.Contains("Item Already Owned"))
		{
			Debug.Log("Item Already Owned, now querying");
			GoogleIAB.queryInventory(new string[] { InAppID_AdRemoval, InAppID_Coins1, InAppID_Coins2, InAppID_Coins3, InAppID_Coins4, InAppID_Coins5, InAppID_Coins6, InAppID_Coins7, InAppID_Cash1, InAppID_Cash2, InAppID_Cash3, InAppID_Cash4, InAppID_Cash5, InAppID_Cash6, InAppID_Cash7 });
			
		}
		else
		{
			//Invoke the user cancelled transaction function
			InAppCanceled.Invoke();
			InAppCanceled = delegate{};
		}
	}

	#region Consumables
	void consumePurchaseSucceededEvent(GooglePurchase purchase)
	{
		Debug.Log("consumePurchaseSucceededEvent: " + purchase);
	}
	
	
	void consumePurchaseFailedEvent(string error)
	{
		Debug.Log("consumePurchaseFailedEvent: " + error);
	}
	#endregion
	
	
	//Start Purchasing simple package
	public static void Purchase_AdRemoval()
	{
		print("Purchasing ad removal");
		GoogleIAB.purchaseProduct(InAppID_AdRemoval);
	}
	
	/// <summary>
	/// Each Purchase_ method only starts the store flow for one id. The result comes back through
	/// purchaseCompleteAwaitingVerificationEvent or purchaseFailedEvent.
	/// </summary>
	public static void Purchase_Cash1()
	{
		GoogleIAB.purchaseProduct(InAppID_Cash1);
	}
	
	public static void Purchase_Cash2()
	{
		GoogleIAB.purchaseProduct(InAppID_Cash2);
	}

	public static void Purchase_Cash3()
	{
		GoogleIAB.purchaseProduct(InAppID_Cash3);
	}
	
	public static void Purchase_Cash4()
	{
		GoogleIAB.purchaseProduct(InAppID_Cash4);
	}
	
	public static void Purchase_Cash5()
	{
		GoogleIAB.purchaseProduct(InAppID_Cash5);
	}
	
	public static void Purchase_Cash6()
	{
		GoogleIAB.purchaseProduct(InAppID_Cash6);
	}
	
	public static void Purchase_Cash7()
	{
		GoogleIAB.purchaseProduct(InAppID_Cash7);
	}
	
	public static void Purchase_Coins1()
	{
		GoogleIAB.purchaseProduct(InAppID_Coins1);
	}
	
	public static void Purchase_Coins2()
	{
		GoogleIAB.purchaseProduct(InAppID_Coins2);
	}

	public static void Purchase_Coins3()
	{
		GoogleIAB.purchaseProduct(InAppID_Coins3);
	}
	
	public static void Purchase_Coins4()
	{
		GoogleIAB.purchaseProduct(InAppID_Coins4);
	}
	
	public static void Purchase_Coins5()
	{
		GoogleIAB.purchaseProduct(InAppID_Coins5);
	}
	
	public static void Purchase_Coins6()
	{
		GoogleIAB.purchaseProduct(InAppID_Coins6);
	}
	
	public static void Purchase_Coins7()
	{
		GoogleIAB.purchaseProduct(InAppID_Coins7);
	}
	
	//End Purchasing simple package
	
	//Restore Purchases (Queries for all prodcts and repurchases for consumable and non consumable)
	public static void RestorePurchases(){
		// This sends the same query as at billing startup, so every owned item is verified and
		// granted again by queryInventorySucceededEvent.
		GoogleIAB.queryInventory(new string[] { InAppID_AdRemoval, InAppID_Coins1, InAppID_Coins2, InAppID_Coins3, InAppID_Coins4, InAppID_Coins5, InAppID_Coins6, InAppID_Coins7, InAppID_Cash1, InAppID_Cash2, InAppID_Cash3, InAppID_Cash4, InAppID_Cash5, InAppID_Cash6, InAppID_Cash7 });
	}

	/// <summary>
	/// This only raises the events. It changes no stored balance and consumes nothing. It handles
	/// ad removal, Coins1 to Coins4 and Cash1 to Cash4; any other id does nothing.
	/// </summary>
	void purchaseSuccessfulEvent_iOS(string productID){
		Debug.Log("*****purchaseSuccessfulEvent: " + productID);
		
		// Handle Different Purchase Cases
		
		if (productID.Equals(InAppID_AdRemoval)){
			
			AdStatusRecieved.Invoke(true);
			
			areAdsDisabled = true;
		}
		
		if (productID.Equals(InAppID_Coins1))
		{
			CashPurchased.Invoke(Coins1);
		}
		
		if (productID.Equals(InAppID_Coins2))
		{
			CashPurchased.Invoke(Coins2);
		}
		
		if (productID.Equals(InAppID_Coins3))
		{
			CashPurchased.Invoke(Coins3);
		}
		
		if (productID.Equals(InAppID_Coins4))
		{
			CashPurchased.Invoke(Coins4);
		}
		
		if (productID.Equals(InAppID_Cash1))
		{
			CashPurchased.Invoke(Cash1);
		}
		
		if (productID.Equals(InAppID_Cash2))
		{
			CashPurchased.Invoke(Cash2);
		}
		if (productID.Equals(InAppID_Cash3))
		{
			CashPurchased.Invoke(Cash3);
		}
		
		if (productID.Equals(InAppID_Cash4))
		{
			CashPurchased.Invoke(Cash4);
		}
	}
	
	void purchaseFailureEvent_iOS(string productID) //sends back product id of product trationsaction was for
	{
		Debug.Log("IOS: ******Store purchase fail");
	}
}
