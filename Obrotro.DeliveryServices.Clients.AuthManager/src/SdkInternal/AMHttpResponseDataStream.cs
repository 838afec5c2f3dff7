/*
 * Forward-only stream over the native response body, filled by ReadBody calls in the caller's
 * chunk sizes. It is the innermost layer under any decompression streams that AMHttpResponse adds.
 */
using ObrotroAuthManagerSDK;


namespace Obrotro.DeliveryServices.Clients.AuthManager.SdkInternal
{
    unsafe partial class AMHttpResponseDataStream : ForwardReadOnlyStream
    {
        ObrotroAuthManagerSDK.IAMHttpResponse* m_pHttpResponse;
        AMHttpRequest m_HttpRequest;
        bool m_Complete;

        internal AMHttpResponseDataStream(ObrotroAuthManagerSDK.IAMHttpResponse* httpResponse, AMHttpRequest httpRequest)
        {
            m_pHttpResponse = httpResponse;
            m_HttpRequest = httpRequest;
            m_Complete = false;
        }

        /// <summary>
        /// Reads the next chunk of the native body; 0 once it has ended.
        /// </summary>
        public override int Read(byte[] buffer, int offset, int count)
        {
            // Disposing the request frees the native response this stream points at, so reads
            // after that throw instead.
            if (m_HttpRequest.IsDisposed())
            {
                throw new System.ObjectDisposedException(GetType().Name);
            }
            if (m_Complete)
            {
                return 0;
            }

            int bytesRead;
            ObrotroAuthManagerSDK.AuthManagerException* pException;
            int result = m_pHttpResponse->ReadBody(buffer, offset, count, out bytesRead, out pException);
            if (result != 0)
            {
                // Native failures become the same exception types as in GetResponse.
                throw AMHttpRequest.ConvertException(result, pException);
            }
            // Once a read returns zero bytes, later calls skip the native side entirely.
            m_Complete = bytesRead == 0;
            return bytesRead;
        }
    }
}
