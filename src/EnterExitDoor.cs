using UnityEngine;

public class EnterExitDoor : MonoBehaviour
{
    /// <summary>While set, the door holds the player in place.</summary>
    public bool overrideMovement = true;
}
