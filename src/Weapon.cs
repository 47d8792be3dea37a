/*
 * Holds only hitDamage, the damage each landed enemy attack deals.
 */
using UnityEngine;

public class Weapon : MonoBehaviour
{
    public float hitDamage;
}
