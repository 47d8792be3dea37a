// Stand-in for the Upsight plug-in: a content request is logged.
using UnityEngine;

public class UpsightAdmanager : MonoBehaviour
{
    public void SendContentRequest(string tag)
    {
        Debug.Log("Upsight: content request " + tag);
    }
}
