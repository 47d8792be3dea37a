/*
 * Shows one level button as unlocked or locked, using PreferenceManager, and raises the shared
 * MaxUnlockedLevel when an unlocked button has a higher number. Pressing play stores this button's
 * level as the selected one and loads gameplay.
 */
using UnityEngine;

public class LevelButtonController : MonoBehaviour {

	public GameObject activeState;
	public GameObject lockedState;
	private LevelButtonsInitializer initHandler;
	public TextMesh missionNoTxt;

	public static int MaxUnlockedLevel=1;
	public int level=1;
	public MainMenu menu;

	// Use this for initialization
	void Start () {
		refreshLevel();
	}
	
	public void refreshLevel(){
		
		if (PreferenceManager.getLevelUnlocked(level)){
			activeState.SetActive(true);
			lockedState.SetActive(false);
			// The highest level is read from the GameObject's name, not from level. int.Parse
			// throws a FormatException on a name that is not a number.
			if ( int.Parse(this.gameObject.name) > MaxUnlockedLevel){
				MaxUnlockedLevel = int.Parse(this.gameObject.name);
			}
			
		}
		else{
			activeState.SetActive(false);
			lockedState.SetActive(true);
		}
	}
	
	
	void OnPlayPressed(){
		
		Constants.Selected_Level = level;
		menu.loadGameplayScene();
	}
}
