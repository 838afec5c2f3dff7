namespace Obrotro.DeliveryServices.Clients.AuthManager
{
    /// <summary>
    /// Values are cast straight from the native authentication method, so they must stay
    /// numerically aligned.
    /// </summary>
    public enum GatewayAuthType : uint
    {
        Domain = 2,
        RSA = 0,
        None = 1,
        // proxy/ gateway handling SAML authentication.
        GatewayKnows = 5,
        // Secure Messaging Server.
        SMS = 4,
        /// <summary>
        /// Value 3 is one combined type, not Domain with RSA flags; this enum is not a flags type.
        /// </summary>
        DomainAndRSA = 3
    }
}
