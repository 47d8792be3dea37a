/*
 * Drives the Menu scene through its panels and the paths that leave it: progress display, play and
 * level choice gated by energy, the store, layered back-button handling, energy refills paid in
 * coins, the in-app screen and purchases. A purchase goes through GoogleIAB, which cancels it
 * unless TakeNextPurchaseAsPaid came first. It then goes through InAppHandler's receipt check
 * against VerificationServer, whose JSON reply decides whether the product is credited. Assertions
 * read panel positions, PreferenceManager values, EnergyManager and the captured log.
 */
using System;
using Prime31;
using UnityEngine;
using Xunit;

public class MenuTests : GameTest
{
    [Fact]
    public void MenuStartShowsProgressAndUnlocksTheFirstLevel()
    {
        // 150 XP shows level 2 with the level bar half full, in line with 100 XP per level. The
        // start also sets Constants.level to 2 and leaves level 1 unlocked and item 1 bought and
        // equipped.
        PreferenceManager.setXP(150);
        PreferenceManager.incrementPlayerCoins(12);
        Load("Menu");
        Assert.Equal("2", Text("levelNumber"));
        Assert.Equal(0.5f, Obj("levelBar").transform.localScale.x);
        Assert.Equal("12", Text("coinCurrency"));
        Assert.Equal("0", Text("cashCurrency"));
        Assert.Equal("10", Text("energyText"));
        Assert.True(PreferenceManager.getLevelUnlocked(1) && PreferenceManager.getItemBought(1));
        Assert.Equal(1, PreferenceManager.getItemEquipped());
        Assert.Equal(2, Constants.level);
        Assert.False(Obj("loading").activeSelf);
        Assert.Contains("Tapdaq: main menu ad asked for", Log);
    }

    [Fact]
    public void PlayOnFirstLaunchSpendsEnergyAndLoadsLevelOne()
    {
        Load("Menu");
        // On first launch, play spends energy at once, from 10 to 9, but the scene changes only
        // between 1 and 3 seconds later, straight into level 1.
        Do("tap MainMenu OnPlayButtonPressed", "wait 1");
        Assert.Equal("Menu", Scene);
        Assert.Equal(9, EnergyManager.EnergyValue);
        Do("wait 2");
        Assert.Equal("office environment", Scene);
        Assert.Equal("Night  1", Text("missionDetail1"));
    }

    [Fact]
    public void PlayOnLaterLaunchShowsTheLevelList()
    {
        // Once the first launch is recorded, play opens the level list and the back button
        // instead, and spends no energy.
        PreferenceManager.setFirstLaunch();
        Load("Menu");
        Do("tap MainMenu OnPlayButtonPressed", "wait 1");
        Assert.True(Shown("LevelsMain"));
        Assert.True(Shown("BackButton"));
        Assert.Equal(10, EnergyManager.EnergyValue);
        Assert.Equal("Menu", Scene);
    }

    [Fact]
    public void LevelButtonsShowLocksAndPlayTheirLevel()
    {
        // With levels 2 and 3 unlocked, button 3 is active and 4 is locked. MaxUnlockedLevel
        // becomes 3, and only the highest unlocked button is scaled up.
        PreferenceManager.setLevelUnlocked(2);
        PreferenceManager.setLevelUnlocked(3);
        Load("Menu");
        Do("wait 0.5");
        Assert.True(Obj("active3").activeSelf && !Obj("locked3").activeSelf);
        Assert.True(Obj("locked4").activeSelf && !Obj("active4").activeSelf);
        Assert.Equal(3, LevelButtonController.MaxUnlockedLevel);
        Assert.True(Obj("3").transform.localScale.x > 1 && Obj("2").transform.localScale.x == 1);
        Do("tap 3 OnPlayPressed", "wait 3");
        Assert.Equal("office environment", Scene);
        Assert.Equal("Night  3", Text("missionDetail1"));
    }

    [Fact]
    public void PlayWithoutEnergyOpensTheEnergyPanel()
    {
        Load("Menu");
        // Energy is set to 0 after the scene loads, with the last point counted from 30 s ago.
        // Tapping level 1 then stays in the menu and opens the energy panel, whose timer shows 9.
        PlayerPrefs.SetInt("Energy", 0);
        PlayerPrefs.SetString("EnergySince", (DateTimeOffset.UtcNow.ToUnixTimeSeconds() - 30).ToString());
        Do("tap 1 OnPlayPressed", "wait 3");
        Assert.Equal("Menu", Scene);
        Assert.True(Shown("Energy"));
        Assert.Equal("9", Text("energyTime"));
    }

    [Fact]
    public void StoreOpensAtTheEquippedItemAndBackClosesIt()
    {
        // The store opens scrolled to the equipped item. Item labels read bought, buy, equipped
        // and buy, and the screen's z rotation goes from 0 when open to -180 when closed.
        PreferenceManager.setitemBought(3);
        PreferenceManager.setItemEquipped(3);
        Load("Menu");
        Do("tap MainMenu onStorePressed", "wait 1.2");
        Assert.Equal(new[] { "BOUGHT", "BUY", "EQUIPPED", "BUY" }, new[] { Text("item1"), Text("item2"), Text("item3"), Text("item4") });
        Assert.Equal(0.2f, Get<tk2dUIScrollableArea>("StoreScrollArea").Value, 3);
        Assert.Equal(0f, Obj("StoreScreen").transform.localEulerAngles.z);
        Assert.True(Shown("BackButton") && !Obj("PlayButton").activeSelf);
        Do("tap MainMenu OnBackButtonPressed", "wait 1.2");
        Assert.Equal(-180f, Obj("StoreScreen").transform.localEulerAngles.z);
        Assert.True(!Shown("BackButton") && Obj("PlayButton").activeSelf);
    }

    [Fact]
    public void BackClosesTheTopmostLayerAndQuitsFromTheStartView()
    {
        Load("Menu");
        // The back press sent before the panels finish opening closes nothing. After that, each
        // back press removes only the top layer: the IAP screen first, then energy.
        Do("tap MainMenu OnEnergyPressed", "tap MainMenu OnAdCoinsPressed", "tap MainMenu OnBackButtonPressed", "wait 1");
        Assert.True(Shown("IAPScreen") && Shown("Energy"));
        Do("tap MainMenu OnBackButtonPressed", "wait 1");
        Assert.True(!Shown("IAPScreen") && Shown("Energy"));
        Do("tap MainMenu OnBackButtonPressed", "wait 1");
        Assert.False(Shown("Energy"));
        // A back press straight after ItemSelected does not quit; after a second of waiting, back
        // on the start view logs Application.Quit.
        Do("tap MainMenu ItemSelected", "tap MainMenu OnBackButtonPressed");
        Assert.DoesNotContain("Application.Quit", Log);
        Do("wait 1", "tap MainMenu OnBackButtonPressed");
        Assert.Contains("Application.Quit", Log);
    }

    [Fact]
    public void EnergyPanelShowsMinutesToTheNextPointAndRefillsForCoins()
    {
        Load("Menu");
        Do("tap MainMenu OnEnergyPressed");
        // With full energy there is nothing to refill, so the fill button is hidden.
        Assert.Equal("YOUR ENERGY IS CURRENTLY FULL.", Text("energyFillText"));
        Assert.False(Obj("energyFillButton").activeSelf);
        EnergyManager.UseEnergy();
        // After one point is used, 125 s since the count started gives 7 on the energy timer.
        PlayerPrefs.SetString("EnergySince", (DateTimeOffset.UtcNow.ToUnixTimeSeconds() - 125).ToString());
        Do("tap MainMenu OnEnergyPressed");
        Assert.Equal("7", Text("energyTime"));
        Assert.True(Obj("energyFillButton").activeSelf);
        // Refill with no coins opens the coin screen and leaves energy at 9. With 15 coins it
        // fills energy to 10, leaves 5 coins and closes the panel.
        Do("tap MainMenu OnEnergyRefillPressed", "wait 1");
        Assert.True(Obj("IAPScreen").activeSelf && Shown("IAPScreen"));
        Assert.Equal(9, EnergyManager.EnergyValue);
        PreferenceManager.incrementPlayerCoins(15);
        Do("tap MainMenu OnEnergyRefillPressed", "wait 1");
        Assert.Equal(10, EnergyManager.EnergyValue);
        Assert.Equal("5", Text("coinCurrency"));
        Assert.Equal("10", Text("energyText"));
        Assert.False(Shown("Energy"));
    }

    [Fact]
    public void InAppScreenShowsBalancesAndTheChosenPanel()
    {
        PreferenceManager.incrementPlayerCoins(25);
        PreferenceManager.setPlayerCash(300);
        Load("Menu");
        Assert.Equal("25", Text("IAPcoinCurrency"));
        Assert.Equal("300", Text("IAPcashCurrency"));
        Assert.True(Obj("CoinsPanel").activeSelf);
        // Closing the IAP screen deactivates it once its 1.1 s exit has run. Opening it for cash
        // sets Constants.CashSelected and switches the visible panel to cash.
        Do("tap MainMenu OnAdCoinsPressed", "wait 1", "tap IAPScreen OnClosePressed", "wait 1.1");
        Assert.False(Obj("IAPScreen").activeSelf);
        Do("tap MainMenu OnAdCashPressed", "wait 1");
        Assert.True(Obj("IAPScreen").activeSelf && Shown("IAPScreen") && Constants.CashSelected);
        Assert.True(Obj("CashPanel").activeSelf && !Obj("CoinsPanel").activeSelf);
        Do("tap MainMenu OnBackButtonPressed", "wait 1");
        Assert.False(Shown("IAPScreen"));
        // Offer 3 bought without a paid purchase only logs that it was not paid.
        Do("tap IAPScreen Offer3Selected");
        Assert.Contains("Purchase of aape0010 not paid", Log);
    }

    [Fact]
    public void PaidPurchaseIsVerifiedCreditedAndConsumed()
    {
        Load("Menu");
        // After TakeNextPurchaseAsPaid, verification, crediting Cash1 to both currency labels and
        // consuming the product all complete within 0.1 s.
        GoogleIAB.TakeNextPurchaseAsPaid();
        Do("tap IAPScreen Offer1Selected", "wait 0.1");
        Assert.Contains("Verification Success", Log);
        Assert.Equal(InAppHandler.Cash1, PreferenceManager.getPlayerCash());
        Assert.Equal("3750", Text("cashCurrency"));
        Assert.Equal("3750", Text("IAPcashCurrency"));
        Assert.Contains("consumePurchaseSucceededEvent", Log);
    }

    [Fact]
    public void UnverifiedPurchaseIsCreditedWhenOwnedAgain()
    {
        Load("Menu");
        string server = ServerConstants.VerifyPurchaseURL;
        // Port 1 on loopback is not where the server listens, so verification fails and nothing is
        // credited; the saved URL is put back before the next purchase.
        ServerConstants.VerifyPurchaseURL = "http://127.0.0.1:1/verify/";
        GoogleIAB.TakeNextPurchaseAsPaid();
        InAppHandler.Purchase_Coins2();
        Do("wait 0.1");
        ServerConstants.VerifyPurchaseURL = server;
        Assert.Contains("Verification Failed", Log);
        Assert.Equal(0, PreferenceManager.getPlayerCoins());
        // Buying the same product again finds it already owned, queries the inventory and credits
        // Coins2 once; restoring purchases afterwards adds nothing more.
        InAppHandler.Purchase_Coins2();
        Do("wait 0.1");
        Assert.Contains("Item Already Owned, now querying", Log);
        Assert.Equal(InAppHandler.Coins2, PreferenceManager.getPlayerCoins());
        InAppHandler.RestorePurchases();
        Do("wait 0.1");
        Assert.Equal(InAppHandler.Coins2, PreferenceManager.getPlayerCoins());
    }

    [Fact]
    public void UnpaidPurchaseCancelsAndUnsignedOneFailsVerification()
    {
        Load("Menu");
        bool canceled = false;
        // Without TakeNextPurchaseAsPaid, the purchase is canceled before Purchase_Cash4 returns,
        // since no wait runs before the assert.
        InAppHandler.InAppCanceled += () => canceled = true;
        InAppHandler.Purchase_Cash4();
        Assert.True(canceled);
        // An empty signature makes VerificationServer reply 401 with signature missing, so no cash
        // is credited.
        UnityEngine.Object.FindObjectOfType<InAppHandler>().verifyReceiptForAndroid("{\"productId\":\"aape0008\"}", "");
        Do("wait 0.1");
        Assert.Contains("Verification Failed: signature missing", Log);
        Assert.Equal(0, PreferenceManager.getPlayerCash());
    }

    [Fact]
    public void AdRemovalPurchaseRemovesAds()
    {
        Load("Menu");
        GoogleIAB.TakeNextPurchaseAsPaid();
        InAppHandler.Purchase_AdRemoval();
        Do("wait 0.1");
        // Consuming the product and clearing the static areAdsDisabled flag undo the purchase's
        // in-memory effects; the assertion after them shows the saved AdsRemoved setting still
        // holds.
        GoogleIAB.consumeProduct(InAppHandler.InAppID_AdRemoval);
        InAppHandler.areAdsDisabled = false;
        Assert.True(PreferenceManager.AdsRemoved);
        Assert.Contains("Ad Status = True", Log);
    }

    [Fact]
    public void LevelUpLeadsToTheRatePromptAtLevelTwo()
    {
        PreferenceManager.setXP(100);
        Load("Menu");
        // A back press while the level-up screen is up does not quit.
        Do("tap MainMenu ShowLevelUpScreen 2", "wait 1", "tap MainMenu OnBackButtonPressed");
        Assert.Equal("2", Text("levelUpScreenVal"));
        Assert.True(Shown("LevelUp"));
        Assert.DoesNotContain("Application.Quit", Log);
        Do("tap MainMenu OnLevelUpContinuePressed", "wait 1");
        Assert.True(!Shown("LevelUp") && Shown("RateUs"));
        // Later hides the prompt without recording a rating. Yes records the rating and opens a
        // market link, and after that another level-up to 2 shows no prompt.
        Do("tap MainMenu RateUsLATER", "wait 1");
        Assert.False(Shown("RateUs") || PreferenceManager.HasRatedUs);
        Do("tap MainMenu RateUsYES");
        Assert.True(PreferenceManager.HasRatedUs);
        Assert.Contains("Application.OpenURL: market://", Log);
        Do("tap MainMenu ShowLevelUpScreen 2", "tap MainMenu OnLevelUpContinuePressed", "wait 1");
        Assert.False(Shown("RateUs"));
    }
}
