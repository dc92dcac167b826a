// Stand-ins for the ad services (Unity Ads and the AdMob interstitial script): no ad is shown,
// each prints one line where an ad would show.
using System;
using UnityEngine;

namespace UnityEngine.Advertisements
{
    public static class Advertisement
    {
        public static void Initialize(string appId) { }
        public static void Show() { Console.WriteLine("ad: video"); }
    }
}

public class GoogleMobileAdsDemoScript : MonoBehaviour
{
    public void ShowInterstitial() { Console.WriteLine("ad: interstitial"); }
}
