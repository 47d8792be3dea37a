// Stand-in for the Tapdaq ad plug-in with no fill: nothing loads and each call is logged.
using System;
using UnityEngine;

public class TapdaqAd
{
    public bool isloaded;
}

public class TapdaqManager : MonoBehaviour
{
    public bool isAdAvailable;
    public TapdaqAd PH2_Ad = new TapdaqAd();

    public bool getIsMainMenuAdLoaded()
    {
        return false;
    }

    public void showMainMenu()
    {
        Debug.Log("Tapdaq: main menu ad asked for, none loaded");
    }

    public void HideMainMenuAd()
    {
        Debug.Log("Tapdaq: main menu ad hidden");
    }
}

public class ShowTapdaq : MonoBehaviour
{
    public TapdaqManager tapdaqManager;
    public event Func<int> CurrentLevel;
    public event Action onAdClose;

    public void ShowTapDaqAd()
    {
        // onAdClose is never raised here, since no ad shows.
        Debug.Log("Tapdaq: ad asked for at level " + CurrentLevel() + ", none loaded");
    }
}

public class TapdaqCaller : MonoBehaviour
{
    public event Func<int> CurrentLevel;
}
