/*
 * xUnit tests that drive the game through GameTest helpers and check its rules: MoPub, AdMob and
 * Upsight ad behaviour, ad removal, XP levels, energy regeneration, death events and enemy attack
 * timing. Each test sets preferences or calls managers directly, advances simulated time with
 * "wait" commands, then asserts on the accumulated Log text, the current Scene name or component
 * state.
 */
using System;
using UnityEngine;
using Xunit;

public class RuleTests : GameTest
{
    [Fact]
    public void MopubLoadsVideoFirstAndEveryThirdAndShowsTheUnitItLoaded()
    {
        // With a play count of 1 the assertion expects LoadMopub to leave the interstitial state
        // at NONE.
        PreferenceManager.NumberOfTimesGameIsPlayed = 1;
        AdManager.LoadMopub();
        Do("wait 0.02");
        Assert.Equal(MoPubManager.INTERSTITIAL_STATES.NONE, MoPubManager.INTERSTITIAL_AD_STATE);
        PreferenceManager.NumberOfTimesGameIsPlayed = 2;
        // Resetting the stored ad count makes the six rounds start from a known count.
        PlayerPrefs.SetInt(AdManager.AD_COUNT_PREFERENCE, 0);
        string shown = "";
        for (int i = 0; i < 6; i++)
        {
            // Remembering the log length lets each round inspect only the text logged after this
            // point.
            int mark = Log.Length;
            AdManager.LoadMopub();
            Do("wait 0.02");
            AdManager.ShowMopub();
            string said = Log.Substring(mark);
            shown += said.Contains("showing ad of " + AdManager.MP_VIDEO) ? "V" : said.Contains("showing ad of " + AdManager.MP_AllInterstitial) ? "I" : "-";
        }
        Assert.Equal("VIVIIV", shown);
    }

    [Fact]
    public void HudShowsTheLoadedAdBeforeLeavingTheLevel()
    {
        PreferenceManager.NumberOfTimesGameIsPlayed = 1;
        Load("office environment");
        Assert.Equal(MoPubManager.INTERSTITIAL_STATES.AVAILABLE, MoPubManager.INTERSTITIAL_AD_STATE);
        // After 0.5 s the ad has been shown but the level is still loaded; the menu scene only
        // appears after a further 0.6 s.
        Do("tap HUD OnMenuPressed", "wait 0.5");
        Assert.Contains("MoPub: showing ad of " + AdManager.MP_VIDEO, Log);
        Assert.Equal("office environment", Scene);
        Do("wait 0.6");
        Assert.Equal("Menu", Scene);
    }

    [Fact]
    public void AdmobAndUpsightShowUntilAdsAreRemoved()
    {
        Load("Menu");
        AdManager.RequestAdMobInterstitial();
        AdManager.ShowAdmobInterstitial();
        AdManager.ShowPHContent(AdManager.PH_MAINMENU);
        Assert.Contains("AdMob: interstitial " + AdManager.AdMob_AllInterstitial + " shown", Log);
        // Showing the interstitial is expected to leave one loaded again.
        Assert.True(AdManager.interstitial.IsLoaded());
        Assert.Contains("Upsight: content request main_menu", Log);
        // With ads removed, even a play count of 5 leaves MoPub at NONE, and no AdMob or Upsight
        // lines follow the mark.
        PreferenceManager.AdsRemoved = true;
        PreferenceManager.NumberOfTimesGameIsPlayed = 5;
        int mark = Log.Length;
        AdManager.LoadMopub();
        AdManager.ShowAdmobInterstitial();
        AdManager.ShowPHContent(AdManager.PH_MAINMENU);
        Do("wait 0.1");
        Assert.Equal(MoPubManager.INTERSTITIAL_STATES.NONE, MoPubManager.INTERSTITIAL_AD_STATE);
        Assert.DoesNotContain("AdMob:", Log.Substring(mark));
        Assert.DoesNotContain("Upsight:", Log.Substring(mark));
    }

    [Fact]
    public void XpLevelRisesEveryHundredPoints()
    {
        Assert.Equal(1, PreferenceManager.getXP_LEVEL());
        PreferenceManager.setXP(99);
        Assert.Equal(1, PreferenceManager.getXP_LEVEL());
        // 250 XP is level 3, with 50 points into a 100-point level.
        PreferenceManager.setXP(250);
        int progress = 0, needed = 0;
        Assert.Equal(3, PreferenceManager.getXP_LEVEL(ref progress, ref needed));
        Assert.Equal(50, progress);
        Assert.Equal(100, needed);
    }

    [Fact]
    public void EnergyComesBackAPointEveryTenMinutesUntilFull()
    {
        Assert.Equal(0, EnergyManager.RemainingSeconds);
        for (int i = 0; i < 3; i++)
        {
            EnergyManager.UseEnergy();
        }
        // Three uses from a full 10 leave 70%.
        Assert.Equal(0.7f, EnergyManager.EnergyPercentage);
        long now = DateTimeOffset.UtcNow.ToUnixTimeSeconds();
        // 1250 s is two full 600 s periods (7 + 2 = 9) plus 50 s, leaving about 550 s; the range
        // allows for clock drift.
        PlayerPrefs.SetString("EnergySince", (now - 1250).ToString());
        Assert.Equal(9, EnergyManager.EnergyValue);
        Assert.InRange(EnergyManager.RemainingSeconds, 548, 550);
        // A very old timestamp restores energy only up to the cap of 10.
        PlayerPrefs.SetString("EnergySince", (now - 100000).ToString());
        Assert.Equal(10, EnergyManager.EnergyValue);
        PlayerPrefs.SetInt("Energy", 1);
        PlayerPrefs.SetString("EnergySince", now.ToString());
        EnergyManager.UseEnergy();
        Assert.False(EnergyManager.HasEnoughEnergyToPlay());
    }

    [Fact]
    public void DeathIsRaisedOnceAtNoHealth()
    {
        Load("office environment");
        HealthController enemy = Obj("Enemy(Clone)").GetComponent<HealthController>();
        int deaths = 0;
        enemy.onDeath += go => deaths++;
        // Leaving one health point must not raise the event.
        enemy.TakeDamage(enemy.health - 1);
        Assert.Equal(0, deaths);
        // Two overkill hits raise it only once and leave health at exactly 0.
        enemy.TakeDamage(5);
        enemy.TakeDamage(5);
        Assert.Equal(1, deaths);
        Assert.Equal(0f, enemy.health);
    }

    [Fact]
    public void EnemyNearItsTargetAttacksAfterAPauseUnlessDead()
    {
        Load("office environment");
        GameObject enemy = Obj("Enemy(Clone)");
        AIController ai = enemy.GetComponent<AIController>();
        enemy.transform.position = Obj("player").transform.position;
        // With the AI disabled the enemy does not attack even at the player's position.
        Do("wait 3");
        Assert.False(enemy.GetComponent<Animator>().GetBool("Attacking"));
        ai.isEnabled = true;
        // 0.3 s after enabling is still inside the pause; by 2.3 s it attacks.
        Do("wait 0.3");
        Assert.False(enemy.GetComponent<Animator>().GetBool("Attacking"));
        Do("wait 2");
        Assert.True(enemy.GetComponent<Animator>().GetBool("Attacking"));
        // Ending the attack and marking it dead keeps it from attacking again.
        ai.OnAttackEnd();
        ai.isDead = true;
        Do("wait 3");
        Assert.False(enemy.GetComponent<Animator>().GetBool("Attacking"));
    }
}
