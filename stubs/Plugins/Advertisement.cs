// Stand-in for the ad service (Unity Ads, UnityEngine.Advertisements): every ad is ready and is watched to its end
// at once, unless the host or a test sets it to fail; nothing is shown, nothing leaves this machine.
using System;

namespace UnityEngine.Advertisements
{
    public enum ShowResult { Failed, Skipped, Finished }

    public class ShowOptions
    {
        public Action<ShowResult> resultCallback;
    }

    public static class Advertisement
    {
        /// <summary>Set by the host or a test: every ad fails.</summary>
        public static bool fail;

        /// <summary>
        /// Ignores placementId; Unity Ads answers per placement.
        /// </summary>
        public static bool IsReady(string placementId) { return !fail; }

        public static void Show(string placementId, ShowOptions options)
        {
            options?.resultCallback?.Invoke(fail ? ShowResult.Failed : ShowResult.Finished);
        }
    }
}
