using System;

using ObrotroAuthManagerSDK;
using Obrotro.DeliveryServices.Clients.AuthManager.SdkInternal;

namespace Obrotro.DeliveryServices.Clients.AuthManager
{
    /// <summary>
    /// Represents the (bi-directional) communication between the client and the service.
    /// </summary>
    public partial class Connection : IDisposable
    {
        /// <summary>
        /// Event raised when the server or gateway service informs the client of UI state changes.
        /// </summary>
        public event UIStatusChangeDelegate OnStatusChanged;

        /// <summary>
        /// Native connection and status callback; Cleanup releases them.
        /// </summary>
        private unsafe IConnection* m_pAuthManager;
        private unsafe IStatusChangeCallback* m_pCallBack;

        // converts the ServerInfo from the AMServerInfo (native SDK) to the C# type.
        private unsafe ServerInfo ConvertToServerInfo(AMServerInfo* serverInfo)
        {
            GatewayInfo gatewayInfo;

            ServerInfo serverInfoCopy = new ServerInfo();

            // Cast with no range check, so an unlisted native type stays an unnamed ServerType
            // value.
            uint serverType = (uint)serverInfo->serverType;
            serverInfoCopy.ServerType = (ServerType)serverType;
            // Gateway details are copied only for gateways; for other types GatewayInfo stays
            // null.
            if (Convert.ToUInt32(ServerType.Gateway).Equals(serverType))
            {
                gatewayInfo = new GatewayInfo();
                serverInfoCopy.GatewayInfo = gatewayInfo;

                // Strings are copied into managed memory so they outlive the native structure.
                gatewayInfo.FriendlyName = new string(serverInfo->gatewayInfo.pszGwFriendlyName.ToCharArray());

                gatewayInfo.LogonPointUrl = new string(serverInfo->logonPointUrl.ToCharArray());

                // Auth type and edition are cast unchecked; unknown native values pass through as
                // unnamed members.
                gatewayInfo.AuthenticationType = (GatewayAuthType)serverInfo->gatewayInfo.authenticationMethod;
                gatewayInfo.Edition = (GatewayEdition)serverInfo->gatewayInfo.edition;
            }

            return serverInfoCopy;
        }

        #region IDisposable Members

        /// <summary>
        /// Releases the native connection when disposing.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
            {
                // Only explicit Dispose releases the native connection and callback.
                Cleanup();
            }
        }

        /// <summary>
        /// Releases the native connection held by this object.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        #endregion
    }
}

/// <summary>
/// Native status callback signature; the handle comes as an int and the status as an unsigned code.
/// </summary>
internal delegate void StatusChangeDelegate(UInt32 statusChanged, int windowHandle);
