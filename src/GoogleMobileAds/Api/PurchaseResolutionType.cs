/*
 * Four purchase outcomes given to RecordResolution; Failure is the default zero.
 */
namespace GoogleMobileAds.Api
{
    public enum PurchaseResolutionType
    {
        Failure,
        Success,
        Cancelled,
        InvalidProduct
    }
}
