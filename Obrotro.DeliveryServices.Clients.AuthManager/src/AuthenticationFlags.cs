using System;


namespace Obrotro.DeliveryServices.Clients.AuthManager
{
    /// <summary>
    /// Flags that control the handling of authentication operations. Represents the logon operations
    /// that can be performed by the user.
    /// </summary>
    [FlagsAttribute]
    public enum AuthenticationFlags : uint
    {

        /// <summary>
        /// This flag indicates that the silent SSO should not be performed.
        /// </summary>
        PnaSSOnUserPassword = 0x8,


        /// <summary>
        /// Indicates the AuthManager is allowed to log the user onto the VPN or Storefront gateway for this request.
        /// </summary>
        AllowLogon = 2,


        /// <summary>
        /// Indicates that the AuthManager is allowed to take user interaction for this request.
        /// </summary>
        Interactive = 1,


        /// <summary>
        /// Indicates that no Authentication type is selected.
        /// </summary>
        None = 0
    }


}
