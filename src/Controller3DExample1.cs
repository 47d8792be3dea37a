using UnityEngine;

/// <summary>
/// Moves the menu's player between its two points: before the door and through it.
/// </summary>
public class Controller3DExample1 : MonoBehaviour
{
    public Vector3 beforeDoor;
    public Vector3 throughDoor;
    bool isThrough;

    public void togglePosition()
    {
        isThrough = !isThrough;
        transform.position = isThrough ? throughDoor : beforeDoor;
    }
}
