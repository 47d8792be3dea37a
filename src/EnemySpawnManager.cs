/*
 * Builds a mission from the LevelSpawnDef asset for the selected level. Start spawns and
 * configures one enemy per position entry, then places the player, the wife and, on escape levels,
 * the checkpoint and safe area. It enables the player's NavMeshAgent one physics step later.
 * Spawned enemies are kept in enemyObjects so that EnableEnemies can later set isEnabled on each
 * one's AIController. Calling EnableEnemies before Start has run finds the list empty.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
public class EnemySpawnManager : MonoBehaviour {

    public GameObject[] enemyPrefabs;
    public HudScript HUDscript;
    public LevelSpawnDef def;
    List<GameObject> enemyObjects = new List<GameObject>();
    public GameObject wife;
    public GameObject escapeCheckPoint;
    public GameObject safeArea;
	public GameObject guidingArrow;
    public float distancebetweenCivil;
	// Use this for initialization
	IEnumerator Start ()
	{
        GAManager.LogDesignEvent("Mission" + Constants.Selected_Level + ":Start");

        // The asset path is LevelDetails/Lvl followed by the level number, so level 3 loads
        // LevelDetails/Lvl3. If no asset exists, the load returns null and the next line throws.
        def = (LevelSpawnDef) Resources.Load("LevelDetails/Lvl" + Constants.Selected_Level, typeof(LevelSpawnDef));
        HUDscript.setMissionDetailText(def.levelDescription.ToString());

        for (int I = 0; I < def.positions.Length; I++)
        {
            // prefabID indexes enemyPrefabs, so every entry's id must lie inside that array. Each
            // prefab needs AttackAnimationEventReciever, HealthController, AIController and
            // Animator components.
            GameObject Temp = (GameObject)Instantiate(enemyPrefabs[def.positions[I].prefabID]);
            Temp.transform.position = def.positions[I].transform.position;
            Temp.transform.rotation = def.positions[I].transform.rotation;
            Temp.GetComponent<AttackAnimationEventReciever>().weapon.hitDamage = def.positions[I].damage;
            HealthController H= Temp.GetComponent<HealthController>();
            H.health = def.positions[I].health;
            H.dropType = def.positions[I].dropType;
            H.dropValue = def.positions[I].dropValue;
            // An empty Target_Tag leaves the prefab's own PrimaryTarget_Tag unchanged.
            if (def.Target_Tag != string.Empty)
            {
                Temp.GetComponent<AIController>().PrimaryTarget_Tag =def.Target_Tag;
            }

            Temp.GetComponent<AIController>().runThreshold = def.runThreshold;
            if (def.positions[I].type == LevelPositionData.PositionType.STANDINGANGRY)
            {
                Temp.GetComponent<Animator>().SetBool("IsAngry", true);
            }
            enemyObjects.Add(Temp);
        }
        GameObject Player = GameObject.FindGameObjectWithTag(Constants.TAG_PLAYER_POSITION);
        Player.transform.position = def.playerPosition.position;
        Player.transform.rotation = def.playerPosition.rotation;

        // A level without a wife position deactivates the wife instead of moving her.
        if(def.wifePosition != null)
        {
            wife.transform.position = def.wifePosition.position;
            wife.transform.rotation = def.wifePosition.rotation;
        }
        else
        {
            wife.SetActive(false);
        }
        // Escape levels move the checkpoint and safe area and hand the safe area to the wife's
        // CivIllansEnabling. Other levels deactivate the checkpoint, guiding arrow and safe area.
        if (def.isEscapeLevel)
        {
            escapeCheckPoint.transform.position = def.EscapeCheckPint.position;
            escapeCheckPoint.transform.rotation = def.EscapeCheckPint.rotation;
            safeArea.transform.position = def.SafeArea.position;
            safeArea.transform.rotation = def.SafeArea.rotation;
            wife.GetComponent<CivIllansEnabling>().SettingTransform(safeArea);
        }
        else
        {
            escapeCheckPoint.SetActive(false);
			guidingArrow.SetActive(false);
            safeArea.SetActive(false);
        }

        // The player's NavMeshAgent is switched on only after a fixed update has passed with the
        // new transform in place.
        yield return new WaitForFixedUpdate();

        Player.GetComponentInChildren<UnityEngine.NavMeshAgent>().enabled = true;
       
    }
    public void EnableEnemies()
    {
        foreach (GameObject g in enemyObjects)
        {
            g.GetComponent<AIController>().isEnabled = true;
        }
    }
}
