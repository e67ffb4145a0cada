using System.Threading;
using A;

namespace SpeedcamApp.Fragments
{
    /// <summary>
    /// The premium screen's names for the billing products and the purchase lock. Each one is the
    /// matching member of InAppPurchaseManager, so the screen compares against the same ids the
    /// manager buys, restores and stores.
    /// </summary>
    internal static class EasyPurchase
    {
        /// <summary>
        /// Held while a purchase is being processed; the manager creates it with its first instance.
        /// </summary>
        public static SemaphoreSlim PurchaseProcessingSemaphore
        {
            get { return InAppPurchaseManager.PurchaseProcessingSemaphore; }
        }

        /// <summary>
        /// The subscription offered on the premium screen.
        /// </summary>
        public static string SpeedCamPremium
        {
            get { return InAppPurchaseManager.SubscriptionProductId; }
        }

        /// <summary>
        /// The one-time product offered next to the subscription (GetProductsAsync lists these two).
        /// </summary>
        public static string SpeedCamLifetime
        {
            get { return InAppPurchaseManager.DoublePassProductId; }
        }

        /// <summary>
        /// The other products the manager restores: the no-ads product and the two passes.
        /// </summary>
        public static string SpeedCamPremiumPromotion
        {
            get { return InAppPurchaseManager.NoAdsProductId; }
        }

        public static string SpeedCamSilver
        {
            get { return InAppPurchaseManager.PassProductId; }
        }

        public static string SpeedCamPremiumEdu
        {
            get { return InAppPurchaseManager.MediapassProductId; }
        }
    }
}
