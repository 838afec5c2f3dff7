using System;

using ObrotroAuthManagerSDK;

namespace Obrotro.DeliveryServices.Clients.AuthManager
{
    /// <summary>
    /// Specifies an HTTP request method.
    /// </summary>
    ///
    public interface IAMHttpRequest : IDisposable
    {
        /// <summary>
        /// Gets or sets the HTTP header Method to use for the HTTP request, e.g. GET or POST.
        /// </summary>
        string Method { get; set; }

        /// <summary>
        /// Gets or sets the URI of the service on which to perform the AuthManager request.
        /// </summary>
        Uri Uri { get; set; }

        /// <summary>
        /// Gets or sets the URI of the service that[referred] us (this HTTP Request) to this resource. Useful for Referrer HTTP headers if necessary.
        /// </summary>
        Uri ReferenceUri { get; set; }

        /// <summary>
        /// Gets or sets the UserAgentSuffix of the HTTP request.
        /// </summary>
        string UserAgentSuffix { get; set; }

        /// <summary>
        /// Gets or sets the AuthManager authentication flags for this request.
        /// </summary>
        AuthenticationFlags AuthenticationFlags { get; set; }

        /// <summary>
        /// Gets or sets the a timeout value for this request.
        /// </summary>
        TimeSpan Timeout { get; set; }

        /// <summary>
        /// A flag enumerations that specifies what decompression to apply to the response.
        /// </summary>
        System.Net.DecompressionMethods AutomaticDecompression { get; set; }

        /// <summary>
        /// Additional header values to send to the service for this request.
        /// This list may be edited by the consumer before the request is performed.
        /// Remember to use common sense about the data being sent and received!  Do 
        /// not allow internal system data to be leaked through client-accessible (i.e. 
        /// user priveleges) headers.
        /// </summary>
        System.Collections.Generic.List<string> Headers { get; }

        /// <summary>
        ///  Adds a header to the Http Request using the HttpRequestHeader enum.
        /// </summary>
        /// <param name="name">the HTTP header name to send</param>
        /// <param name="value">the value to assign to the HTTP header</param>
        void AddHeader(System.Net.HttpRequestHeader name, string value);

        /// <summary>
        /// Adds a header to the Http Request using the string.
        /// </summary>
        /// <param name="name">the HTTP header name to send</param>
        /// <param name="value">the value to assign to the HTTP header</param>
        void AddHeader(string name, string value);

        /// <summary>
        /// Gets or sets the body of the HTTP request.
        /// </summary>
        byte[] Body { get; set; }

        /// <summary>
        /// Gets the response to this request.
        /// </summary>
        IAMHttpResponse GetResponse();
    }
}
