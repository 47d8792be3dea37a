/*
 * Holds only a static game-over event, which starts with an empty delegate so raising it needs no
 * null check.
 */
using UnityEngine;

public class PlayerScript : MonoBehaviour
{
    public static event System.Action OnGameOver = delegate { };
}
