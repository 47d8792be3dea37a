using UnityEngine;

/// <summary>
/// Slides a panel between the local positions of its array, e.g. on screen and off screen.
/// </summary>
public class AnimateTweenUsingPositionArray : MonoBehaviour
{
    public Vector3[] positions;
    public float time = 0.5f;

    public void MoveToPostion(int index, bool immediate, float delay = 0, System.Action onComplete = null)
    {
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
