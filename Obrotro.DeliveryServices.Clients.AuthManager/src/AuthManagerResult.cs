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
        AuthInteractionNotAllowed = 0xFEF9,
        /// <summary>
        /// Failure caused by a certificate error resulting from certificate issuer validation (CA), expiration, and/or non-compliance.
        /// </summary>
        AuthCertificateError = 0xFEFA,
        /// <summary>
        /// Failure related to network errors (like networking interruption).
        /// </summary>
        AuthNetworkError = 0xFEFB,
        /// <summary>
        /// Failure occurred while communicating with the host.
        /// </summary>
        AuthProtocolError = 0xFEFC,
        /// <summary>
        /// System errors like time-limit exceptions, session state problems, etc. 
        /// </summary>
        AuthSystemError = 0xFEFD,
        /// <summary>
        /// Continue signal while processing an operation.
        /// </summary>
        AuthContinue = 0xFEFE,
        /// <summary>
        /// All operations succeeded.
        /// </summary>
        AuthNone = 0xFEFF,

        /// <summary>
        /// Couldn't copy HTTPS Certificate.
        /// </summary>
        CertificateDuplicationFailed = 0xFFF1,
        /// <summary>
        /// Couldn't free the HTTPS certificate.
        /// </summary>
        CertificateFreeFailed = 0xFFF2,
        /// <summary>
        /// Same as ConnectionResult.GatewayNotSupported; numeric casts between the two enums rely
        /// on these matching.
        /// </summary>
        UnsupportedGateway = 0xFFF3,
        NotImplemented = 0xFFF5,
        /// <summary>
        /// Fallback for native codes that match no member.
        /// </summary>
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
        /// <summary>
        /// This block of codes 0xFFF3 to 0xFFFF mirrors ConnectionResult.
        /// </summary>
        InitialisationFailed = 0xFFFF,
        // No error.
        OK = 0x0,

        /// <summary>
        /// AuthManager couldn't assist the user with logon and interaction is not allowed.
        /// </summary>
        AuthBackgroundLogonNotAllowed = 0xFEEA,
        /// <summary>
        /// Authmanager couldn't get the user credentials from SSON.
        /// </summary>
        AuthCouldNotGetUserPassFromSSOn = 0xFEEB,
        /// <summary>
        /// AuthManager is expecting two tokens to conduct an activity but only found one.
        /// </summary>
        AuthInvalidPnaTokenCount = 0xFEEC,
        /// <summary>
        /// Communication with the specified host failed because the certificate wasn't available.
        /// </summary>
        HttpMissingServerCertificate = 0xFE7A,
        /// <summary>
        /// Communication with the specifed host failed because the host name couldn't be resolved.
        /// </summary>
        HttpNameNotResolved = 0xFE7B,
        /// <summary>
        /// Communication with the specifed host failed becasue the connection couldn't be established .
        /// </summary>
        HttpCannotConnect = 0xFE7C,
        /// <summary>
        /// Communication with the specified host failed because the connection exceeded the timeout interval oin the operation.
        /// </summary>
        HttpTimeout = 0xFE7D,
        /// <summary>
        /// Communication with the Host failed because the security certificate could not be validated.
        /// </summary>
        HttpServerCertificateNotTrusted = 0xFE7E,
        /// <summary>
        /// Communication with the specified host failed for reasons different from the above.
        /// </summary>
        HttpRequestFailed = 0xFE7F,
        /// <summary>
        /// Codes 0xFEEA to 0xFEF9 are Auth results; several match an AuthenticationResult member by
        /// name only, not by number.
        /// </summary>
        AuthOutOfLicenses = 0xFEEE,
        /// <summary>
        ///  Authorization is not possible for the operation because it's for automated tasks (support/testing purposes etc) and interaction was not allowed.
        /// </summary>
        AuthVpnNotPossible = 0xFEEF,
        /// <summary>
        /// The requested task is restricted to the user by the gateway policy.
        /// </summary>
        AuthAccessDenied = 0xFEF0,
        /// <summary>
        /// This differs from UnsupportedGateway (0xFFF3); keep the two apart when mapping.
        /// </summary>
        AuthUnsupportedGateway = 0xFEF1,
        /// <summary>
        /// A success code within the Auth range, so Auth codes are not all failures.
        /// </summary>
        AuthAccessSucceeded = 0xFEF2,
        /// <summary>
        /// Response from the service was in an unknown format.
        /// </summary>
        AuthReportedResponseUnrecognized = 0xFEF3,
        /// <summary>
        /// Only members with a Description attribute give their own exception message; the others
        /// use the native message text.
        /// </summary>
        AuthAuthenticationServerError = 0xFEF4,
        AuthDisallowedBySecurityPolicy = 0xFEF5,
        AuthNoSuitableLogonProtocol = 0xFEF6,
        /// <summary>
        /// Enum.IsDefined accepts only these declared values, so a new native code must be added
        /// here or it becomes Unexpected.
        /// </summary>
        AuthCancelledByUser = 0xFEF7,
        /// <summary>
        /// The tasks intended for the user requires authenticating them, but the authentication flags do not allow that.
        /// </summary>
        [System.ComponentModel.Description("AuthManager needed to log the user on to complete the request but it was prevented by the request AuthenticationFlags property. Set the AllowLogon flag to allow silent logon or set the AllowLogon + Interactive flags to allow logon with user prompts.")]
        AuthLogonNotAllowed = 0xFEF8,
    }
}
