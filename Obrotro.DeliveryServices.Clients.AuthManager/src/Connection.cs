using System;
using System.Runtime.InteropServices;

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

        /// <summary>
        /// Kept referenced while its function pointer is registered with the native connection.
        /// </summary>
        private StatusChangeDelegate m_StatusChangeDelegate;

        internal unsafe Connection(IConnection* pAuthManager)
        {
            m_pAuthManager = pAuthManager;
            m_StatusChangeDelegate = new StatusChangeDelegate(StatusChanged);
            m_pCallBack = IStatusChangeCallback.Create(Marshal.GetFunctionPointerForDelegate(m_StatusChangeDelegate));
            ConnectionManager.ThrowOnFailure(m_pAuthManager->SetStatusCallback(m_pCallBack));
        }

        private void StatusChanged(UInt32 status, int windowHandle)
        {
            UIStatusChangeDelegate handler = OnStatusChanged;
            if (handler != null)
            {
                handler(this, new UIStatusEventArgs(WindowStatusConverter.Convert((int)status), new IntPtr(windowHandle)));
            }
        }

        /// <summary>
        /// Forgets the credentials of every auth service.
        /// </summary>
        public unsafe void ClearAllCredentials()
        {
            ConnectionManager.ThrowOnFailure(m_pAuthManager->ClearAllCredentials());
        }

        /// <summary>
        /// Creates the context of a request to the service at url; Dispose it when finished.
        /// </summary>
        public unsafe RequestContext CreateRequestContext(string url, string displayName, AuthenticationFlags authenticationFlags)
        {
            IRequestContext* pAuthContext;
            ConnectionManager.ThrowOnFailure(m_pAuthManager->CreateRequestContext(url, displayName, (uint)authenticationFlags, out pAuthContext));
            return new RequestContext(pAuthContext);
        }

        /// <summary>
        /// Logs off every auth service.
        /// </summary>
        public unsafe void LogOff()
        {
            ConnectionManager.ThrowOnFailure(m_pAuthManager->LogOff());
        }

        /// <summary>
        /// Logs off the auth service of the URL.
        /// </summary>
        public unsafe void LogOffAuthService(string authTokenServiceUrl)
        {
            ConnectionManager.ThrowOnFailure(m_pAuthManager->LogOffAuthService(authTokenServiceUrl));
        }

        /// <summary>
        /// True when the auth service of the URL is in one of the LoggedOn states.
        /// </summary>
        public unsafe bool IsLoggedOnToAuthService(string authTokenServiceUrl)
        {
            int status;
            ConnectionManager.ThrowOnFailure(m_pAuthManager->GetLogonStatus(authTokenServiceUrl, out status));
            LogonStatus logonStatus = LogonStatusConverter.Convert(status);
            return logonStatus == LogonStatus.LoggedOn || logonStatus == LogonStatus.LoggedOnRouteUndecided || logonStatus == LogonStatus.LoggedOnWithoutRoute;
        }

        /// <summary>
        /// Generates a URL that takes a browser to the service already logged on; outTrampolineUrl
        /// is set only when a URL comes back.
        /// </summary>
        public unsafe AuthenticationResult GenerateTrampolineUrl(string serviceUrl, AuthenticationFlags authenticationFlags, string optionalReferenceUrl, ref string outTrampolineUrl)
        {
            int result;
            string trampolineUrl;
            ConnectionManager.ThrowOnFailure(m_pAuthManager->GenerateTrampolineUrl(serviceUrl, (uint)authenticationFlags, optionalReferenceUrl, out result, out trampolineUrl));
            if (trampolineUrl != null)
            {
                outTrampolineUrl = trampolineUrl;
            }
            return AuthenticationResultConverter.Convert(result);
        }

        /// <summary>
        /// Aborts the calls of this connection that are in flight.
        /// </summary>
        public unsafe void CancelAllCalls()
        {
            ConnectionManager.ThrowOnFailure(m_pAuthManager->CancelAllCalls());
        }

        /// <summary>
        /// Creates an HTTP request to be sent through AuthManager.
        /// </summary>
        public unsafe IAMHttpRequest CreateAMHttpRequest()
        {
            ObrotroAuthManagerSDK.IAMHttpRequest* pHttpRequest;
            ConnectionManager.ThrowOnFailure(m_pAuthManager->CreateAMHttpRequest(out pHttpRequest));
            return new AMHttpRequest(pHttpRequest);
        }

        /// <summary>
        /// Releases the native connection and then the callback, once.
        /// </summary>
        private unsafe void Cleanup()
        {
            if (m_pAuthManager != null)
            {
                m_pAuthManager->Release();
                m_pAuthManager = null;
            }
            if (m_pCallBack != null)
            {
                m_pCallBack->Release();
                m_pCallBack = null;
                m_StatusChangeDelegate = null;
            }
        }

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
            if (serverType == (uint)ServerType.Gateway)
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
