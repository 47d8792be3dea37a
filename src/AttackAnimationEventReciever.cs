using UnityEngine;

public class AttackAnimationEventReciever : MonoBehaviour
{
    public Weapon weapon;

    /// <summary>The attack animation's event where the blow lands: the target takes the weapon's damage.</summary>
    public void OnAttackHit()
    {
        GameObject target = GameObject.FindGameObjectWithTag(GetComponent<AIController>().PrimaryTarget_Tag);
        target.GetComponent<HealthController>().TakeDamage(weapon.hitDamage);
    }
}
