/*
 * Wraps a native HTTP response and caches each value on first access: status, reason phrase,
 * header lines and server certificate are fetched from the native object when first used and then
 * kept. The body is read through AMHttpResponseDataStream and, where the request's
 * AutomaticDecompression and the Content-Encoding header agree, is wrapped in GZip or Deflate
 * streams. The native pointer is owned by the AMHttpRequest held here, so every member stays
 * usable only until that request is disposed.
 */
using System;
using System.IO;
using System.Net;
using System.Text;
using System.Collections.Generic;
using System.Security.Cryptography.X509Certificates;
using System.Collections.ObjectModel;
using System.IO.Compression;
using Obrotro.DeliveryServices.Clients.AuthManager.SdkInternal;
using ObrotroAuthManagerSDK;


namespace Obrotro.DeliveryServices.Clients.AuthManager.SdkInternal
{
    unsafe partial class AMHttpResponse : IAMHttpResponse
    {
        ObrotroAuthManagerSDK.IAMHttpResponse* m_pHttpResponse;
        /// <summary>
        /// Supplies AutomaticDecompression for choosing decompressions, and the disposal check used
        /// by the body stream.
        /// </summary>
        AMHttpRequest m_HttpRequest;

        #region Cached Properties
        /// <summary>
        /// Stays null until first read; ParseHeaders fills it.
        /// </summary>
        ReadOnlyCollection<string> m_Headers = null;
        Stream m_ResponseStream = null;
        string m_ReasonPhrase;
        HttpStatusCode m_StatusCode;
        bool m_HaveReadServerCertificate;
        X509Certificate2 m_ServerCertificate;
        X509Store m_ServerCertificateStore;

        #endregion

        internal AMHttpResponse(ObrotroAuthManagerSDK.IAMHttpResponse* httpResponse, AMHttpRequest httpRequest)
        {
            m_pHttpResponse = httpResponse;
            m_HttpRequest = httpRequest;
            m_ReasonPhrase = null;
            // -1 is not a valid HTTP status, so it marks the status as not yet read.
            m_StatusCode = (HttpStatusCode)(-1);
            m_HaveReadServerCertificate = false;
            m_ServerCertificate = null;
        }

        #region IAMHttpResponse Members
        public HttpStatusCode StatusCode
        {
            get
            {
                if (m_StatusCode == (HttpStatusCode)(-1))
                {
                    // The native code is cast directly, so a code with no HttpStatusCode name
                    // still comes through as its number.
                    m_StatusCode = (HttpStatusCode)m_pHttpResponse->GetStatusCode();
                }
                return m_StatusCode;
            }
        }

        public string ReasonPhrase
        {
            get
            {
                // A null phrase from the native side is not cached, so it is asked for again on
                // the next read.
                if (m_ReasonPhrase == null)
                {
                    m_ReasonPhrase = m_pHttpResponse->GetReasonPhrase();
                }
                return m_ReasonPhrase;
            }
        }

        public ReadOnlyCollection<string> Headers
        {
            get
            {
                ParseHeaders();
                return m_Headers;
            }
        }

        public ReadOnlyCollection<string> GetHeaderValues(HttpResponseHeader header)
        {
            // E.g. ContentEncoding is looked up as "Content-Encoding" and SetCookie as
            // "Set-Cookie".
            return GetHeaderValues(StringEx.HyphenateCamelCaseWords(header.ToString()));
        }

        /// <summary>
        /// The values of every header line of that name, compared without case; empty where there is none.
        /// </summary>
        public ReadOnlyCollection<string> GetHeaderValues(string headerName)
        {
            ParseHeaders();
            List<string> values = new List<string>();
            // Names are trimmed before the comparison, so "content-encoding : gzip" matches
            // "Content-Encoding".
            foreach (string header in m_Headers)
            {
                int colon = header.IndexOf(':');
                if (colon > 0 && String.Equals(header.Substring(0, colon).Trim(), headerName, StringComparison.OrdinalIgnoreCase))
                {
                    values.Add(header.Substring(colon + 1).Trim());
                }
            }
            return values.AsReadOnly();
        }

        public X509Certificate2 ServerCertificate
        {
            get
            {
                ReadServerCertificate();
                return m_ServerCertificate;
            }
        }

        public X509Store ServerCertificateStore
        {
            get
            {
                ReadServerCertificate();
                return m_ServerCertificateStore;
            }
        }

        /// <summary>
        /// The body, decoded as the request's AutomaticDecompression allows; made once.
        /// </summary>
        public Stream GetResponseBodyStream()
        {
            if (m_ResponseStream == null)
            {
                // Calling it again returns the same, possibly partly read, stream rather than
                // reading the body again.
                m_ResponseStream = Decompress(new AMHttpResponseDataStream(m_pHttpResponse, m_HttpRequest));
            }
            return m_ResponseStream;
        }
        #endregion

        /// <summary>
        /// Reads the certificate once; the native side hands none for plain HTTP, and no store.
        /// </summary>
        private void ReadServerCertificate()
        {
            if (!m_HaveReadServerCertificate)
            {
                // With no bytes the certificate stays null; the flag is set either way, so the
                // native side is asked only once.
                byte[] certificate = m_pHttpResponse->GetServerCertificate();
                if (certificate != null)
                {
                    m_ServerCertificate = new X509Certificate2(certificate);
                }
                m_HaveReadServerCertificate = true;
            }
        }

        private void AssignHeadersFromCppResponse()
        {
            // Wraps the header line array from the native response in a read-only collection.
            m_Headers = new ReadOnlyCollection<string>(m_pHttpResponse->GetHeaders());
        }

        private void ParseHeaders()
        {
            if (m_Headers == null)
            {
                AssignHeadersFromCppResponse();
            }
        }

        /// <summary>
        /// Lists decompressions last coding first, the order that undoes them; empty when the request
        /// asked for none or there is no Content-Encoding header.
        /// </summary>
        private List<DecompressionMethods> GetDecompressionsToApply()
        {
            List<DecompressionMethods> decompressionsToApply = new List<DecompressionMethods>();

            // With no decompression requested, the body is passed through unchanged, even if the
            // server encoded it.
            if (m_HttpRequest.AutomaticDecompression == DecompressionMethods.None)
                return decompressionsToApply;

            ReadOnlyCollection<string> contentEncodings = GetHeaderValues("Content-Encoding");

            if (contentEncodings == null || contentEncodings.Count == 0)
                return decompressionsToApply;


            List<string> encodings = new List<string>();

            foreach (string headerValue in contentEncodings)
            {
                if (headerValue == null)
                    continue;

                // One header value may list several codings, e.g. "deflate, gzip" gives two
                // entries; empty pieces are dropped.
                foreach (string encoding in headerValue.Split(','))
                {
                    string trimmedEncoding = encoding.Trim();
                    if (trimmedEncoding != String.Empty)
                        encodings.Add(trimmedEncoding);
                }
            }

            // Codings are listed in the order they were applied, so they are undone from the last.
            encodings.Reverse();

            // Stops at the first coding that is unknown or not requested, since codings applied
            // before it cannot be undone first. E.g. "deflate, gzip" with both requested gives
            // GZip then Deflate, while "gzip, br" gives nothing and the body stays encoded.
            foreach (string encoding in encodings)
            {
                if (String.Equals(encoding, "gzip", StringComparison.InvariantCultureIgnoreCase) &&
                    (m_HttpRequest.AutomaticDecompression & DecompressionMethods.GZip) == DecompressionMethods.GZip)
                {
                    decompressionsToApply.Add(DecompressionMethods.GZip);
                }
                else if (String.Equals(encoding, "deflate", StringComparison.InvariantCultureIgnoreCase) &&
                    (m_HttpRequest.AutomaticDecompression & DecompressionMethods.Deflate) == DecompressionMethods.Deflate)
                {
                    decompressionsToApply.Add(DecompressionMethods.Deflate);
                }
                else
                {
                    break; // don't know of one of these content-encoding types, so the best we can do is to apply the ones above us
                }
            }

            return decompressionsToApply;
        }

        private Stream Decompress(Stream inputStream)
        {
            Stream decompressingStream = inputStream;

            foreach (DecompressionMethods decompression in GetDecompressionsToApply())
            {
                switch (decompression)
                {
                    case DecompressionMethods.GZip:
                        {
                            // Each layer reads from the previous one, so the first decompression
                            // in the list is applied to the raw bytes first. Passing false for
                            // leaveOpen makes disposing the outermost stream dispose the whole
                            // chain down to the data stream.
                            decompressingStream = new GZipStream(decompressingStream, CompressionMode.Decompress, false);
                            break;
                        }
                    case DecompressionMethods.Deflate:
                        {
                            decompressingStream = new DeflateStream(decompressingStream, CompressionMode.Decompress, false);
                            break;
                        }
                    default:
                        {
                            break;
                        }
                }
            }

            return decompressingStream;
        }

        private bool IsAnyDecompressionRequested()
        {
            return m_HttpRequest.AutomaticDecompression != DecompressionMethods.None;
        }

        private bool IsDecompressionRequested(DecompressionMethods method)
        {
            return ((m_HttpRequest.AutomaticDecompression & method) == method);
        }
    }
}
