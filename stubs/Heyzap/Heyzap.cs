// Stand-in for the Heyzap ad SDK: it shows no real ad and prints one line for each ad shown.
// A fetched rewarded video stays available; showing it plays it to the end.
using System;

namespace Heyzap
{
    public static class HeyzapAds
    {
        public const int FLAG_NO_OPTIONS = 0;

        /// <summary>Starts the SDK with no ad fetched yet.</summary>
        public static void Start(string publisherId, int flags) { HZIncentivizedAd.Reset(); }

        public static void ShowMediationTestSuite()
        {
            Console.WriteLine("Heyzap: mediation test suite");
        }
    }

    public static class HZIncentivizedAd
    {
        public delegate void AdDisplayListener(string adState, string adTag);

        static AdDisplayListener listener;
        static bool available;

        public static void SetDisplayListener(AdDisplayListener displayListener) { listener = displayListener; }

        public static void Fetch()
        {
            available = true;
            Tell("available");
        }

        public static bool IsAvailable() { return available; }

        internal static void Reset() { available = false; }

        public static void Show()
        {
            if (!available) return;
            Console.WriteLine("Heyzap: rewarded video shown");
            Tell("incentivized_result_complete");
        }

        static void Tell(string state)
        {
            if (listener != null) listener(state, "");
        }
    }

    public static class HZInterstitialAd
    {
        public static void Show()
        {
            Console.WriteLine("Heyzap: interstitial shown");
        }
    }
}

// GameManager imports FyberPlugin and uses nothing from it: the namespace only has to exist.
namespace FyberPlugin
{
    static class Nothing { }
}
