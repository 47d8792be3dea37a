/*
 * Counts the enemies in a level, drops bonuses when they die, and ends the level when the last one
 * is gone. After one physics step, it finds every object tagged as an enemy and subscribes to its
 * HealthController death event. On each death it may spawn a cash, health or time bonus, logs an
 * analytics event, starts the death animation, and lowers the count. When the count reaches zero
 * and the level is not an escape level, it calls hud.lvlComplete.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using Object = UnityEngine.Object;

public class KillBonusManager : MonoBehaviour {
	
	public  HudScript hud;
    private GameObject[] KillObjects;
    	
	public  GameObject healthBonus;
	public  GameObject cashBonus;
	public  GameObject TimeBonus;
	
	private int enemyCount=0;
	private int enemiesKilled=0;
	
	IEnumerator Start () {
		
		// The tag search runs once, after one fixed update. Objects tagged later are neither
		// counted nor subscribed.
		yield return new WaitForFixedUpdate();
		KillObjects= GameObject.FindGameObjectsWithTag(Constants.TANK3D_TAG_ENEMY);
		foreach(GameObject KillObject in KillObjects)
		{
			KillObject.GetComponent<HealthController>().onDeath+=giveBonus;
			enemyCount+=1;
		}
	}
	
	// Update is called once per frame
	void Update () {
	
	}
	
	void giveBonus(GameObject GO){
		// Check if char dies to give health cash or time bonus
		
		HealthController hc =GO.GetComponent<HealthController>();
		// The bonus spawns at a copy of the dead object's position, with its rotation.
		if (hc.canGiveBonus){
			
            Vector3 pos = new Vector3(GO.transform.position.x, GO.transform.position.y, GO.transform.position.z);
			
			switch(GO.GetComponent<HealthController>().characterType){
			case HealthController.ObjectType.ENEMY:
				// An enemy's dropType is cast to a Bonus.BonusType, and hc.dropValue becomes the
				// bonus value. A drop type outside CASH, HEALTH and TIME spawns nothing.
				switch((Bonus.BonusType)hc.dropType){
				case Bonus.BonusType.CASH:
					GameObject cB = (GameObject)Instantiate(cashBonus, pos, GO.transform.rotation);
					cB.GetComponent<Bonus>().value=hc.dropValue;
					break;
				case Bonus.BonusType.HEALTH:
					GameObject hB = (GameObject)Instantiate(healthBonus, pos, GO.transform.rotation);
					hB.GetComponent<Bonus>().value=hc.dropValue;
					break;
				case Bonus.BonusType.TIME:
					GameObject tB = (GameObject)Instantiate(TimeBonus, pos, GO.transform.rotation);
					tB.GetComponent<Bonus>().value=hc.dropValue;
					break;
				}
				break;
			case HealthController.ObjectType.FURNITURE:
				// The half chance decides whether anything drops. Then health and time each get
				// their own 60% roll: health 30% overall, time 30%, both 18%. These bonuses keep
				// their prefab value.
				if(UnityEngine.Random.Range(0f,1f)>.5f)
				{
					if(UnityEngine.Random.Range(0f,1f)<.6f)
					{
						Instantiate(healthBonus, pos, GO.transform.rotation);
					}
					if(UnityEngine.Random.Range(0f,1f)<.6f)
					{
						Instantiate(TimeBonus, pos, GO.transform.rotation);
					}
				}
				break;
			}
			
		}
		
		// This runs on every death, whether or not a bonus was given.
		StartCoroutine(AnimateDeath(GO)) ;
		enemiesKilled+=1;
		GAManager.LogDesignEvent("Mission"+Constants.Selected_Level+":Enemy"+enemiesKilled+"Killed");
		
		//Reduce our numer of enemies
		enemyCount-=1;
		
		//if there are 0 killbonus objects then we are complete 
		if (enemyCount == 0 && !hud.spawnManager.def.isEscapeLevel){
			// Escape levels do not finish when every enemy is killed.
			hud.lvlComplete(false);
		}
	}
	
	
	/// <summary>
	/// The AI, collider and navigation are switched off, and the animator is set to state 2. Blood
	/// is spilled after 1 second, and the object is destroyed 6 seconds later, 7 seconds after
	/// death in all.
	/// </summary>
	IEnumerator AnimateDeath(GameObject GO) {
		
		GO.GetComponent<AIController>().hudOverride = true;
		
		GO.GetComponent<AIController>().isDead = true;
		GO.GetComponent<AIController>().stopRandomAttack();
		GO.GetComponent<AIController>().enabled =  false;
		
		GO.GetComponent<CapsuleCollider>().enabled = false;
		GO.GetComponent<NavMeshAgent>().enabled = false;
		GO.GetComponent<Animator>().SetBool("IsAngry",false);
		GO.GetComponent<Animator>().SetBool("Attacking",false);
		GO.GetComponent<Animator>().SetInteger("State",2);
		GO.GetComponent<Animator>().applyRootMotion=true;
		yield return new WaitForSeconds( 1);
		GO.GetComponent<bloodSpillScript>().spillBlood();
		yield return new WaitForSeconds( 6);

		Object.Destroy(GO);
	}
}
