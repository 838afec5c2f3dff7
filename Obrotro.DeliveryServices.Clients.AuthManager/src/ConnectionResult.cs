/*
 * Connection failure reasons. Every member except AlreadyProcessing shares its number with an
 * AuthManagerResult member, which is what lets ConnectionException cast directly between the two
 * enums.
 */
namespace Obrotro.DeliveryServices.Clients.AuthManager
{
    /// <summary>
    /// Exposes different error events related to the connection.
    /// </summary>
    public enum ConnectionResult : uint
    {
        AlreadyProcessing = 0xFF00,
        CertificateDuplicationFailed = 0xFFF1,
        CertificateFreeFailed = 0xFFF2,
        /// <summary>
        /// Same number as AuthManagerResult.UnsupportedGateway.
        /// </summary>
        GatewayNotSupported = 0xFFF3,
        NotImplemented = 0xFFF5,
        Unexpected = 0xFFF6,
        UnsupportedCallSequence = 0xFFF4,
        Aborted = 0xFFF7,
        IPCFailure = 0xFFF8,
        OutOfMemory = 0xFFF9,
        InvalidHandle = 0xFFFA,
        BadParameter = 0xFFFB,
        ImplementationLoadFailed = 0xFFFC,
        NotInitialised = 0xFFFD,
        AlreadyInitialised = 0xFFFE,
        InitialisationFailed = 0xFFFF,
        Ok = 0x0
    }
}
