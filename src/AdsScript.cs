// Stand-in for the interstitial ad network behind AdsScript: an ad loads in a second of loop time,
// shows (recorded as "ad shown"), is closed two seconds later, and the next one starts loading.
using System;
using UnityEngine;

/// <summary>
/// The interstitial ad: OnAdClosed runs when a shown ad is closed.
/// </summary>
public class AdsScript : MonoBehaviour
{
    const float LoadSeconds = 1;
    const float ShowSeconds = 2;

    public Action OnAdClosed;

    bool ready;
    // Not the network's: true while an ad covers the screen, for the host to read.
    public bool IsShowing { get; private set; }
    // Loop time at which the ad being loaded is ready, or the one shown is closed.
    float dueTime;

    void Start()
    {
        LoadInterstitial();
    }

    public bool ReadyToShowInterstitial()
    {
        return ready;
    }

    /// <summary>
    /// Shows the loaded ad; does nothing when none is ready.
    /// </summary>
    public void TurnInterstitial()
    {
        if (!ready)
            return;

        ready = false;
        IsShowing = true;
        dueTime = Time.realtimeSinceStartup + ShowSeconds;
        Application.Record("ad shown");
    }

    void LoadInterstitial()
    {
        ready = false;
        dueTime = Time.realtimeSinceStartup + LoadSeconds;
    }

    void Update()
    {
        if (Time.realtimeSinceStartup < dueTime)
            return;

        if (IsShowing)
        {
            IsShowing = false;
            LoadInterstitial();
            if (OnAdClosed != null)
                OnAdClosed();
        }
        else if (!ready)
        {
            ready = true;
        }
    }
}
