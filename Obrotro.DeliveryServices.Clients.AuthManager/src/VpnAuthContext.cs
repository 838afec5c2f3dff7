using System;

using ObrotroAuthManagerSDK;
using Obrotro.DeliveryServices.Clients.AuthManager.SdkInternal;


namespace Obrotro.DeliveryServices.Clients.AuthManager
{
    /// <summary>
    /// Exposes runtime information and functionality to perform VPN authorization operations.
    /// </summary>
    public partial class VpnAuthContext : IDisposable
    {
        /// <summary>
        /// Native VPN authorization context that this object owns.
        /// </summary>
        private unsafe IVpnAuthContext* m_pVpnAuthContext;

        internal unsafe VpnAuthContext(IVpnAuthContext* pVpnAuthContext)
        {
            m_pVpnAuthContext = pVpnAuthContext;
        }

        /// <summary>
        /// Releases the native VPN authorization context once.
        /// </summary>
        private unsafe void Cleanup()
        {
            if (m_pVpnAuthContext != null)
            {
                m_pVpnAuthContext->Release();
                m_pVpnAuthContext = null;
            }
        }

        #region IDisposable Members
        /// <summary>
        /// Releases the native VPN authorization context held by this object.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Releases the native VPN authorization context when disposing.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            // The native context is released only on explicit Dispose, not from a finalizer.
            if (disposing)
            {
                Cleanup();
            }
        }
        #endregion
    }
}
