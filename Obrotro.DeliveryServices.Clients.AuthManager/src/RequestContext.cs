using System;

using ObrotroAuthManagerSDK;
using Obrotro.DeliveryServices.Clients.AuthManager;
using Obrotro.DeliveryServices.Clients.AuthManager.SdkInternal;

namespace Obrotro.DeliveryServices.Clients.AuthManager
{
    /// <summary>
    /// Represents a request to be performed by AuthManager. The RequestContext object encapsulates the data needed to access and authorize resources
    /// on a service, such as a storefront or gateway. 
    /// Deallocate using Dispose() when finished.
    /// </summary>
    /// <remarks>This object maintains a reference to the IConnection that contains it.</remarks>
    public partial class RequestContext : IAuthRequestContext
    {
        /// <summary>
        /// Native request context held by this wrapper until Cleanup releases it.
        /// </summary>
        unsafe IRequestContext* m_pAuthContext;

        internal unsafe RequestContext(IRequestContext* pAuthContext)
        {
            m_pAuthContext = pAuthContext;
        }

        /// <summary>
        /// Releases the native request context once.
        /// </summary>
        private unsafe void Cleanup()
        {
            if (m_pAuthContext != null)
            {
                m_pAuthContext->Release();
                m_pAuthContext = null;
            }
        }

        #region IDisposable Members
        /// <summary>
        /// Releases the native request context when disposing.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            // Only explicit Dispose releases the native context; this class has no finalizer path
            // that calls Cleanup.
            if (disposing)
            {
                Cleanup();
            }
        }

        /// <summary>
        /// Releases the native request context held by this object.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            // Stops a finalizer in a subclass from running after the native context is released.
            GC.SuppressFinalize(this);
        }
        #endregion
    }
}
