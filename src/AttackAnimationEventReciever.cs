using UnityEngine;

public class AttackAnimationEventReciever : MonoBehaviour
{
    public Weapon weapon;
}
