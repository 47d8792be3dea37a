/*
 * Plays the "office environment" scene through its levels and checks the game rules by their
 * visible results. Each test loads a level, sometimes shortens HUD limits, drives the HUD, player
 * and enemies with tap and wait commands, and then asserts on scene objects, progress saved in
 * PreferenceManager and the logged event text. The waits are part of the expectations: where
 * timing matters, as with the game-over panel, a result is first asserted absent and then present.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class GameplayTests : GameTest
{
    static HudScript Hud
    {
        get { return Get<HudScript>("HUD"); }
    }

    static GameObject[] Enemies
    {
        // The tag search runs again on every read, so each use sees only the enemies active at
        // that moment.
        get { return GameObject.FindGameObjectsWithTag(Constants.TANK3D_TAG_ENEMY); }
    }

    [Fact]
    public void EscapeLevelIsSetUpFromItsData()
    {
        // Level 5 is an escape level: its data places a guard, the wife and the safe area, and the
        // wife's agent heads straight for the safe area's position.
        Load("office environment", 5);
        Assert.Equal("Night  5", Text("missionDetail1"));
        Assert.Equal("Get your wife out to the safe area.", Text("missionDetail"));
        Assert.Equal(3, Enemies.Length);
        GameObject guard = Obj("Guard(Clone)");
        Assert.Equal(150f, guard.GetComponent<HealthController>().health);
        Assert.Equal(10f, guard.GetComponent<AttackAnimationEventReciever>().weapon.hitDamage);
        // The guard's weapon must be a separate instance from the first enemy's, so changing one
        // weapon's damage cannot change another's.
        Assert.NotSame(Enemies[0].GetComponent<AttackAnimationEventReciever>().weapon, guard.GetComponent<AttackAnimationEventReciever>().weapon);
        Assert.Equal(0, guard.GetComponent<HealthController>().dropType);
        Assert.Equal(new Vector3(0, 0, 10), guard.transform.position);
        Assert.Equal(new Vector3(1.5f, 0, -1), Obj("wife").transform.position);
        Assert.Equal(new Vector3(10, 0, 25), Obj("safeArea").transform.position);
        Assert.Equal(45f, Obj("safeArea").transform.rotation.eulerAngles.y);
        Assert.Equal(90f, Obj("escapeCheckPoint").transform.rotation.eulerAngles.y);
        Assert.Equal(new Vector3(10, 0, 25), Get<NavMeshAgent>("wife").destination);
        Assert.True(Get<NavMeshAgent>("playerAgent").enabled);
    }

    [Fact]
    public void PlainLevelsHideTheEscapeObjectsAndKeepTheirTargets()
    {
        Load("office environment", 4);
        // On a level without escape data, all four escape objects stay inactive.
        Assert.False(Obj("wife").activeSelf || Obj("safeArea").activeSelf || Obj("escapeCheckPoint").activeSelf || Obj("guidingArrow").activeSelf);
        // Regular enemies start angry while the guard does not.
        Assert.True(Obj("Enemy(Clone)").GetComponent<Animator>().GetBool("IsAngry"));
        Assert.False(Obj("Guard(Clone)").GetComponent<Animator>().GetBool("IsAngry"));
        Assert.Equal(6f, Obj("Enemy(Clone)").GetComponent<AIController>().runThreshold);
        // Every level asset from Lvl1 to Lvl15 needs at least two spawn positions and a player
        // position, and its escape flag must match having both a safe area and a wife position;
        // Lvl16 loading as null fixes the count at fifteen.
        for (int level = 1; level <= 15; level++)
        {
            LevelSpawnDef def = (LevelSpawnDef)Resources.Load("LevelDetails/Lvl" + level, typeof(LevelSpawnDef));
            Assert.True(def.positions.Length >= 2 && def.playerPosition != null);
            Assert.Equal(def.isEscapeLevel, def.SafeArea != null && def.wifePosition != null);
        }
        Assert.Null(Resources.Load("LevelDetails/Lvl16", typeof(LevelSpawnDef)));
    }

    [Fact]
    public void MissionStartsTheEnemiesAndTheTimer()
    {
        Load("office environment");
        // The mission screen is up before continue is pressed; the HUD stays hidden and enemy AI
        // stays off until then.
        Do("wait 0.5");
        Assert.True(Shown("MissionScreen"));
        Assert.False(Obj("hudItems").activeSelf);
        Assert.False(Enemies[0].GetComponent<AIController>().isEnabled);
        // Two seconds after continue the timer reads 00:58, and its clipped sprite is between 95
        // and 97.5 percent wide, in line with 58 of 60 seconds, about 0.967.
        Do("tap HUD onMissionContinuePressed", "wait 2");
        Assert.False(Shown("MissionScreen"));
        Assert.True(Obj("hudItems").activeSelf && Enemies.All(e => e.GetComponent<AIController>().isEnabled));
        Assert.Equal("00:58", Text("timerText"));
        Assert.InRange(Get<tk2dClippedSprite>("TimerSprite").ClipRect.width, 0.95f, 0.975f);
        // Enabled enemies take the player's position as their destination.
        Assert.Equal(Obj("player").transform.position, Enemies[0].GetComponent<NavMeshAgent>().destination);
    }

    [Fact]
    public void TimeRunningOutEndsTheGame()
    {
        Load("office environment");
        // Cutting timeToComplete to 2 lets the clock run out within the 3.5 s after continue; the
        // timer stops at 00:00 and does not go negative.
        Hud.timeToComplete = 2;
        Do("tap HUD onMissionContinuePressed", "wait 3.5");
        Assert.True(Hud.getLevelOver() && Constants.isGameOver);
        Assert.Equal("00:00", Text("timerText"));
    }

    [Fact]
    public void PickupsAddCashHealthUpToFullAndTime()
    {
        Load("office environment");
        HealthController health = Get<HealthController>("player");
        // Starting from 50 health, the two cash pickups add up to 50 and a health pickup of 20
        // brings health to 70. The bar then reads 0.3, the missing fraction (100 − 70) / 100, and
        // it reads 0 once a further 45 is capped at 100.
        health.health = 50;
        Do("tap HUD onCashPicked 30", "tap HUD onCashPicked 20", "tap HUD onHealthPicked 20");
        Assert.Equal("50", Text("txtCash"));
        Assert.Equal(70f, health.health);
        Assert.Equal(0.3f, Get<tk2dUIProgressBar>("healthBar").Value, 3);
        Do("tap HUD onHealthPicked 45");
        Assert.Equal(100f, health.health);
        Assert.Equal(0f, Get<tk2dUIProgressBar>("healthBar").Value);
        // Time pickups extend the clock: 1.5 s elapsed, 10 s added and 1 s more leave the text at
        // 01:08.
        Do("tap HUD onMissionContinuePressed", "wait 1.5", "tap HUD onTimePicked 10", "wait 1");
        Assert.Equal("01:08", Text("timerText"));
    }

    [Fact]
    public void HitsLowerTheHealthBarAndNoHealthEndsTheGame()
    {
        Load("office environment");
        Do("tap HUD onMissionContinuePressed", "tap player TakeDamage 40");
        // The bar tracks lost health, so 40 damage from full gives 0.4.
        Assert.Equal(0.4f, Get<tk2dUIProgressBar>("healthBar").Value, 3);
        // One enemy attack hit takes 6 more health, from 60 to 54, so the bar reads 0.46.
        Do("tap Enemy(Clone) OnAttackHit");
        Assert.Equal(54f, Get<HealthController>("player").health);
        Assert.Equal(0.46f, Get<tk2dUIProgressBar>("healthBar").Value, 3);
        Assert.False(Hud.getLevelOver());
        // A further 60 damage takes health below zero, which ends the level and plays the losing
        // sound.
        Do("tap player TakeDamage 60", "wait 0.1");
        Assert.True(Hud.getLevelOver() && Get<AudioSource>("playerLoose").isPlaying);
        // Damage after the level has ended must not log a second failure: splitting on the event
        // text and getting two parts means it occurs exactly once.
        Do("wait 10", "tap player TakeDamage 10", "wait 10");
        Assert.True(Obj("levelFailComplete").activeSelf);
        Assert.Equal(2, Log.Split("GameAnalytics: Mission1:Fail").Length);
    }

    [Fact]
    public void PauseStopsGameTimeAndMenuLeavesTheLevel()
    {
        Load("office environment");
        // The timer holds at 00:59 during the 3 s pause. Only the 1 s before the pause and the 1 s
        // after it count, giving 00:58 after resuming.
        Do("tap HUD onMissionContinuePressed", "wait 1", "tap HUD OnPausePressed", "wait 3");
        Assert.Equal("00:59", Text("timerText"));
        Assert.True(Obj("pausePanel").activeSelf && !Obj("hudItems").activeSelf);
        Do("tap HUD OnResumePressed", "wait 1");
        Assert.Equal("00:58", Text("timerText"));
        Assert.True(!Obj("pausePanel").activeSelf && Obj("hudItems").activeSelf);
        // onBackPause stops game time, and going to the menu sets the time scale back to 1, so a
        // paused level does not leave the menu frozen.
        Do("tap HUD onBackPause");
        Assert.Equal(0f, Time.timeScale);
        Do("tap HUD OnMenuPressed", "wait 0.1");
        Assert.Equal("Menu", Scene);
        Assert.Equal(1f, Time.timeScale);
    }

    [Fact]
    public void GameOverPullsEnemiesBackAndRetrySpendsEnergy()
    {
        Load("office environment");
        Do("tap HUD onMissionContinuePressed", "wait 0.5");
        GameObject enemy = Enemies[0];
        // The enemy's position just after the mission starts is where game over later sends it
        // back.
        Vector3 home = enemy.transform.position;
        Do("tap player TakeDamage 100", "wait 8");
        // The fail panel is not up 8 s after death but is up by 9 s. At that point the HUD is
        // hidden, the enemies are under HUD override and the player's controller is disabled.
        Assert.False(Obj("levelFailComplete").activeSelf);
        Do("wait 1");
        Assert.True(Obj("levelFailComplete").activeSelf && !Obj("hudItems").activeSelf);
        Assert.True(enemy.GetComponent<AIController>().hudOverride);
        Assert.Equal(home, enemy.GetComponent<NavMeshAgent>().destination);
        Assert.False(Get<CharacterController>("player").enabled);
        Assert.Contains("GameAnalytics: Mission1:Fail", Log);
        // Retry reloads the same scene and spends one energy point, from 10 to 9; with energy at 0
        // it goes to the menu instead.
        Do("tap HUD onRetryPressed", "wait 0.1");
        Assert.Equal("office environment", Scene);
        Assert.Equal(9, EnergyManager.EnergyValue);
        Assert.False(Hud.getLevelOver());
        PlayerPrefs.SetInt("Energy", 0);
        Do("tap HUD onRetryPressed", "wait 1.1");
        Assert.Equal("Menu", Scene);
    }

    [Fact]
    public void LevelCompleteSavesCashAndXpAndNextPlaysTheNextLevel()
    {
        // 95 XP before completing level 2 ends at 100, which brings up the level-up screen showing
        // 2. Cash picked up during the level is saved on completion, and level 3 becomes unlocked.
        PreferenceManager.setXP(95);
        Constants.level = 1;
        Load("office environment", 2);
        Do("tap HUD onCashPicked 50", "tap HUD lvlComplete false", "wait 14");
        Assert.Equal(50, PreferenceManager.getPlayerCash());
        Assert.Equal(100, PreferenceManager.getXP());
        Assert.True(PreferenceManager.getLevelUnlocked(3));
        Assert.True(Obj("levelFailComplete").activeSelf);
        Assert.True(Shown("LevelUp"));
        Assert.Equal("2", Text("levelUpScreenVal"));
        Do("tap HUD OnLevelUpContinuePressed", "wait 1");
        Assert.True(Shown("RateUs"));
        // Next loads level 3 in the same scene and spends one energy point.
        Do("tap HUD onNextPressed", "wait 0.1");
        Assert.Equal(3, Constants.Selected_Level);
        Assert.Equal("Night  3", Text("missionDetail1"));
        Assert.Equal(9, EnergyManager.EnergyValue);
    }

    [Fact]
    public void LastLevelStaysLastAndNextWithoutEnergyGoesToTheMenu()
    {
        Load("office environment", 15);
        // Completing the last level unlocks no level 16, and next then returns to the menu.
        Do("tap HUD lvlComplete true", "wait 3");
        Assert.True(PreferenceManager.getLevelUnlocked(15) && !PreferenceManager.getLevelUnlocked(16));
        Assert.True(Obj("levelFailComplete").activeSelf);
        Do("tap HUD onNextPressed", "wait 0.1");
        Assert.Equal("Menu", Scene);
        // With energy at 0, next from level 3 goes to the menu but leaves Selected_Level at 3.
        Load("office environment", 3);
        PlayerPrefs.SetInt("Energy", 0);
        Do("tap HUD onNextPressed", "wait 1.1");
        Assert.Equal("Menu", Scene);
        Assert.Equal(3, Constants.Selected_Level);
    }

    [Fact]
    public void KillsDropBonusesAndTheLastOneCompletesTheLevel()
    {
        Load("office environment", 2);
        Hud.timeToComplete = 3;
        GameObject first = Obj("Enemy(Clone)");
        // Killing the first enemy drops a time bonus worth 12 at its position, marks it dead with
        // navigation off and logs a kill event; no cash is saved yet.
        Do("tap HUD onMissionContinuePressed", "tap Enemy(Clone) TakeDamage 1000", "wait 1.1");
        Bonus time = Obj("TimeBonus(Clone)").GetComponent<Bonus>();
        Assert.Equal(12, time.value);
        Assert.Equal(first.transform.position, time.transform.position);
        Assert.True(first.GetComponent<AIController>().isDead && !first.GetComponent<NavMeshAgent>().enabled);
        Assert.True(Obj("blood").activeSelf);
        Assert.Contains("GameAnalytics: Mission2:Enemy1Killed", Log);
        Assert.Equal(0, PreferenceManager.getPlayerCash());
        // Killing the guard, the last enemy, completes the level. Its cash bonus of 22 is saved on
        // completion, and the log holds a success event and no fail text.
        Do("tap Guard(Clone) TakeDamage 1000", "wait 16");
        Assert.Equal(22, Obj("cashBonus(Clone)").GetComponent<Bonus>().value);
        Assert.Equal(22, PreferenceManager.getPlayerCash());
        Assert.Null(GameObject.Find("Enemy(Clone)"));
        Assert.Contains("Mission2:Success", Log);
        Assert.DoesNotContain("Fail", Log);
    }

    [Fact]
    public void LastKillOnAnEscapeLevelDoesNotCompleteIt()
    {
        // On this escape level, killing every enemy, done here without pressing continue, neither
        // logs success nor ends the level.
        Load("office environment", 10);
        foreach (GameObject enemy in Enemies)
        {
            enemy.GetComponent<HealthController>().TakeDamage(1000);
        }
        Do("wait 1");
        Assert.DoesNotContain("Success", Log);
        Assert.False(Hud.getLevelOver());
    }
}
