/*
 * Shows the blood object by activating it; nothing here hides it again.
 */
using UnityEngine;

public class bloodSpillScript : MonoBehaviour
{
    public GameObject blood;

    public void spillBlood()
    {
        blood.SetActive(true);
    }
}
