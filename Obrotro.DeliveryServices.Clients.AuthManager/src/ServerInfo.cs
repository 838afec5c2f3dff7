namespace Obrotro.DeliveryServices.Clients.AuthManager
{
    /// <summary>
    /// Encapsulates information about a server determined by the contacted URL.
    /// At this time, two types of servers are returned by the GetServerInfo method: StoreFront and Gateway.
    /// </summary>
    public class ServerInfo
    {
        /// <summary>
        /// Gets or sets the type of server.  See the ServerType enumeration.
        /// </summary>
        public ServerType ServerType;

        /// <summary>
        /// Gets or sets information about a gateway service; only set when 
        /// the value of the ServerType member is set to ServerType.Gateway; null otherwise.
        /// </summary>
        public GatewayInfo GatewayInfo;

        /// <summary>
        /// A new ServerInfo is Unknown with a null GatewayInfo until filled.
        /// </summary>
        public ServerInfo()
        {
            ServerType = ServerType.Unknown;
        }
    }
}
