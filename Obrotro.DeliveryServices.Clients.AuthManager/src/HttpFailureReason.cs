namespace Obrotro.DeliveryServices.Clients.AuthManager
{
    /// <summary>
    /// Reasons for an HTTP request failure.
    /// </summary>
    public enum HttpFailureReason : uint
    {
        /// <summary>
        /// Zero means no failure; higher values are particular failure kinds, not flags.
        /// </summary>
        ServerUnreachable = 3,
        InvalidServerCertificate = 2,
        Other = 1,
        None = 0
    }
}
