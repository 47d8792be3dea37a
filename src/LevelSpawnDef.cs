/*
 * Holds fields only, with no behaviour: the enemy entries, transforms marking the player, escort,
 * escape and safe points, and a target tag that defaults to empty.
 */
using UnityEngine;

/// <summary>
/// One level's setup, loaded from Resources/LevelDetails.
/// </summary>
public class LevelSpawnDef : MonoBehaviour
{
    public string levelDescription;
    public LevelPositionData[] positions;
    public string Target_Tag = string.Empty;
    public float runThreshold;
    public Transform playerPosition;
    public Transform wifePosition;
    public Transform EscapeCheckPint;
    public Transform SafeArea;
    public bool isEscapeLevel;
}
