// Stand-in for the billing service (Prime31's Google Play in-app billing plug-in): a purchase is never paid,
// so it always answers failed, unless a test's own call sets the next purchase paid.
using System;

namespace Prime31
{
    public class GooglePurchase
    {
        public string productId;
        public string packageName;
        public string purchaseToken;
    }

    public static class GoogleIABManager
    {
        public static event Action<GooglePurchase> purchaseSucceededEvent;
        public static event Action<string, int> purchaseFailedEvent;

        internal static void Answer(GooglePurchase purchase)
        {
            if (purchase != null) purchaseSucceededEvent?.Invoke(purchase);
            else purchaseFailedEvent?.Invoke("The purchase was not paid.", 1);
        }
    }

    public static class GoogleIAB
    {
        static bool s_paidNext;

        /// <summary>For tests only: the next purchase is paid (the receipt still has to pass the game's server).</summary>
        public static void PayNextPurchaseForTest() { s_paidNext = true; }

        public static void purchaseProduct(string sku)
        {
            bool paid = s_paidNext;
            s_paidNext = false;
            // Answers inside the call; the real plug-in answers later through its events.
            GoogleIABManager.Answer(paid ? new GooglePurchase { productId = sku, packageName = "com.ralronex.bbtan", purchaseToken = Guid.NewGuid().ToString("N") } : null);
        }
    }
}
