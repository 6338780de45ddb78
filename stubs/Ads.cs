// Stand-ins for the ad and analytics services that src/ calls, which are not rebuilt: Heyzap's
// rewarded video (always ready, always watched to the end), Unity Ads (UnityEngine.Advertisements:
// Finished unless a test sets Advertisement.NextResult), the banner handler AdsHandler, the
// interstitial vg_interstitial and GoogleAnalyticsV4. Each prints one line of what it would show or send.
using System;
using System.Collections;
using UnityEngine;

namespace Heyzap
{
    public static class HZIncentivizedAd
    {
        public delegate void AdDisplayListener(string adState, string adTag);

        static AdDisplayListener Listener;

        public static void SetDisplayListener(AdDisplayListener Call)
        {
            Listener = Call;
        }

        public static bool IsAvailable()
        {
            return true;
        }

        public static void Show()
        {
            Console.WriteLine("Ad: rewarded video watched");
            if (Listener != null)
            {
                Listener("incentivized_result_complete", "default");
            }
        }

        public static void Fetch()
        {
        }
    }
}

namespace UnityEngine.Advertisements
{
    public enum ShowResult
    {
        Failed,
        Skipped,
        Finished
    }

    public class ShowOptions
    {
        public Action<ShowResult> resultCallback;
    }

    public static class Advertisement
    {
        /// <summary>
        /// What the next video reports; only a test sets another result.
        /// </summary>
        public static ShowResult NextResult = ShowResult.Finished;

        public static void Show(string Placement, ShowOptions Options)
        {
            Console.WriteLine("Ad: " + Placement + " " + NextResult);
            Options.resultCallback(NextResult);
        }
    }
}

public class AdsHandler : MonoBehaviour
{
    public static AdsHandler Instance;

    void Awake()
    {
        Instance = this;
    }

    public void ShowBanner()
    {
        Console.WriteLine("Ad: banner shown");
    }

    public void HideBanner()
    {
        Console.WriteLine("Ad: banner hidden");
    }
}

public class vg_interstitial : MonoBehaviour
{
    public IEnumerator loadbanner(int Placement)
    {
        Console.WriteLine("Ad: interstitial " + Placement);
        yield break;
    }
}

public class GoogleAnalyticsV4 : MonoBehaviour
{
    public static GoogleAnalyticsV4 instance;

    void Awake()
    {
        instance = this;
    }

    public void LogEvent(string Category, string Action, string Label, long Value)
    {
        Console.WriteLine("Analytics: " + Category + " / " + Action + " / " + Label + " / " + Value);
    }
}
