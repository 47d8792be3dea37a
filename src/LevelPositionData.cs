using UnityEngine;

/// <summary>
/// One enemy of a level: where it stands, which prefab, and its damage, health and drop.
/// </summary>
public class LevelPositionData : MonoBehaviour
{
    public int prefabID;
    public float damage;
    public float health;
    public int dropType;
    public int dropValue;
    public PositionType type;

    public enum PositionType
    {
        STANDING,
        STANDINGANGRY
    }
}
