/*
 * Runs the HUD for one level, from the mission screen through the countdown to the win or lose
 * screen. Start hides the HUD, and onMissionContinuePressed shows it, enables enemies and starts
 * two coroutines: one counts down the timer text, the other drains the timer bar. Pickups and hits
 * update cash, health and time in between. A loss (the player's game-over event, timer expiry or
 * zero health) and a win both ask ShowTapdaq for an ad, then show the result panel when the ad
 * closes, or straight away if no ad is loaded. The levelOver flag, set by either result path,
 * stops the countdown, and the menu, next and retry buttons end in a scene load.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Xml.Serialization;
using UnityEngine;
using UnityEngine.SceneManagement;

public class HudScript : MonoBehaviour
{
	public static event System.Action OnRefillBtnPressed;
	
	public GameObject cameraEffect;
	public tk2dCamera hudCamera;
	public tk2dClippedSprite TimerSprite;
	public TextMesh timerText;

	public AudioSource playerWin;
	public AudioSource playerLoose;
	public AudioSource BGMusic;

	public tk2dUIProgressBar healthBar;
	public GameObject player;

	public TextMesh txtCash;
	public TextMesh txtCoin;
	public TextMesh txtLvl;

	public TextMesh txtEnemyCount;
	public TextMesh txtEscapeCount;

	public TextMesh missionDetail;
	public TextMesh missionDetail1;

	public GameObject HealthBar;

	public GameObject PowerBar;
	private float currentPower = 0;

	public tk2dSprite hBarSprite;
	public GameObject levelFailComplete;
	public GameObject hudItems;
	public GameObject gameItems;

	public GameObject pausePanel;

	public AudioSource plusBtnSound;

	public EnemySpawnManager spawnManager;

	private int collectedCash = 0;
	/// <summary>
	/// Seconds left on the countdown; startTimer counts it down and onTimePicked adds to it.
	/// </summary>
	int TimeToComplete_Timer;
	/// <summary>
	/// Fraction of the timer bar drained per second of game time.
	/// </summary>
	float rate;
	/// <summary>
	/// Current fill of the timer bar, from 1 when full down to 0 when empty.
	/// </summary>
	float i_timerBar;

	public int timeToComplete = 60;

	public AnimateTweenUsingPositionArray RateUs;
	public AnimateTweenUsingPositionArray LevelUp;

	public AnimateTweenUsingPositionArray MissionScreen;

	public TextMesh levelUpScreenVal;

	public AudioSource levelUpSound;


	#region Main Methods

	private void OnEnable()
	{
		// Each enable counts one play and subscribes gameOver to the static event; OnDisable
		// removes it, since a static event would otherwise keep calling this component.
		++PreferenceManager.NumberOfTimesGameIsPlayed;
		PlayerScript.OnGameOver += gameOver;
		AdManager.LoadMopub ();
	}

	void Awake()
	{
		// Hands getCurrentLevel to both ad components, so they read Constants.Selected_Level when
		// they call it; both components must sit on this same GameObject.
		GetComponent <TapdaqCaller>().CurrentLevel+=getCurrentLevel;
		GetComponent <ShowTapdaq>().CurrentLevel+=getCurrentLevel;
	}


	/// <summary>
	/// Set once by either result coroutine and never cleared here; startTimer checks it after each
	/// one-second wait.
	/// </summary>
	private bool levelOver;
	public void setLevelOver()
	{
		levelOver = true;
	}
	public bool getLevelOver()
	{
		return levelOver;
	}

	public int getCurrentLevel()
	{
		return Constants.Selected_Level;
	}

	void OnDisable()
	{
		PlayerScript.OnGameOver -= gameOver;
	}

	// Use this for initialization
	void Start ()
	{
		// The HUD stays hidden with the mission screen showing until onMissionContinuePressed.
		UpdateCash();
		hudItems.SetActive(false);
		MissionScreen.MoveToPostion (0,false,0);
	}

	GameObject fireButtons;

	#endregion

	#region Commands

	public void onCashPicked(int val)
	{
		// Cash from pickups is only shown here; it is saved to the player's total in lvlComplete.
		collectedCash += val;
		UpdateCash ();
	}
	public void onHealthPicked(int val)
	{
		HealthController healthcontroller = GameObject.FindGameObjectWithTag (Constants.TANK3D_TAG_PLAYER).GetComponent <HealthController>();
		// Health is only raised while the tank is alive and below full, and never past TotalHealth.
		if (healthcontroller.health != 0 && healthcontroller.health < healthcontroller.TotalHealth) 
		{
			healthcontroller.health = Mathf.Min(healthcontroller.health + val, healthcontroller.TotalHealth);
		}
		// The bar is refreshed even when health did not change, such as at full health.
		updateHealthBar (healthcontroller.health / healthcontroller.TotalHealth);

	}
	public void onTimePicked(int val)
	{
		TimeToComplete_Timer += val;
		// Recomputes the bar's drain rate from the remaining seconds, so the bar's current fill
		// drains over what is left. With half the bar, 30 seconds left and 10 picked up, 40 gives a
		// rate of 0.0125 per second. A pickup when the timer is at -1 would make the divisor zero.
		rate = i_timerBar /(TimeToComplete_Timer* 1f);
	}


	public void onPlayerHit(float health, float MaxHealth)
	{ 
			// Besides the OnGameOver event, reaching zero here ends the game directly.
			updateHealthBar (health / MaxHealth);
			if ((health) <= 0)
				gameOver ();
	}

	IEnumerator startTimer()
	{
		TimeToComplete_Timer = timeToComplete;
		// The loop runs while the count is zero or more, so 60 seconds shows 01:00 down to 00:00,
		// and gameOver fires about 61 seconds after start. A time pickup extends this loop, since
		// it reads the same field. Once the level is over, won or lost, the countdown stops.
		while(TimeToComplete_Timer >= 0)
		{
			int mins = (TimeToComplete_Timer / 60);
			int secs = TimeToComplete_Timer % 60;
			timerText.text = mins.ToString ("00") + ":" + secs.ToString ("00");
			TimeToComplete_Timer--;
			yield return new WaitForSeconds (1);
			if (levelOver)
				yield break;
		}
		gameOver ();
	}

	IEnumerator TimerProgress()
	{
		// With timeToComplete at 60 the rate is 1/60, so the full bar empties after about 60
		// seconds of game time.
		rate = 1f /(timeToComplete * 1f);
		i_timerBar = 1f;
		while(i_timerBar > 0)
		{
			i_timerBar -= Time.deltaTime * rate;
			// The clip width is the fill fraction, so at 0.5 only the left half of the sprite
			// shows.
			TimerSprite.ClipRect = new Rect(0,0,i_timerBar,1);
			yield return 0;
		}
	}

	public void updateHUD()
	{
	}

	public void OnPausePressed()
	{
		// OnResumePressed undoes these three steps in the same order.
		hudItems.SetActive (false);
		pausePanel.SetActive (true);
		Methods.pauseGame ();
	}

	public void OnResumePressed()
	{
		hudItems.SetActive (true);
		pausePanel.SetActive (false);
		Methods.resumeGame ();
	}

	public void OnMenuPressed()
	{
		// Resumes the game before the routine so that its waits run in normal game time.
		Methods.resumeGame ();
		StartCoroutine ("onMenuPressedRoutine");
	}

	IEnumerator onMenuPressedRoutine()
	{
		// Waits a second after showing an available interstitial; otherwise waits one physics step
		// before loading.
		if (MoPubManager.INTERSTITIAL_AD_STATE == MoPubManager.INTERSTITIAL_STATES.AVAILABLE) {
			AdManager.ShowMopub ();
			yield return new WaitForSeconds (1);
		}
		else
			yield return new WaitForFixedUpdate ();

		// Both branches load the menu; this one also clears the promo-tank retry and records that
		// it was played.
		if (Constants.retryWithPromoTank) 
		{
			Constants.retryWithPromoTank = false;
			Constants.hasPlayedWithPromo = true;
			Application.LoadLevel ("Menu");
			yield break;
		}

		Application.LoadLevel ("Menu");
	}
	public void onNextPressed()
	{
		StartCoroutine ("onNextPressedRoutine");
	}

	IEnumerator onNextPressedRoutine()
	{
		if (MoPubManager.INTERSTITIAL_AD_STATE == MoPubManager.INTERSTITIAL_STATES.AVAILABLE) {
			AdManager.ShowMopub ();
			yield return new WaitForSeconds (1);
		}
		else
			yield return new WaitForFixedUpdate ();

		Methods.resumeGame ();
		// From level 15 or above, Next goes to the menu through OnMenuPressed, which runs its own
		// ad check.
		if (Constants.Selected_Level >=15) {
			OnMenuPressed ();
		} else
		{
			GAManager.LogDesignEvent ("MissionComplete:Continue");

			if (Constants.retryWithPromoTank) 
			{
				Constants.retryWithPromoTank = false;
				Constants.hasPlayedWithPromo = true;
				Application.LoadLevel ("Menu");
				yield break;
			}

			if (EnergyManager.HasEnoughEnergyToPlay()) {
				EnergyManager.UseEnergy();	// Use some energy and go to next level

				// Moves to the next level, capped at 15; from level 7, level 8 is unlocked and
				// loaded after one unit of energy is spent.
				Constants.Selected_Level = Constants.Selected_Level + 1;
				if (Constants.Selected_Level > 15)
				            Constants.Selected_Level = 15;
				PreferenceManager.setLevelUnlocked (Constants.Selected_Level);
				Application.LoadLevel ("office environment");
			} else {
				// Without enough energy the player is sent to the menu instead of the next level.
				Application.LoadLevel ("Menu");
			}
		} 
	}

	void UpdateCash()
	{
        Methods.UpdateText(txtCash, collectedCash.ToString());
	}

	public void updateHealthBar(float hp)
	{
		// The bar fills as health falls: at 75 of 100 health, hp is 0.75 and the bar shows 0.25.
		healthBar.Value = 1 - hp;
	}

	public void gameOver()
	{
		playerLoose.Play ();
		BGMusic.Stop();
		// The handler is added once, however often this runs, and removes itself when the ad
		// closes. When no ad is loaded, the coroutine starts directly instead.
		GetComponent<ShowTapdaq> ().onAdClose -= showGameoverAfterDelay2;
		GetComponent<ShowTapdaq> ().onAdClose += showGameoverAfterDelay2;
		GetComponent<ShowTapdaq> ().ShowTapDaqAd ();
		if (!GetComponent<ShowTapdaq> ().tapdaqManager.PH2_Ad.isloaded) {
			StartCoroutine (showGameoverAfterDelay ());
		}
		// The player can still move for three seconds, which are game time and last longer while
		// time is slowed.
		Invoke ("playermovementdisabled", 3);
	}

	void showGameoverAfterDelay2()
	{
		GetComponent<ShowTapdaq> ().onAdClose -= showGameoverAfterDelay2;
		StartCoroutine (showGameoverAfterDelay ());
	}

	IEnumerator showGameoverAfterDelay()
	{
		// Each enemy is sent back to its default location and stops attacking before the fail
		// panel appears.
		GameObject[] Enemies = GameObject.FindGameObjectsWithTag (Constants.TANK3D_TAG_ENEMY);
		foreach (GameObject Enemy in Enemies) {
			Enemy.GetComponent<AIController> ().hudOverride = true;
			Enemy.GetComponent<AIController> ().MoveToDefaultLocation ();
			Enemy.GetComponent<AIController> ().OnAttackEnd ();
		}
			setLevelOver ();
			// true marks a loss; showLvlCompleteAfterDelay sets it false for a win.
			Constants.isGameOver = true;
			hudItems.SetActive (false);
			if (cameraEffect != null) {
				// Slows time to a tenth for the camera effect; resetTimeScale restores it when the
				// rise tween ends.
				Time.timeScale = 0.1f;
				cameraEffect.SetActive (true);
				LeanTween.moveLocalY (cameraEffect, 10, 0.5f).onComplete += resetTimeScale;
				LeanTween.rotateY (cameraEffect, -500, 0.5f);
				yield return new WaitForSeconds (4);
			} else 
			{
				yield return new WaitForSeconds (2);
			}
			levelFailComplete.gameObject.SetActive (true);
			GAManager.LogDesignEvent ("SplashStart:MainMenuScreen:PlayButtonMainMenu:LevelScreen:Mission" + Constants.Selected_Level + ":Fail");
			GAManager.LogDesignEvent("Mission" + Constants.Selected_Level + ":Fail");
	}

	private void onRetryPressed()
	{
		// Retry follows the same ad step as Next, then replays the current level if there is
		// energy to spend.
		Methods.resumeGame ();
		StartCoroutine ("onRetryPressedRoutine");
	}

	IEnumerator onRetryPressedRoutine()
	{
		if (MoPubManager.INTERSTITIAL_AD_STATE == MoPubManager.INTERSTITIAL_STATES.AVAILABLE) {
			AdManager.ShowMopub ();
			yield return new WaitForSeconds (1);
		}
		else
			yield return new WaitForFixedUpdate ();

		if (Constants.retryWithPromoTank) 
		{
			Constants.retryWithPromoTank = false;
			Constants.hasPlayedWithPromo = true;
			Application.LoadLevel ("Menu");
			yield break;
		}

		if (EnergyManager.HasEnoughEnergyToPlay()) {
			EnergyManager.UseEnergy();
			Application.LoadLevel ("office environment");
		}
		else {
			Application.LoadLevel ("Menu");
		}
	}

	public void setMissionDetailText(string txt)
	{
        Methods.UpdateText(missionDetail, txt);
        // The second line always shows "Night" with the selected level number.
        Methods.UpdateText(missionDetail1, "Night  " + Constants.Selected_Level.ToString());
	}

	public void onMissionContinuePressed()
	{
		// In this file, position 0 brings a panel on screen and 1 sends it away, for the mission,
		// level-up and rate panels.
		MissionScreen.MoveToPostion (1,false,0);
		hudItems.SetActive (true);	
		spawnManager.EnableEnemies (); 
		// Both coroutines start in the same frame, so the timer text and the bar count down from
		// the same moment.
		StartCoroutine (TimerProgress ());
		StartCoroutine (startTimer ());
	}

	#endregion

	public void playermovementdisabled()
	{
		player.GetComponent<CharacterController> ().enabled = false;
	}



	public void lvlComplete(bool isescapelevel)
	{
		playerWin.Play ();
		Invoke ("playermovementdisabled", 3);
		
		int Cash = PreferenceManager.getPlayerCash ();

		// Cash bonuses still lying in the level are counted as collected, along with the picked-up
		// cash.
		GameObject[] cashBonuses = GameObject.FindGameObjectsWithTag ("CashBonus");
		foreach (GameObject CashBonus in cashBonuses) {
			collectedCash += CashBonus.GetComponent<Bonus> ().value;
		}

		PreferenceManager.setPlayerCash (Cash + collectedCash);
		// XP grows by a tenth of the cash from this run, using integer division: 255 cash gives 25
		// XP.
		PreferenceManager.setXP (PreferenceManager.getXP () + collectedCash / 10);
		GAManager.LogDesignEvent ("SplashStart:MainMenuScreen:PlayButtonMainMenu:LevelScreen:Mission" + Constants.Selected_Level + ":Success");
		GAManager.LogDesignEvent("Mission" + Constants.Selected_Level + ":Success");
		// Level 15 unlocks only itself; any other level unlocks the one after it.
		if (Constants.Selected_Level == 15)
		{
			PreferenceManager.setLevelUnlocked (Constants.Selected_Level);
		}
		else
		{
			PreferenceManager.setLevelUnlocked (Constants.Selected_Level + 1);
		}

		// Kept in a field because the ad-close handler takes no arguments.
		Is_Escapelevel = isescapelevel;
		GetComponent<ShowTapdaq> ().onAdClose += ShowLevelCompleteFailScreen;
		GetComponent <ShowTapdaq>().ShowTapDaqAd ();
		if (!GetComponent <ShowTapdaq>().tapdaqManager.PH2_Ad.isloaded)
		{
			StartCoroutine (showLvlCompleteAfterDelay (isescapelevel));
		}
	}

	bool Is_Escapelevel;

	public void ShowLevelCompleteFailScreen()
	{
		GetComponent<ShowTapdaq> ().onAdClose -= ShowLevelCompleteFailScreen;
		StartCoroutine (showLvlCompleteAfterDelay (Is_Escapelevel));
	}

	IEnumerator showLvlCompleteAfterDelay(bool isescapelevel)
	{
		setLevelOver();
		Constants.isGameOver = false;
		hudItems.SetActive (false);
		// Escape levels skip the camera effect and wait two seconds instead of four.
		if (cameraEffect != null && !isescapelevel) {
			Time.timeScale = 0.1f;
			cameraEffect.SetActive (true);
			LeanTween.rotateY (cameraEffect, -200, 1).onComplete += resetTimeScale;
			yield return new WaitForSeconds (4);
		} else {
			yield return new WaitForSeconds (2);
		}
		// Constants.level holds the last XP level shown, so the level-up screen and its energy
		// refill appear once for each new level.
		if(Constants.level < PreferenceManager.getXP_LEVEL())
		{
			ShowLevelUpScreen(PreferenceManager.getXP_LEVEL());
			Constants.level = PreferenceManager.getXP_LEVEL();
		}

		levelFailComplete.gameObject.SetActive (true);
	}

	void resetTimeScale()
	{
		Time.timeScale = 1;
	}

	public void onBackPause()
	{
		Methods.pauseGame();
		hudItems.SetActive (false);
		pausePanel.SetActive (true);
		if (fireButtons != null)
			fireButtons.SetActive (false);
	}



	private void OnLevelUpContinuePressed()
	{
		// Once the level-up panel has left, the rate prompt appears only at XP level 2 or 5 and
		// only if the player has not answered it.
		LevelUp.MoveToPostion (1, false, 0, () => {

			if (!PreferenceManager.HasRatedUs)
			{
				if (PreferenceManager.getXP_LEVEL() == 2 || PreferenceManager.getXP_LEVEL() == 5)
				{
					RateUs.MoveToPostion (0,false,0);
				}
			} 
		});
	}

	private void ShowLevelUpScreen(int level)
	{
		levelUpScreenVal.text = level.ToString();
		LevelUp.MoveToPostion(0,false,0);
		EnergyManager.FillEnergy ();
	}

	private void RateUsYES()
	{
		PreferenceManager.HasRatedUs = true;
		RateUs.MoveToPostion (1,false,0);
		Application.OpenURL (string.Empty);
	}

	private void RateUsNO()
	{
		// Yes and No both record an answer; RateUsLATER does not, so the prompt can come back at
		// the next qualifying level.
		PreferenceManager.HasRatedUs = true;
		RateUs.MoveToPostion (1,false,0);
	}

	private void RateUsLATER()
	{
		RateUs.MoveToPostion (1,false,0);
	}
}
