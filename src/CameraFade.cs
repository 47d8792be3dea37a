using UnityEngine;

/// <summary>
/// A full-screen overlay colour that can be set at once or faded to over time.
/// </summary>
public class CameraFade : MonoBehaviour
{
    public Color currentScreenOverlayColor;
    Color fadeFrom, fadeTo;
    float fadeTime, fadeElapsed;

    public void SetScreenOverlayColor(Color color)
    {
        currentScreenOverlayColor = color;
        fadeTime = 0;
    }

    public void StartFade(Color color, float seconds)
    {
        fadeFrom = currentScreenOverlayColor;
        fadeTo = color;
        fadeTime = seconds;
        fadeElapsed = 0;
    }

    void Update()
    {
        if (fadeTime > 0)
        {
            fadeElapsed += Time.deltaTime;
            currentScreenOverlayColor = Color.Lerp(fadeFrom, fadeTo, fadeElapsed / fadeTime);
        }
    }
}
