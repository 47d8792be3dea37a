using UnityEngine;

/// <summary>
/// The escort on escape levels, who makes for the safe area.
/// </summary>
public class CivIllansEnabling : MonoBehaviour
{
    public void SettingTransform(GameObject safeArea)
    {
        GetComponent<NavMeshAgent>().SetDestination(safeArea.transform.position);
    }
}
