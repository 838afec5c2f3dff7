namespace Obrotro.DeliveryServices.Clients.AuthManager
{
    /// <summary>
    /// Represents status codes or failure causes that can be returned by AuthManager operations.
    /// </summary>
    public enum AuthManagerResult : uint
    {
        /// <summary>
        /// Logon with user prompts was needed but was not allowed by the request's authentication flags.
        /// </summary>
        [System.ComponentModel.Description("AuthManager needed to prompt the user for logon to complete the request but it was prevented by the request AuthenticationFlags property. Set the AllowLogon + Interactive flags to allow logon with user prompts.")]
        AuthInteractionNotAllowed = ((uint)0xFEF9),
        /// <summary>
        /// Failure caused by a certificate error resulting from certificate issuer validation (CA), expiration, and/or non-compliance.
        /// </summary>
        AuthCertificateError = ((uint)0xFEFA),
        /// <summary>
        /// Failure related to network errors (like networking interruption).
        /// </summary>
        AuthNetworkError = ((uint)0xFEFB),
        /// <summary>
        /// Failure occurred while communicating with the host.
        /// </summary>
        AuthProtocolError = ((uint)0xFEFC),
        /// <summary>
        /// System errors like time-limit exceptions, session state problems, etc. 
        /// </summary>
        AuthSystemError = ((uint)0xFEFD),
        /// <summary>
        /// Continue signal while processing an operation.
        /// </summary>
        AuthContinue = ((uint)0xFEFE),
        /// <summary>
        /// All operations succeeded.
        /// </summary>
        AuthNone = ((uint)0xFEFF),

        /// <summary>
        /// Couldn't copy HTTPS Certificate.
        /// </summary>
        CertificateDuplicationFailed = ((uint)0xFFF1),
        /// <summary>
        /// Couldn't free the HTTPS certificate.
        /// </summary>
        CertificateFreeFailed = ((uint)0xFFF2),
        /// <summary>
        /// Same as ConnectionResult.GatewayNotSupported; numeric casts between the two enums rely
        /// on these matching.
        /// </summary>
        UnsupportedGateway = ((uint)0xFFF3),
        NotImplemented = ((uint)0xFFF5),
        /// <summary>
        /// Fallback for native codes that match no member.
        /// </summary>
        Unexpected = ((uint)0xFFF6),
        UnsupportedCallSequence = ((uint)0xFFF4),
        Aborted = ((uint)0xFFF7),
        IPCFailure = ((uint)0xFFF8),
        OutOfMemory = ((uint)0xFFF9),
        InvalidHandle = ((uint)0xFFFA),
        BadParameter = ((uint)0xFFFB),
        ImplementationLoadFailed = ((uint)0xFFFC),
        NotInitialised = ((uint)0xFFFD),
        AlreadyInitialised = ((uint)0xFFFE),
        /// <summary>
        /// This block of codes 0xFFF3 to 0xFFFF mirrors ConnectionResult.
        /// </summary>
        InitialisationFailed = ((uint)0xFFFF),
        // No error.
        OK = 0x0,

        /// <summary>
        /// AuthManager couldn't assist the user with logon and interaction is not allowed.
        /// </summary>
        AuthBackgroundLogonNotAllowed = ((uint)0xFEEA),
        /// <summary>
        /// Authmanager couldn't get the user credentials from SSON.
        /// </summary>
        AuthCouldNotGetUserPassFromSSOn = ((uint)0xFEEB),
        /// <summary>
        /// AuthManager is expecting two tokens to conduct an activity but only found one.
        /// </summary>
        AuthInvalidPnaTokenCount = ((uint)0xFEEC),
        /// <summary>
        /// Communication with the specified host failed because the certificate wasn't available.
        /// </summary>
        HttpMissingServerCertificate = ((uint)0xFE7A),
        /// <summary>
        /// Communication with the specifed host failed because the host name couldn't be resolved.
        /// </summary>
        HttpNameNotResolved = ((uint)0xFE7B),
        /// <summary>
        /// Communication with the specifed host failed becasue the connection couldn't be established .
        /// </summary>
        HttpCannotConnect = ((uint)0xFE7C),
        /// <summary>
        /// Communication with the specified host failed because the connection exceeded the timeout interval oin the operation.
        /// </summary>
        HttpTimeout = ((uint)0xFE7D),
        /// <summary>
        /// Communication with the Host failed because the security certificate could not be validated.
        /// </summary>
        HttpServerCertificateNotTrusted = ((uint)0xFE7E),
        /// <summary>
        /// Communication with the specified host failed for reasons different from the above.
        /// </summary>
        HttpRequestFailed = ((uint)0xFE7F),
        /// <summary>
        /// Codes 0xFEEA to 0xFEF9 are Auth results; several match an AuthenticationResult member by
        /// name only, not by number.
        /// </summary>
        AuthOutOfLicenses = ((uint)0xFEEE),
        /// <summary>
        ///  Authorization is not possible for the operation because it's for automated tasks (support/testing purposes etc) and interaction was not allowed.
        /// </summary>
        AuthVpnNotPossible = ((uint)0xFEEF),
        /// <summary>
        /// The requested task is restricted to the user by the gateway policy.
        /// </summary>
        AuthAccessDenied = ((uint)0xFEF0),
        /// <summary>
        /// This differs from UnsupportedGateway (0xFFF3); keep the two apart when mapping.
        /// </summary>
        AuthUnsupportedGateway = ((uint)0xFEF1),
        /// <summary>
        /// A success code within the Auth range, so Auth codes are not all failures.
        /// </summary>
        AuthAccessSucceeded = ((uint)0xFEF2),
        /// <summary>
        /// Response from the service was in an unknown format.
        /// </summary>
        AuthReportedResponseUnrecognized = ((uint)0xFEF3),
        /// <summary>
        /// Only members with a Description attribute give their own exception message; the others
        /// use the native message text.
        /// </summary>
        AuthAuthenticationServerError = ((uint)0xFEF4),
        AuthDisallowedBySecurityPolicy = ((uint)0xFEF5),
        AuthNoSuitableLogonProtocol = ((uint)0xFEF6),
        /// <summary>
        /// Enum.IsDefined accepts only these declared values, so a new native code must be added
        /// here or it becomes Unexpected.
        /// </summary>
        AuthCancelledByUser = ((uint)0xFEF7),
        /// <summary>
        /// The tasks intended for the user requires authenticating them, but the authentication flags do not allow that.
        /// </summary>
        [System.ComponentModel.Description("AuthManager needed to log the user on to complete the request but it was prevented by the request AuthenticationFlags property. Set the AllowLogon flag to allow silent logon or set the AllowLogon + Interactive flags to allow logon with user prompts.")]
        AuthLogonNotAllowed = ((uint)0xFEF8),
    }
}
