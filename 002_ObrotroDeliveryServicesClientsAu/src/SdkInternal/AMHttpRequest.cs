using System;
using System.Net;
using System.Collections.Generic;
using Obrotro.DeliveryServices.Clients.AuthManager.SdkInternal;
using ObrotroAuthManagerSDK;


namespace Obrotro.DeliveryServices.Clients.AuthManager.SdkInternal
{
    unsafe partial class AMHttpRequest : IAMHttpRequest
    {
        /// <summary>
        /// Native request handle; a null pointer marks the wrapper as disposed, see IsDisposed.
        /// </summary>
        private ObrotroAuthManagerSDK.IAMHttpRequest* m_pHttpRequest;
        /// <summary>
        /// Starts as a null pointer and holds no response until one is assigned.
        /// </summary>
        private ObrotroAuthManagerSDK.IAMHttpResponse* m_pHttpResponse;
        private DecompressionMethods m_AutomaticDecompression;
        private string m_Method;
        private Uri m_Uri;
        private Uri m_ReferenceUri;
        private string m_UserAgentSuffix;
        private AuthenticationFlags m_AuthenticationFlags;
        private TimeSpan m_Timeout;
        private List<string> m_Headers;
        private byte[] m_Body;

        internal AMHttpRequest(ObrotroAuthManagerSDK.IAMHttpRequest* pHttpRequest)
        {
            m_pHttpRequest = pHttpRequest;
            m_pHttpResponse = (ObrotroAuthManagerSDK.IAMHttpResponse*)0;
            m_Headers = new List<string>();
            // Requests default to GET so a caller that only sets Uri still gets a valid method.
            Method = "GET";
            // DefaultTimeout is applied at construction; a later Timeout assignment replaces it.
            Timeout = DefaultTimeout;
        }

        /// <summary>
        /// Disposal is detected only by the native request pointer being null.
        /// </summary>
        internal bool IsDisposed()
        {
            return m_pHttpRequest == null;
        }

        #region IAMHttpRequest Members
        public virtual string Method
        {
            get
            {
                return m_Method;
            }
            set
            {
                m_Method = value;
            }
        }

        public virtual Uri Uri
        {
            get
            {
                return m_Uri;
            }
            set
            {
                m_Uri = value;
            }
        }

        public virtual Uri ReferenceUri
        {
            get
            {
                return m_ReferenceUri;
            }
            set
            {
                m_ReferenceUri = value;
            }
        }

        public virtual string UserAgentSuffix
        {
            get
            {
                return m_UserAgentSuffix;
            }
            set
            {
                m_UserAgentSuffix = value;
            }
        }

        public virtual AuthenticationFlags AuthenticationFlags
        {
            get
            {
                return m_AuthenticationFlags;
            }
            set
            {
                m_AuthenticationFlags = value;
            }
        }

        public virtual TimeSpan Timeout
        {
            get
            {
                return m_Timeout;
            }
            set
            {
                m_Timeout = value;
            }
        }


        public virtual DecompressionMethods AutomaticDecompression
        {
            get
            {
                return m_AutomaticDecompression;
            }
            set
            {
                m_AutomaticDecompression = value;
            }
        }

        public virtual byte[] Body
        {
            get 
            {
                return m_Body;
            }
            set
            {
                m_Body = value;
            }
        }
        #endregion


        /// <summary>
        /// Builds an Accept-Encoding style list from the decompression flags, e.g. GZip | Deflate
        /// gives "gzip, deflate" and None gives an empty string.
        /// </summary>
        private string GetAutomaticDecompressionEncodingsString()
        {
            List<string> encodings = new List<string>();

            if ((AutomaticDecompression & DecompressionMethods.GZip) == DecompressionMethods.GZip)
                encodings.Add("gzip");

            if ((AutomaticDecompression & DecompressionMethods.Deflate) == DecompressionMethods.Deflate)
                encodings.Add("deflate");

            // Join puts the separator only between entries, so one flag gives "gzip" with no
            // trailing comma.
            return String.Join(", ", encodings.ToArray()); // as opposed to System.String.Concat().
        }

        #region IDisposable Members
        /// <summary>
        /// Releases the native request.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            // Both branches release the native request, so the finalizer path frees it as well as
            // explicit Dispose.
            if (disposing)
            {
                ReleaseNative();
            }
            else
            {
                ReleaseNative();
            }
        }

        private void Cleanup()
        {
            ReleaseNative();
        }

        /// <summary>
        /// Releases the native request held by this object.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            // The native request is already released, so finalization would repeat the work.
            GC.SuppressFinalize(this);
        }
        #endregion
    }
}
