using System;
using UnityEngine;

/// <summary>
/// Energy from 0 to 10, kept in PlayerPrefs; one point comes back for each 10 minutes of the real
/// clock until it is full.
/// </summary>
public static class EnergyManager
{
    public const int MAX_ENERGY = 10;
    const int SECONDS_PER_POINT = 600;

    static long Now
    {
        get { return DateTimeOffset.UtcNow.ToUnixTimeSeconds(); }
    }

    /// <summary>Since when the points below full have been coming back.</summary>
    static long Since
    {
        get { return long.Parse(PlayerPrefs.GetString("EnergySince", Now.ToString())); }
        set { PlayerPrefs.SetString("EnergySince", value.ToString()); }
    }

    public static int EnergyValue
    {
        get
        {
            int value = PlayerPrefs.GetInt("Energy", MAX_ENERGY);
            if (value < MAX_ENERGY)
            {
                long gained = (Now - Since) / SECONDS_PER_POINT;
                value = (int)Math.Min(MAX_ENERGY, value + gained);
                Since += gained * SECONDS_PER_POINT;
                PlayerPrefs.SetInt("Energy", value);
            }
            return value;
        }
    }

    public static float EnergyPercentage
    {
        get { return EnergyValue / (float)MAX_ENERGY; }
    }

    /// <summary>Seconds until the next point; 0 when full.</summary>
    public static int RemainingSeconds
    {
        get { return EnergyValue == MAX_ENERGY ? 0 : (int)(SECONDS_PER_POINT - (Now - Since)); }
    }

    public static bool HasEnoughEnergyToPlay()
    {
        return EnergyValue >= 1;
    }

    public static void UseEnergy()
    {
        int value = EnergyValue;
        if (value == MAX_ENERGY)
        {
            Since = Now;
        }
        PlayerPrefs.SetInt("Energy", value - 1);
    }

    public static void FillEnergy()
    {
        PlayerPrefs.SetInt("Energy", MAX_ENERGY);
    }
}
