using System.IO;
using System.Net;
using System.Collections.ObjectModel;
using System.Security.Cryptography.X509Certificates;

namespace Obrotro.DeliveryServices.Clients.AuthManager
{
    /// <summary>
    /// A structure containing information about an HTTP response.
    /// </summary>
    public interface IAMHttpResponse
    {
        /// <summary>
        /// Gets the status resulting from the attempt to process the request on the 
        /// service; see the HttpStatusCode enumeration.
        /// </summary>
        System.Net.HttpStatusCode StatusCode { get; }

        /// <summary>
        /// Gets the “reason” associated with this response so that they may be timely reported to the user.
        /// </summary>
        string ReasonPhrase { get; }

        /// <summary>
        /// Gets the standard and proprietary HTTP headers sent by the service for this response.  
        /// This collection is read-only.
        /// </summary>
        ReadOnlyCollection<string> Headers { get; }

        /// <summary>
        /// Get the value(s) for a specic standard HTTP header.
        /// </summary>
        /// <param name="header">the HTTP header to get the value(s) of</param>
        /// <returns></returns>
        ReadOnlyCollection<string> GetHeaderValues(HttpResponseHeader header);

        /// <summary>
        /// Get the value(s) for a specic HTTP header.
        /// </summary>
        /// <param name="headerName">the HTTP header to get the value(s) of</param>
        /// <returns></returns>
        ReadOnlyCollection<string> GetHeaderValues(string headerName);

        // Gets the certificate the server sent in the response of the HTTPS request.
        X509Certificate2 ServerCertificate {get;}

        // Gets the server certificate store of the server sent in the response of the HTTPS request.
        X509Store ServerCertificateStore {get;}

        /// <summary>
        /// Gets a System.IO.Stream instance containing the HTTP response body from the server if applicable.
        /// </summary>
        /// <returns>A stream containing the response body received from the server.</returns>
        Stream GetResponseBodyStream();
    }
}
