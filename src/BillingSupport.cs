/// <summary>
/// Defines the support of In App Billing via the Play Store.
/// </summary>
public enum BillingSupport
{
    /// <summary>
    /// Unknow is 0 and so the default support state.
    /// </summary>
    Unknow,
    Pending,
    Yes,
    No
}
