using System.Collections.Generic;

/// <summary>
/// Values shared between the scenes: the selected level, tags, per-play flags and store prices.
/// </summary>
public static class Constants
{
    public const string TAG_PLAYER_POSITION = "Player";
    public const string TANK3D_TAG_PLAYER = "Player";
    public const string TANK3D_TAG_ENEMY = "Enemy";

    public static int Selected_Level = 1;
    /// <summary>The XP level the menu last saw; the HUD shows a level-up when it rises.</summary>
    public static int level;

    public static bool retryWithPromoTank = false;
    public static bool hasPlayedWithPromo = false;
    public static bool isGameOver = false;
    public static bool CashSelected = false;
    public static string IAPEventFlowString = string.Empty;

    public static Android_Scene Current_Scene = Android_Scene.MENU;
    /// <summary>Product id to price, as the store reports it.</summary>
    public static Dictionary<string, string> InApp_PriceList = new Dictionary<string, string>();

    public enum Android_Scene
    {
        MENU,
        GAMEPLAY
    }

    /// <summary>Clears the per-play flags; level and Selected_Level stay.</summary>
    public static void reset()
    {
        retryWithPromoTank = false;
        isGameOver = false;
        CashSelected = false;
    }
}
