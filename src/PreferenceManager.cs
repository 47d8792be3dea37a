/*
 * Each value lives under its own PlayerPrefs key and is read with a default when missing: 0 for
 * counts and flags, and 1 for FirstLaunch. Booleans are stored as 1 or 0, and only 1 reads as
 * true. The XP level is computed from the stored XP on each read and never saved, so setting XP
 * alone changes the level.
 */
using UnityEngine;

/// <summary>
/// The player's saved progress, kept in PlayerPrefs: coins, cash, XP, unlocked levels, store items
/// and flags.
/// </summary>
public static class PreferenceManager
{
    const int XP_PER_LEVEL = 100;

    public static bool AdsRemoved
    {
        get { return PlayerPrefs.GetInt("AdsRemoved", 0) == 1; }
        set { PlayerPrefs.SetInt("AdsRemoved", value ? 1 : 0); }
    }

    public static bool HasRatedUs
    {
        get { return PlayerPrefs.GetInt("HasRatedUs", 0) == 1; }
        set { PlayerPrefs.SetInt("HasRatedUs", value ? 1 : 0); }
    }

    public static int NumberOfTimesGameIsPlayed
    {
        get { return PlayerPrefs.GetInt("NumberOfTimesGameIsPlayed", 0); }
        set { PlayerPrefs.SetInt("NumberOfTimesGameIsPlayed", value); }
    }

    public static int getPlayerCoins()
    {
        return PlayerPrefs.GetInt("Coins", 0);
    }

    public static void incrementPlayerCoins(int val)
    {
        PlayerPrefs.SetInt("Coins", getPlayerCoins() + val);
    }

    public static void decrementPlayerCoins(int val)
    {
        // No bound is kept: taking 50 from 30 coins stores -20.
        PlayerPrefs.SetInt("Coins", getPlayerCoins() - val);
    }

    public static int getPlayerCash()
    {
        return PlayerPrefs.GetInt("Cash", 0);
    }

    public static void setPlayerCash(int val)
    {
        PlayerPrefs.SetInt("Cash", val);
    }

    public static void incrementPlayerCash(int val)
    {
        setPlayerCash(getPlayerCash() + val);
    }

    public static int getXP()
    {
        return PlayerPrefs.GetInt("XP", 0);
    }

    public static void setXP(int val)
    {
        PlayerPrefs.SetInt("XP", val);
    }

    /// <summary>Level 1 at 0 XP, one more for each 100 XP.</summary>
    public static int getXP_LEVEL()
    {
        // For example, 250 XP gives 250 / 100 + 1 = 3.
        return getXP() / XP_PER_LEVEL + 1;
    }

    /// <summary>Also gives the XP made within the level and the XP the level takes.</summary>
    public static int getXP_LEVEL(ref int progress, ref int needed)
    {
        // With 250 XP, progress is 50, needed is 100 and the level returned is 3.
        progress = getXP() % XP_PER_LEVEL;
        needed = XP_PER_LEVEL;
        return getXP_LEVEL();
    }

    public static int getLevelNumber()
    {
        // Gives the same value as getXP_LEVEL.
        return getXP_LEVEL();
    }

    public static void setLevelUnlocked(int level)
    {
        // Each level has its own key, formed by appending the number to "LevelUnlocked". No level
        // reads as unlocked until it is set here, level 1 included.
        PlayerPrefs.SetInt("LevelUnlocked" + level, 1);
    }

    public static bool getLevelUnlocked(int level)
    {
        return PlayerPrefs.GetInt("LevelUnlocked" + level, 0) == 1;
    }

    public static void setitemBought(int item)
    {
        // One key per item number; a bought item stays bought, since nothing here clears the key.
        PlayerPrefs.SetInt("ItemBought" + item, 1);
    }

    public static bool getItemBought(int item)
    {
        return PlayerPrefs.GetInt("ItemBought" + item, 0) == 1;
    }

    public static int getItemEquipped()
    {
        // Gives 0 when nothing is equipped, as item numbers start at 1.
        return PlayerPrefs.GetInt("ItemEquipped", 0);
    }

    public static void setItemEquipped(int item)
    {
        PlayerPrefs.SetInt("ItemEquipped", item);
    }

    public static bool isFirstLaunch()
    {
        // True until setFirstLaunch writes 0, because the missing key defaults to 1.
        return PlayerPrefs.GetInt("FirstLaunch", 1) == 1;
    }

    public static void setFirstLaunch()
    {
        PlayerPrefs.SetInt("FirstLaunch", 0);
    }
}
