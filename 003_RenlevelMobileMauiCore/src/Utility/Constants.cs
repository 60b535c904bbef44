namespace Renlevel.Mobile.MauiCore.Utility
{
    /// <summary>
    /// Fixed values shared by the screens.
    /// </summary>
    public static class Constants
    {
        /// <summary>
        /// Number dialed by the drawer's customer-service call item; setting RENLEVEL_CUSTOMER_SERVICE_PHONE.
        /// An empty value skips the call.
        /// </summary>
        public static string CustomerServicePhone => Environment.GetEnvironmentVariable("RENLEVEL_CUSTOMER_SERVICE_PHONE") ?? string.Empty;
    }
}
