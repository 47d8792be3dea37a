/*
 * Drives the main-menu scene. It shows currencies, XP level and energy, and switches between the
 * start, store and level-select views by tweening panels and toggling buttons. Pressing Play goes
 * straight to level 1 on first launch and to level select otherwise. loadGameplayScene spends
 * energy, tweens the level panel away, fades and loads the gameplay scene, or opens the energy
 * panel when energy is short. Overlay panels are tracked by flags that OnBackButtonPressed checks
 * before currentView. InAppHandler events are subscribed in OnEnable and removed in OnDisable.
 */
using UnityEngine;
using System.Collections;
using System;
using GoogleMobileAds.Api;


public class MainMenu : MonoBehaviour
{
    public CameraFade fadeOverlay;
    public GameObject door;
    public GameObject player;

    public GameObject StorePrefab;
    public GameObject StoreScreen;
    public GameObject StoreButton;
    public GameObject PlayButton;
    public AnimateTweenUsingPositionArray BackButton;
    public AnimateTweenUsingPositionArray Energy;
    public AnimateTweenUsingPositionArray LevelsMain;
    public AnimateTweenUsingPositionArray RateUs;
    public AnimateTweenUsingPositionArray LevelUp;
    public AnimateTweenUsingPositionArray IAPScreen;
    public TextMesh connectingScreenTxt;
    public TextMesh coinCurrency, cashCurrency, energyFillText, levelNumber;
    public Transform levelBar;
    public TextMesh levelUpScreenVal, levelUpScreenReward;
    public TextMesh energyTime;
    public GameObject energyFillButton;
    public LevelButtonsInitializer levels;
    public LevelType selectedLevelType;
    public View currentView;
    bool isEnergyView = false;
    bool isHealthView = false;
    bool isLeaderboardView = false;
    public bool isIAPView = false;
    public Animator anim;
    /// <summary>
    /// Each event starts with an empty delegate, so raising it needs no null check even with no
    /// subscribers.
    /// </summary>
    public static event System.Action OnPlayPressed = delegate { };
    public static event System.Action OnPlayFromStore = delegate { };
    public static event System.Action OnLevel1Pressed = delegate { };
    public static event System.Action OnUpgradePressedEvent = delegate { };
    public static event System.Action OnBackPressed = delegate { };
    public static bool IsTutorialAllowed = false;
    public AudioSource energyRefillSound;
    public AudioSource energyConsumedSound;
    public AudioSource levelUpSound;
    /// <summary>
    /// Only OnBackButtonPressed reads this flag. It is set during panel tweens, the level-up and
    /// rate-us screens, and the item-selection delay.
    /// </summary>
    bool ignoreInput = false;
    private bool isOnConnectingScreen;
    public EnergyBar mEnergyBar;
    public Animator playerAnim;
    public bool isAttacking;
    public GameObject loading;
    public AudioSource shopSound;
    private bool isShowingConnectingForLeaderboard;
    private bool loadingEnergy;

    public void SetIgnoreInput(bool flag)
    {
        ignoreInput = flag;
    }

    void setDefaultLevels()
    {
        PreferenceManager.setLevelUnlocked(1);
    }

    /// <summary>
    /// Refreshes the bar from EnergyManager every 10 seconds until the component's GameObject is
    /// disabled or destroyed, so energy regained over time shows within about 10 s.
    /// </summary>
    IEnumerator UpdateEnergyBar()
    {

        while (true)
        {
            mEnergyBar.updateBar(EnergyManager.EnergyValue);
            yield return new WaitForSeconds(10);
        }
    }

    void Start()
    {      
        StartCoroutine(UpdateEnergyBar());
        fadeOverlay.SetScreenOverlayColor(new Color(0.0f, 0.0f, 0.0f, 0.0f));
        setDefaultLevels();
        // Level 1 is unlocked and item 1 marked bought on every start. An equipped value of 0 is
        // replaced by 1, so the store scroll and equipment have an item to point at.
        PreferenceManager.setitemBought(1);

        if (PreferenceManager.getItemEquipped() == 0)
        {
            PreferenceManager.setItemEquipped(1);
        }
     

        Constants.level = PreferenceManager.getXP_LEVEL();

        LeanTween.rotateX(StoreButton, 0f, 2).setEase(LeanTweenType.easeOutBounce);

        //updating the energy bar
        mEnergyBar.updateBar(EnergyManager.EnergyValue);

        GAManager.LogDesignEvent("SplashStart:MainMenuScreen");

        Constants.reset();

        reloadCash();

        Constants.Current_Scene=Constants.Android_Scene.MENU;

        int _xp = 1, _xp_c = 1;
        // getXP_LEVEL fills _xp and _xp_c by ref, and the bar's x scale is their ratio: 30 of 120
        // gives 0.25. Both start at 1 so the divisor is non-zero if the call leaves them
        // unchanged.
        int _count = PreferenceManager.getXP_LEVEL(ref _xp, ref _xp_c);
        levelNumber.text = _count.ToString();
        levelBar.localScale = new Vector3((float)_xp / (float)_xp_c, 1, 1);

        InAppHandler.initialize();

        reloadCash();

        showTapdaqAd();
    }

    void hideTapdaqAd()
    {

        FindObjectOfType<TapdaqManager>().GetComponent<TapdaqManager>().HideMainMenuAd();

        

    }
    void showTapdaqAd()
    {

        FindObjectOfType<TapdaqManager>().GetComponent<TapdaqManager>().showMainMenu();
      
       

    }



    void onStorePressed()
    {
        PlayButton.SetActive(false);
        StoreButton.SetActive(false);
        StorePrefab.GetComponent<NewStoreScript>().refreshItems();

        int _val = PreferenceManager.getItemEquipped();
        tk2dUIScrollableArea _clerkScrollArea = StoreScreen.gameObject.GetComponentInChildren<tk2dUIScrollableArea>();
        // The scroll offset is 0.1 per item index, so equipped item 1 scrolls to 0 and item 4 to
        // 0.3. An equipped value of 0 maps to 0 instead of -0.1.
        _clerkScrollArea.SetScrollPercentWithoutEvent(((_val - 1) == -1 ? 0 : (_val - 1)) * 0.1f);

        LeanTween.rotateX(StoreButton, 90, 1f);
        currentView = View.STORE;
        BackButton.MoveToPostion(0, false);
        shopSound.Play();
        LeanTween.rotateZ(StoreScreen, 0f, 1f).setEase(LeanTweenType.easeOutBack);

        GAManager.LogDesignEvent("Store");
    }

    public void ItemSelected()
    {
        ignoreInput = true;
        // Back presses are ignored for 0.9 s after a selection. Invoke finds
        // SelectionAnimationEnded by its name string, so renaming that method stops the flag from
        // clearing.
        Invoke("SelectionAnimationEnded", 0.9f);
    }

    void SelectionAnimationEnded()
    {
        ignoreInput = false;
    }

    // Main Menu Related Data
    void OnEnable()
    {
        InAppHandler.AdStatusRecieved += AdStatus;
        InAppHandler.CashPurchased += updateCash;
      
        StartCoroutine(CheckAdLoad());
    }

  
    IEnumerator CheckAdLoad() { 
              
        int i =0;
        // Polls once a second, at most 7 times, while TapdaqManager reports an ad available but
        // not yet loaded. If no ad is available, the loop is skipped and the loading overlay hides
        // at once. An ad that loads after 3 s hides it after about 3 s, and one that never loads
        // leaves it up for about 7 s.
        while(!(FindObjectOfType<TapdaqManager>().getIsMainMenuAdLoaded()) && i<7 && FindObjectOfType<TapdaqManager>().isAdAvailable)
        
        {
             yield return new WaitForSeconds(1);
             i++;
        }
        loading.SetActive(false);
    }

        
    void OnDisable()
    {
        // Removing the handlers from the static InAppHandler events mirrors OnEnable, so a
        // disabled or destroyed menu stops receiving purchase callbacks.
        InAppHandler.AdStatusRecieved -= AdStatus;
        InAppHandler.CashPurchased -= updateCash;
    }

    void Update()
    {

    }

    public void reloadCash()
    {
        coinCurrency.text = "" + PreferenceManager.getPlayerCoins();
        cashCurrency.text = "" + PreferenceManager.getPlayerCash();
    }

    void AdStatus(bool status)
    {
        print("Ad Status = " + status);
        // Only a true status changes anything, so a false status never turns ad removal back off
        // here.
        if (status == true)
        {
            PreferenceManager.AdsRemoved = true;
        }
    }

    void updateCash(int c)
    {
        print("Coins bought" + c);
        reloadCash();
    }

    void OnMoreGamePressed()
    {
    }

    public void OnPlayButtonPressed()
    {
        hideTapdaqAd();
        StoreButton.SetActive(false);
        PlayButton.SetActive(false);
        LeanTween.rotateY(door, -70f, 1f);
        // The first launch skips level select and goes to level 1 through loadGameplayScene, so
        // the energy check still applies.
        if (PreferenceManager.isFirstLaunch())
        {
            PreferenceManager.setFirstLaunch();
            Constants.Selected_Level = 1;
            GAManager.LogDesignEvent("SplashStart:MainMenuScreen:PlayButtonMainMenu");
            loadGameplayScene();
        }
        else
        {
            GAManager.LogDesignEvent("SplashStart:MainMenuScreen:PlayButtonMainMenu");
            currentView = View.LEVELS;
            levels.refreshLevels();
            LevelsMain.MoveToPostion(0, false);
            // The back button follows the level panel after a 0.5 s delay.
            BackButton.MoveToPostion(0, false, 0.5f);
        }
        GAManager.LogDesignEvent("SplashStart:MainMenuScreen:PlayButtonMainMenu:LevelScreen");
    }

    void enterPlayer()
    {
        player.GetComponentInChildren<EnterExitDoor>().overrideMovement = false;
        player.GetComponent<Controller3DExample1>().togglePosition();
    }

    public void loadGameplayScene()
    {
        // Energy is spent before the transition. The scene load starts only from the level panel's
        // tween-completion callback. Without enough energy, nothing is spent and the energy panel
        // opens instead.
        if (EnergyManager.HasEnoughEnergyToPlay())
        {
            EnergyManager.UseEnergy();
            mEnergyBar.updateBar(EnergyManager.EnergyValue);
            LevelsMain.MoveToPostion(1, false, 0f, delegate
            {
                StartCoroutine(loadLevelAfterDelay());
            });
        }
        else
        {
            OnEnergyPressed();
        }
    }

    IEnumerator loadLevelAfterDelay()
    {
        enterPlayer();
        GAManager.LogDesignEvent("SplashStart:MainMenuScreen:PlayButtonMainMenu:LevelScreen:Mission" + Constants.Selected_Level);
        // The scene switch happens 2 s into a 5 s fade to black. Current_Scene is set just before
        // loading so it already reads GAMEPLAY when the new scene starts.
        fadeOverlay.StartFade(new Color(0.0f, 0.0f, 0.0f, 1f), 5f);
        yield return new WaitForSeconds(2);
        Constants.Current_Scene= Constants.Android_Scene.GAMEPLAY;
        Application.LoadLevel("office environment");
    }

    void OnAdCoinsPressed()
    {
        SetIgnoreInput(true);
        Constants.IAPEventFlowString = "IAPScreen";
        GAManager.LogDesignEvent(Constants.IAPEventFlowString);
        isIAPView = true;
        IAPScreen.MoveToPostion(0, false, 0f, delegate { SetIgnoreInput(false); });
        hideTapdaqAd();
    }

    void OnAdCashPressed()
    {
        SetIgnoreInput(true);
        Constants.IAPEventFlowString = "IAPScreen";
        GAManager.LogDesignEvent(Constants.IAPEventFlowString);
        isIAPView = true;
        // onGetCash is sent by name once the IAP panel has finished moving in, and input is
        // released in the same callback.
        IAPScreen.MoveToPostion(0, false, 0f, delegate { IAPScreen.SendMessage("onGetCash"); SetIgnoreInput(false); });
    }

    public void OnBackButtonPressed()
    {
        print(currentView);
        if (ignoreInput)
        {
            return;
        }
        // Open overlays take the press first, the IAP panel before the energy panel, and each
        // returns after closing. Only with neither open does currentView decide. On the start
        // view, back quits the application.
        if (isIAPView)
        {
            isIAPView = false;
            IAPScreen.MoveToPostion(1, false, 0f, delegate { });
            return;
        }
        if (isEnergyView)
        {
            isEnergyView = false;
            Energy.MoveToPostion(1, false);
            return;
        }
        if (currentView == View.START)
        {
            Application.Quit();
        }
        else if (currentView == View.STORE)
        {
            BackButton.MoveToPostion(1, false);
            currentView = View.START;
            PlayButton.SetActive(true);
            StoreButton.SetActive(true);
            LeanTween.rotateX(StoreButton, 0f, 1f).setEase(LeanTweenType.easeOutBounce);
            LeanTween.rotateZ(StoreScreen, -180f, 1f).setEase(LeanTweenType.easeOutBack);
            // Leaving the store plays the menu player's one-second attack animation.
            StartCoroutine(attackCoroutine());
        }

        else if (currentView == View.LEVELS)
        {
            LeanTween.rotateY(door, 0f, 1f);
            currentView = View.START;
            LevelsMain.MoveToPostion(1, false, 0f, delegate { });
            PlayButton.SetActive(true);
            StoreButton.SetActive(true);
            BackButton.MoveToPostion(1, false);
        }
    }


    void OnEnergyPressed()
    {
        isEnergyView = true;
        // RemainingSeconds is shown in minutes as the energy time.
        int _remainingMins = (int)(EnergyManager.RemainingSeconds / 60);
        // Integer truncation applies here, so 150 seconds shows as 2.
        energyTime.text = (_remainingMins).ToString();
        // The refill button is offered only below 10, the value treated as full. At exactly 10,
        // the full-energy message replaces the text and the time is blanked.
        energyFillButton.SetActive(EnergyManager.EnergyValue < 10);
        if (EnergyManager.EnergyValue == 10)
        {
            energyFillText.text = "YOUR ENERGY IS CURRENTLY FULL.";
            energyTime.text = " ";

        }
        Energy.MoveToPostion(0, false);
        hideTapdaqAd();
    }

    void OnEnergyRefillPressed()
    {
        // A refill costs 10 coins and needs energy below full: 25 coins at 60% energy leaves 15
        // coins and full energy. With fewer than 10 coins, the in-app panel opens instead. With
        // enough coins but full energy, nothing happens.
        if (PreferenceManager.getPlayerCoins() >= 10 && EnergyManager.EnergyPercentage < 1)
        {
            EnergyManager.FillEnergy();
            PreferenceManager.decrementPlayerCoins(10);
            reloadCash();
            // Reuses the cancel handler to slide the energy panel out and clear isEnergyView.
            OnEnergyRefillCanceled();
            Methods.playSound(energyRefillSound);
            mEnergyBar.updateBar(EnergyManager.EnergyValue);
        }
        else if (PreferenceManager.getPlayerCoins() < 10)
        {
            StorePrefab.GetComponent<NewStoreScript>().ShowInAppPanel(true);
            // Setting isIAPView makes the next back press go to the IAP branch of
            // OnBackButtonPressed.
            isIAPView = true;
            OnEnergyRefillCanceled();

        }

    }

    void OnEnergyRefillCanceled()
    {
        isEnergyView = false;
        Energy.MoveToPostion(1, false);
    }

    void OnLevelUpContinuePressed()
    {
        SetIgnoreInput(false);
        // The rate-us prompt can appear only after the level-up panel has tweened away, at XP
        // levels 2 and 5, and only until the player answers yes or no. It sets ignoreInput again,
        // which blocks back presses while it is open.
        LevelUp.MoveToPostion(1, false, 0f, delegate
        {

            if (!PreferenceManager.HasRatedUs)
            {
                if (PreferenceManager.getXP_LEVEL() == 2 || PreferenceManager.getXP_LEVEL() == 5)
                {
                    RateUs.MoveToPostion(0, false);
                    SetIgnoreInput(true);
                }
            }

        });
    }


    void ShowLevelUpScreen(int level)
    {
        // Back presses stay blocked until OnLevelUpContinuePressed clears the flag.
        SetIgnoreInput(true);
        levelUpScreenVal.text = level.ToString();
        LevelUp.MoveToPostion(0, false);
        Methods.playSound(levelUpSound);
    }

    void RateUsYES()
    {
        // Yes and No both set HasRatedUs, which stops the prompt. Later leaves it unset, so the
        // prompt can return at the next qualifying XP level.
        PreferenceManager.HasRatedUs = true;
        RateUs.MoveToPostion(1, false);
        SetIgnoreInput(false);
        Application.OpenURL("market://details?id=com.example.agentadventure.prisonescape");
    }

    void RateUsNO()
    {
        PreferenceManager.HasRatedUs = true;
        RateUs.MoveToPostion(1, false);
        SetIgnoreInput(false);
    }

    void RateUsLATER()
    {
        RateUs.MoveToPostion(1, false);
        SetIgnoreInput(false);
    }

    IEnumerator attackCoroutine()
    {
        // Holds the Attacking bool true for one second, then clears it and resets AttackVal to 0.
        OnAttackStart();
        yield return new WaitForSeconds(1);
        OnAttackEnd();

    }

    public void OnAttackStart()
    {
        isAttacking = true;
        UpdateAttackStateMachine();
    }

    public void OnAttackEnd()
    {
        isAttacking = false;
        UpdateAttackStateMachine();

        playerAnim.SetFloat("AttackVal", 0.0f);
    }

    void UpdateAttackStateMachine()
    {
        Debug.Log("playerAnim.GetFloat('AttackVal'): " + playerAnim.GetFloat("AttackVal"));

        playerAnim.SetBool("Attacking", isAttacking);
    }


    public enum LevelType
    {
        SERIAL,
        RANDOM,
        SPECIAL
    }

    /// <summary>
    /// These three views are the only states OnBackButtonPressed acts on once no overlay is open.
    /// </summary>
    public enum View
    {
        START,
        STORE,
        LEVELS
    }
}
