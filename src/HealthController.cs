/*
 * Damage is subtracted until health reaches 0; then health is clamped to 0, the object is marked
 * dead and onDeath is raised. onHit follows on every hit, the fatal one included, and hits after
 * death are ignored. Both events start with an empty delegate, so raising them needs no null
 * check.
 */
using UnityEngine;

public class HealthController : MonoBehaviour
{
    public float health = 100;
    public float TotalHealth = 100;
    public int dropType;
    public int dropValue;
    public bool canGiveBonus = true;
    public ObjectType characterType;
    /// <summary>Raised once, when health reaches 0.</summary>
    public event System.Action<GameObject> onDeath = delegate { };
    /// <summary>Raised on each hit, with the health left and TotalHealth.</summary>
    public event System.Action<float, float> onHit = delegate { };
    bool isDead;

    public void TakeDamage(float amount)
    {
        if (isDead)
        {
            return;
        }
        health -= amount;
        if (health <= 0)
        {
            health = 0;
            isDead = true;
            onDeath(gameObject);
        }
        onHit(health, TotalHealth);
    }

    public enum ObjectType
    {
        ENEMY,
        FURNITURE
    }
}
