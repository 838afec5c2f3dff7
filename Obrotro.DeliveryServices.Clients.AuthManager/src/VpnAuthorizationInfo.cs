namespace Obrotro.DeliveryServices.Clients.AuthManager
{
    /// <summary>
    /// Encapsulates information used when authorizing a VPN. It contains the authentication result,
    /// the authorization value and the session logon point URL.
    /// </summary>
    public class VpnAuthorizationInfo
    {
        /// <summary>
        /// Public fields that the VPN authorization methods fill in.
        /// </summary>
        public AuthenticationResult m_AuthenticationResult;
        public string m_Authorization;
        public string m_SessionLogonPointUrl;

        public VpnAuthorizationInfo()
        {
            // Starts as None, meaning no authorization result yet.
            m_AuthenticationResult = AuthenticationResult.None;
        }
    }
}
