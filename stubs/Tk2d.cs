// Stand-in for the tk2d 2D toolkit's components that the game uses; they keep their values.
using UnityEngine;

public class tk2dCamera : MonoBehaviour
{
}

public class tk2dSprite : MonoBehaviour
{
}

public class tk2dClippedSprite : tk2dSprite
{
    public Rect ClipRect;
}

public class tk2dUIProgressBar : MonoBehaviour
{
    public float Value;
}

public class tk2dUIScrollableArea : MonoBehaviour
{
    public float Value;

    public void SetScrollPercentWithoutEvent(float percent)
    {
        Value = percent;
    }
}
