namespace GoogleMobileAds.Api
{
    public interface ICustomInAppPurchase
    {
        /// <summary>
        /// The purchase outcome is reported as a PurchaseResolutionType.
        /// </summary>
        string ProductId { get; }

        void RecordResolution(PurchaseResolutionType resolution);
    }
}
