/*
 * refreshItems rewrites each label from the saved store state, with equipped taking precedence
 * over bought. ShowInAppPanel slides inAppPanel through its AnimateTweenUsingPositionArray.
 */
using UnityEngine;

/// <summary>
/// The store's item list; item n (from 1) is shown by itemLabels[n - 1].
/// </summary>
public class NewStoreScript : MonoBehaviour
{
    public TextMesh[] itemLabels;
    public GameObject inAppPanel;

    public void refreshItems()
    {
        for (int i = 0; i < itemLabels.Length; i++)
        {
            int item = i + 1;
            // An equipped id of 0, the default when nothing is saved, matches no label, since
            // items start at 1.
            if (PreferenceManager.getItemEquipped() == item)
            {
                itemLabels[i].text = "EQUIPPED";
            }
            else
            {
                itemLabels[i].text = PreferenceManager.getItemBought(item) ? "BOUGHT" : "BUY";
            }
        }
    }

    public void ShowInAppPanel(bool show)
    {
        inAppPanel.GetComponent<AnimateTweenUsingPositionArray>().MoveToPostion(show ? 0 : 1, false);
    }
}
