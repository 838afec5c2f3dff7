namespace Obrotro.DeliveryServices.Clients.AuthManager
{
    /// <summary>
    /// Contains information about a gateway service.
    /// </summary>
    /// <seealso cref="Connection"/>
    /// <seealso cref="ServerType"/>
    public class GatewayInfo
    {
        /// <summary>
        /// Gets or sets the URL leading to the gateway's logon page.
        /// </summary>
        public string LogonPointUrl;

        /// <summary>
        /// Gets or sets the friendly name of the gateway service. This is the friendly name
        /// by which the gateway service administrator registered the gateway service.
        /// 
        /// The friendly name can be any string with all remote client connections specifying how the user should log on to the gateway service.
        /// The friendly name is a characteristic of the gateway, therefore will not be included in the ServerInfo object, but the GatewayInfo object.
        /// </summary>
        public string FriendlyName;

        /// <summary>
        /// Gets or sets the edition of the gateway service, defaults to Enterprise if not set.
        /// </summary>
        public GatewayEdition Edition = GatewayEdition.Enterprise;

        /// <summary>
        /// Gets or sets the authentication type.
        /// </summary>
        public GatewayAuthType AuthenticationType = GatewayAuthType.None;
    }
}
