using UnityEngine;

/// <summary>
/// A pickup an enemy drops; its type is the enemy's dropType.
/// </summary>
public class Bonus : MonoBehaviour
{
    public int value;

    public enum BonusType
    {
        CASH,
        HEALTH,
        TIME
    }
}
