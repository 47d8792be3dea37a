/*
 * Refreshes every level button and makes the last unlocked one before the first locked button
 * pulse with a ping-pong scale.
 */
using UnityEngine;

public class LevelButtonsInitializer : MonoBehaviour {

	private int selectedLevel;
	public LevelButtonController[] levels;
	bool isChecked = false;
	// Use this for initialization
	void Start () {
		refreshLevels();
	}
	
	public void refreshLevels(){
		for(int j=0;j<levels.Length;j++){
			levels[j].refreshLevel();
			// isChecked is never reset, so later refreshes keep the first choice. Example: buttons
			// 0 to 2 unlocked and 3 locked selects 2. If button 0 is locked, the index becomes -1
			// and is clamped to 0.
			if (levels[j].lockedState.activeSelf && !isChecked){
				isChecked = true;
				selectedLevel = j - 1;
					if (selectedLevel < 0)
					selectedLevel = 0;
			}
		}
		if(levels[selectedLevel].gameObject != null){
			var lvlBtn = levels [selectedLevel].gameObject;
			LeanTween.scale(lvlBtn, Vector2.one * 1.2f,1).setLoopPingPong();
		}
	}
}
