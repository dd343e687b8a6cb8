// Stand-ins for the ad (AdmobManager), analytics (GoogleAnalytics) and device (AndroidBridge,
// ImmersiveMode) plug-ins. No service is reached: each prints what it would do.
using System.Net.NetworkInformation;
using UnityEngine;

public class AdmobManager : MonoBehaviour
{
    static AdmobManager current;
    bool loaded;

    /// <summary>Made on first use and kept across scenes.</summary>
    public static AdmobManager instance
    {
        get
        {
            if (current == null)
            {
                var gameObject = new GameObject("AdmobManager");
                DontDestroyOnLoad(gameObject);
                current = gameObject.AddComponent<AdmobManager>();
            }
            return current;
        }
    }

    public void LoadInterstitial()
    {
        loaded = true;
        Debug.Log("Interstitial loaded");
    }

    public void ShowInterstitial()
    {
        Debug.Log(loaded ? "Interstitial shown" : "No interstitial loaded");
        loaded = false;
    }
}

public class GoogleAnalytics
{
    public static readonly GoogleAnalytics Client = new GoogleAnalytics();

    public static void StartTracking() => Debug.Log("Analytics started");

    public void SendEventHit(string category, string action, string label, long value) => Debug.Log("Analytics: " + category);
}

public class AndroidBridge
{
    public static readonly AndroidBridge instance = new AndroidBridge();

    /// <summary>Whether the machine has a network interface up.</summary>
    public bool isNetworkAvailable() => NetworkInterface.GetIsNetworkAvailable();
}

public class ImmersiveMode
{
    public static readonly ImmersiveMode instance = new ImmersiveMode();

    public void EnableImmersiveMode() => Debug.Log("Immersive mode enabled");
}
