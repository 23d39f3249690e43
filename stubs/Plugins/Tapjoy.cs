// Stand-in for Tapjoy (TapjoyUnity), an ad and analytics service: never connected, no content, events dropped.
using System;

namespace TapjoyUnity
{
    public static class Tapjoy
    {
        public static bool IsConnected { get { return false; } }
        public static void Connect() { }
        public static void SetUserID(string userId) { }
        public static void SetUserLevel(int level) { }
        public static void SetUserCohortVariable(int index, string value) { }
        public static void TrackEvent(string category, string name, long value) { }
        public static void TrackEvent(string category, string name, string parameter1) { }
        public static void TrackEvent(string category, string name, string parameter1, string parameter2, long value) { }
        public static void TrackPurchase(string productId, string currencyCode, double productPrice, string campaignId) { }
    }

    public class TJPlacement
    {
        readonly string m_name;
        TJPlacement(string name) { m_name = name; }

        public static event Action<TJPlacement> OnRequestSuccess, OnContentReady, OnContentShow, OnContentDismiss;
        public static event Action<TJPlacement, string> OnRequestFailure;

        public static TJPlacement CreatePlacement(string name) { return new TJPlacement(name); }
        public string GetName() { return m_name; }
        public bool IsContentAvailable() { return false; }
        /// <summary>
        /// Always fails at once with "not connected", unlike Tapjoy, which sends the request and
        /// answers through OnRequestSuccess or OnRequestFailure.
        /// </summary>
        public void RequestContent() { OnRequestFailure?.Invoke(this, "not connected"); }
        public void ShowContent() { }
    }
}
