using ObrotroAuthManagerSDK;


namespace Obrotro.DeliveryServices.Clients.AuthManager.SdkInternal
{
    unsafe partial class AMHttpResponseDataStream : ForwardReadOnlyStream
    {
        ObrotroAuthManagerSDK.IAMHttpResponse* m_pHttpResponse;
        AMHttpRequest m_HttpRequest;
        /// <summary>
        /// Starts false; set once the response body has been read in full.
        /// </summary>
        bool m_Complete;

        internal AMHttpResponseDataStream(ObrotroAuthManagerSDK.IAMHttpResponse* httpResponse, AMHttpRequest httpRequest)
        {
            m_pHttpResponse = httpResponse;
            m_HttpRequest = httpRequest;
            m_Complete = false;
        }
    }
}
