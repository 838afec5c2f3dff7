using System;

using ObrotroAuthManagerSDK;


namespace Obrotro.DeliveryServices.Clients.AuthManager
{

    /// <summary>
    /// HttpException contains information
    /// about any fault in processing an HTTP request or response.
    /// </summary>
    public class HttpException : AuthManagerException
    {
        /// <summary>
        /// Exception wrapper class for the HttpException structure of the SDK.
        /// </summary>
        /// <param name="ex">HttpException structure of the native SDK</param>
        internal unsafe HttpException(ObrotroAuthManagerSDK.HttpException* ex) : base((ObrotroAuthManagerSDK.AuthManagerException*)(ex))
        {
        }

        /// <summary>
        /// Initializes a new instance of the HttpException class with information about the AuthManager that threw the exception.
        /// </summary>
        /// <param name="amResult">Failure reasons for AuthManager operation. AuthManagerexceptions are not CLS compliant.</param>
        public HttpException(AuthManagerResult amResult) : base(amResult)
        {
        }
    }
}
