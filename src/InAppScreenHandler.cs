/*
 * Runs the store screen. On enable it shows the coin or cash panel chosen by
 * Constants.CashSelected and slides in. While enabled, it listens to InAppHandler so it can
 * refresh the balance labels and record ad removal. Offer buttons start purchases and log an
 * analytics design event; closing slides the screen out and then deactivates it.
 */
using UnityEngine;
using Prime31;
using GameAnalyticsSDK;


public class InAppScreenHandler : MonoBehaviour {

	public TextMesh coinCurrency;    
	public TextMesh cashCurrency;
	public GameObject CoinsPanel;
	public GameObject CashPanel;
	
	void Start () {
		// initialize is guarded, so calling it here as well as from InAppHandler.Start starts
		// billing only once.
		InAppHandler.initialize();
		reloadCash();
	}
	
	void OnEnable(){
		
		print(Constants.CashSelected);
		
		if (Constants.CashSelected){
			CashPanel.SetActive(true);
			CoinsPanel.SetActive(false);
		}
		else{
			CoinsPanel.SetActive(true);
			CashPanel.SetActive(false);
		}
		
		LeanTween.moveLocalY(gameObject, 20, 1).setEase(LeanTweenType.easeInBack);
		InAppHandler.AdStatusRecieved+=AdStatus;

		// The labels are read again from PreferenceManager, not from the event's amount. By the
		// time CashPurchased fires on Android, InAppHandler has already added the purchase.
		InAppHandler.CashPurchased += updateCash;
	}
	void onGetCash(){
		Constants.CashSelected = true;
		CashPanel.SetActive(true);
		CoinsPanel.SetActive(false);
	}
	void OnDisable(){
		
		InAppHandler.AdStatusRecieved-=AdStatus;
		InAppHandler.CashPurchased -= updateCash;
	}
	
	void updateCash(int c){
		print("Coins bought" + c);
		reloadCash();
	}

	void reloadCash(){
		coinCurrency.text = ""+PreferenceManager.getPlayerCoins();
		cashCurrency.text = ""+PreferenceManager.getPlayerCash();
	}
	
	void AdStatus(bool status){
		print("Ad Status = " + status);
		
		if (status)
		{
			// Only true is acted on; the false sent by inventory queries leaves AdsRemoved as it
			// was.
			PreferenceManager.AdsRemoved = true;
		}
		
		
	}
	
	void Offer1Selected(){
		
		InAppHandler.Purchase_Cash1();
		
		// The event name includes the current level; at level 3 it is "Level3:Store:Coins25".
		GameAnalytics.NewDesignEvent("Level"+PreferenceManager.getLevelNumber()+":Store:Coins25");
	}

	void Offer2Selected(){
		
		InAppHandler.Purchase_Cash2();
		
		GameAnalytics.NewDesignEvent("Level"+PreferenceManager.getLevelNumber()+":Store:Coins75");
	}

	void Offer3Selected(){
		
		InAppHandler.Purchase_Cash3();
		
		GameAnalytics.NewDesignEvent("Level"+PreferenceManager.getLevelNumber()+":Store:Coins150");
	}
	
	void Offer4Selected(){
		
		InAppHandler.Purchase_Cash4();
		
		GameAnalytics.NewDesignEvent("Level"+PreferenceManager.getLevelNumber()+":Store:Coins275");
	}

	void Offer5Selected(){
	
		InAppHandler.Purchase_Cash5();
		
		GameAnalytics.NewDesignEvent("Level"+PreferenceManager.getLevelNumber()+":Store:Cash50000");
	}
	
	// Store Close button pressed handling closing store panel
	public void OnClosePressed(){
		// The screen is deactivated only when the slide-out tween ends. OnDisable then removes the
		// InAppHandler subscriptions.
		LeanTween.moveLocalY(gameObject, 500, 1).setEase(LeanTweenType.easeSpring).onComplete += delegate {
			gameObject.SetActive(false);
		};
	}

    
}
