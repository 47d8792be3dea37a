/*
 * Passes a design event name straight to GameAnalytics.
 */
using GameAnalyticsSDK;

public static class GAManager
{
    public static void LogDesignEvent(string eventName)
    {
        GameAnalytics.NewDesignEvent(eventName);
    }
}
