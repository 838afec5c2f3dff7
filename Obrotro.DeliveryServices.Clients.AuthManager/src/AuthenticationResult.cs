namespace Obrotro.DeliveryServices.Clients.AuthManager
{
    /// <summary>
    /// Represents the resultant code of an AuthManager operation. Used by the VPN authorization methods.
    /// </summary>
    public enum AuthenticationResult : uint
    {
        /// <summary>
        /// The vpn authorization process did not complete so no result has yet been determined, or any vpn authorization attempt was not successful.
        /// </summary>
        None = 0,

        /// <summary>
        /// One of the services being dealt with is not supported (e.g. failed policy check).
        /// </summary>
        UnsupportedGateway = 14,

        /// <summary>
        /// The gateway's response included a one-time-password session cookie that is not valid.  This may
        /// indicate that the gateway was configured to use the AuthManager's support for deferred logon and not the AuthManager didn't properly provide the needed info.
        /// </summary>
        BackgroundLogonNotAllowed = 21,

        /// <summary>
        /// Gate had no licences to issue.
        /// </summary>
        OutOfLicenses = 0x11,
        /// <summary>
        /// Gateway could not make the session instance (e.g. policy issue/network issue).
        /// </summary>
        VpnNotPossible = 0x10,
        /// <summary>
        /// A specified URL doesn't have SESSION FARM headers for an operation of vpn authorization that required it, or the user was denied access explicitly for the operation via policies etc.
        /// </summary>
        AccessDenied = 0xF,

        /// <summary>
        ///  Access successful - a different Gateway did all the work and is delegating to this one (delegated gateways are always AuthenticationResult::None).
        /// </summary>
        AccessSucceeded = 0xD,
        /// <summary>
        /// The AuthManager response ended up in an unrecognised type.
        /// </summary>
        ReportedResponseUnrecognized = 0xC,

        /// <summary>
        /// The authentication service failed.
        /// </summary>
        AuthenticationServerError = 0xB,
        /// <summary>
        /// The policy on the server says so.
        /// </summary>
        DisallowedBySecurityPolicy = 0xA,
        /// <summary>
        /// Asked to do an operation not supported yet (e.g. persisting FA session cookies obtained without logon).
        /// </summary>
        NoSuitableLogonProtocol = 9,
        /// <summary>
        /// We couldn't authenticate because the user cancelled the operation's requirement for user actions (e.g. form fill in etc).
        /// </summary>
        CancelledByUser = 8,
        /// <summary>
        /// If you aren't allowing interaction but don't tell AuthManager how to obtain the data needed to successfully logon.
        /// </summary>
        LogonNotAllowed = 7,
        /// <summary>
        /// If you've said you are NOT going to permit user interaction and the AuthManager has no way of proceeding without it, you'll see this.
        /// </summary>
        InteractionNotAllowed = 6,
        /// <summary>
        /// Server certificate error caused the failure of any operation e.g. the Storefront has SSL certificates that are not recognised by AuthManager 
        /// as matching/valid -> login failures with AuthenticationResult.CertificateError.
        /// </summary>
        CertificateError = 5,
        /// <summary>
        /// Network Error would require AuthManager to abort an ongoing operation as any network activity could not be completed successfully
        /// e.g. couldn't resolve the server's url to an actual server, connection failed.
        /// </summary>
        NetworkError = 4,
        /// <summary>
        /// Response could not be processed because it did not follow known protocol(s).
        /// </summary>
        ProtocolError = 3,
        /// <summary>
        /// AuthManager itself had a problem and didn't catch all system/implementation errors that did.
        /// </summary>
        SystemError = 2,
        /// <summary>
        /// The agency itself still reports to be working normally and instructs application to move forward as planned.
        /// </summary>
        Continue = 1,
        /// <summary>
        /// If 'Unknown' is returned, something really bad happened (unexpected response) and the agency doesn't know how to handle the response it 
        /// has, issue a new one.
        /// </summary>
        Unknown = 0xFFFFFFFF
    }
}
