/*
 * Wraps a native HTTP request. The settable properties only store values on the managed side, and
 * GetResponse passes them all to one native Send call, then wraps the returned native response in
 * an AMHttpResponse that keeps a reference back to this request. The request owns both native
 * pointers, and ReleaseNative frees them together, so a response and its body stream can only be
 * used until the request is disposed. ConvertException turns a failing native code into the
 * matching exception type and is shared with the body stream's reads.
 */
using System;
using System.Net;
using System.Collections.Generic;
using Obrotro.DeliveryServices.Clients.AuthManager.SdkInternal;
using ObrotroAuthManagerSDK;


namespace Obrotro.DeliveryServices.Clients.AuthManager.SdkInternal
{
    unsafe partial class AMHttpRequest : IAMHttpRequest
    {
        private ObrotroAuthManagerSDK.IAMHttpRequest* m_pHttpRequest;
        /// <summary>
        /// Set by GetResponse and released here, not by AMHttpResponse, which only borrows it.
        /// </summary>
        private ObrotroAuthManagerSDK.IAMHttpResponse* m_pHttpResponse;
        private DecompressionMethods m_AutomaticDecompression;
        private string m_Method;
        private Uri m_Uri;
        private Uri m_ReferenceUri;
        private string m_UserAgentSuffix;
        private AuthenticationFlags m_AuthenticationFlags;
        private TimeSpan m_Timeout;
        /// <summary>
        /// Holds raw "Name: value" lines; Headers hands out this same list, so any edits callers
        /// make are sent too.
        /// </summary>
        private List<string> m_Headers;
        private byte[] m_Body;

        internal AMHttpRequest(ObrotroAuthManagerSDK.IAMHttpRequest* pHttpRequest)
        {
            m_pHttpRequest = pHttpRequest;
            m_pHttpResponse = null;
            m_Headers = new List<string>();
            // A new request defaults to GET with a 100 second timeout until the caller changes
            // them.
            Method = "GET";
            Timeout = DefaultTimeout;
        }

        /// <summary>
        /// Timeout of a new request.
        /// </summary>
        internal static readonly TimeSpan DefaultTimeout = TimeSpan.FromSeconds(100);

        internal bool IsDisposed()
        {
            // A null request pointer means ReleaseNative has run; AMHttpResponseDataStream checks
            // this before every read.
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
        public virtual List<string> Headers
        {
            get
            {
                return m_Headers;
            }
        }

        /// <summary>
        /// Adds the header named by the enumeration, e.g. ContentType as Content-Type.
        /// </summary>
        public virtual void AddHeader(HttpRequestHeader name, string value)
        {
            // The enum name is hyphenated at each lower-to-upper case change, e.g. ContentType
            // becomes "Content-Type" and UserAgent becomes "User-Agent".
            AddHeader(StringEx.HyphenateCamelCaseWords(name.ToString()), value);
        }

        /// <summary>
        /// Adds the header as a "Name: value" line.
        /// </summary>
        public virtual void AddHeader(string name, string value)
        {
            // No check or merge is done, so adding the same name twice sends two lines.
            m_Headers.Add(name + ": " + value);
        }

        /// <summary>
        /// Sends the request through AuthManager and returns its response.
        /// </summary>
        public virtual IAMHttpResponse GetResponse()
        {
            // Works on a copy so that the Accept-Encoding line added on each call never
            // accumulates in m_Headers over repeated sends.
            List<string> headers = new List<string>(m_Headers);
            if (AutomaticDecompression != DecompressionMethods.None)
            {
                // E.g. GZip | Deflate sends "Accept-Encoding: gzip, deflate".
                headers.Add("Accept-Encoding: " + GetAutomaticDecompressionEncodingsString());
            }

            ObrotroAuthManagerSDK.IAMHttpResponse* pHttpResponse;
            ObrotroAuthManagerSDK.AuthManagerException* pException;
            // Uri must be set first, since its AbsoluteUri is read unconditionally. A null
            // ReferenceUri is sent as null, and the timeout goes as whole milliseconds, so the 100
            // second default is sent as 100000.
            int result = m_pHttpRequest->Send(Method, Uri.AbsoluteUri, ReferenceUri == null ? null : ReferenceUri.AbsoluteUri, UserAgentSuffix,
                (uint)AuthenticationFlags, (int)Timeout.TotalMilliseconds, headers.ToArray(), Body, out pHttpResponse, out pException);
            if (result != 0)
            {
                // The native exception is released inside ConvertException and is not touched here
                // afterwards.
                throw ConvertException(result, pException);
            }

            // Kept so that ReleaseNative frees the response together with the request.
            m_pHttpResponse = pHttpResponse;
            return new AMHttpResponse(m_pHttpResponse, this);
        }
        #endregion

        /// <summary>
        /// Makes the exception of a native failure, by the range of its result, and releases the native one.
        /// </summary>
        internal static Exception ConvertException(int result, ObrotroAuthManagerSDK.AuthManagerException* pException)
        {
            try
            {
                // The code is tested in this order. 0xFE7E alone gives HttpsTrustException with
                // the native trust flags, and it must be checked before the wider HTTP range that
                // contains it. E.g. 0xFE7C gives HttpException, 0xFEF7 gives
                // AuthenticationException, and 0xFFF9 falls through to AuthManagerException.
                AuthManagerResult amResult = (AuthManagerResult)(uint)result;
                if (amResult == AuthManagerResult.HttpServerCertificateNotTrusted)
                {
                    return new HttpsTrustException(amResult, ((ObrotroAuthManagerSDK.HttpException*)pException)->trustFailureFlags);
                }
                // Inclusive range 0xFE7A to 0xFE7F.
                if (amResult >= AuthManagerResult.HttpMissingServerCertificate && amResult <= AuthManagerResult.HttpRequestFailed)
                {
                    return new HttpException((ObrotroAuthManagerSDK.HttpException*)pException);
                }
                // Inclusive range 0xFEEA to 0xFEFF.
                if (amResult >= AuthManagerResult.AuthBackgroundLogonNotAllowed && amResult <= AuthManagerResult.AuthNone)
                {
                    return new AuthenticationException((ObrotroAuthManagerSDK.AuthenticationException*)pException);
                }
                return new AuthManagerException(pException);
            }
            finally
            {
                // Runs after the wrapper has read the native result and message, and also when
                // building the wrapper throws.
                pException->Release();
            }
        }

        /// <summary>
        /// Releases the native response and request, and sets both pointers null.
        /// </summary>
        private void ReleaseNative()
        {
            // The response is freed before its request, and each pointer is nulled, so a second
            // call does nothing.
            if (m_pHttpResponse != null)
            {
                m_pHttpResponse->Release();
                m_pHttpResponse = null;
            }
            if (m_pHttpRequest != null)
            {
                m_pHttpRequest->Release();
                m_pHttpRequest = null;
            }
        }


        private string GetAutomaticDecompressionEncodingsString()
        {
            List<string> encodings = new List<string>();

            // GZip is listed before Deflate, and other flags add nothing, so Deflate alone gives
            // "deflate".
            if ((AutomaticDecompression & DecompressionMethods.GZip) == DecompressionMethods.GZip)
                encodings.Add("gzip");

            if ((AutomaticDecompression & DecompressionMethods.Deflate) == DecompressionMethods.Deflate)
                encodings.Add("deflate");

            return String.Join(", ", encodings.ToArray()); // as opposed to System.String.Concat().
        }

        #region IDisposable Members
        /// <summary>
        /// Releases the native request.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            // Both branches free the native pointers, so the outcome does not depend on disposing.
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
            GC.SuppressFinalize(this);
        }
        #endregion
    }
}
