/*
 * Thin helpers. Pausing sets Time.timeScale to 0, and resuming sets it to 1, not to any earlier
 * scale.
 */
using UnityEngine;

public static class Methods
{
    public static void pauseGame()
    {
        Time.timeScale = 0;
    }

    public static void resumeGame()
    {
        Time.timeScale = 1;
    }

    public static void UpdateText(TextMesh textMesh, string text)
    {
        textMesh.text = text;
    }

    public static void playSound(AudioSource sound)
    {
        sound.Play();
    }
}
