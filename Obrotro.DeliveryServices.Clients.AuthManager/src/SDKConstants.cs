namespace Obrotro.DeliveryServices.Clients.AuthManager
{
    /// <summary>
    /// Placeholder tokens placed in request data for the SDK to replace with the user's logon
    /// values.
    /// </summary>
    public static class SDKConstants
    {
        /// <summary>
        /// Username token that the SDK substitutes with valid data for logging on.
        /// </summary>
        public static readonly string UserToken = "<_%USER%_>";

        /// <summary>
        /// Domain token that the SDK substitutes with valid data for logging on.
        /// </summary>
        public static readonly string DomainToken = "<_%DOMAIN%_>";

        /// <summary>
        /// Password token that the SDK substitutes with valid data for logging on.
        /// </summary>
        public static readonly string PasswordToken = "<_%PASS%_>";
    }
}
