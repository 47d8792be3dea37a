using UnityEngine;

/// <summary>
/// Slides a panel between the local positions of its array: position 0 shows it, so moving there
/// makes it active, and 1 takes it off screen.
/// </summary>
public class AnimateTweenUsingPositionArray : MonoBehaviour
{
    public Vector3[] positions;
    public float time = 0.5f;

    public void MoveToPostion(int index, bool immediate, float delay = 0, System.Action onComplete = null)
    {
        if (index == 0)
        {
            gameObject.SetActive(true);
        }
        if (immediate)
        {
            transform.localPosition = positions[index];
            if (onComplete != null)
            {
                onComplete();
            }
            return;
        }
        LeanTween.moveLocal(gameObject, positions[index], time).setDelay(delay).onComplete += onComplete;
    }
}
