using ObrotroAuthManagerSDK;


namespace Obrotro.DeliveryServices.Clients.AuthManager
{
    /// <summary>
    /// This exception is thrown when a request to AuthManager fails.
    /// </summary>
    public class AuthenticationException : AuthManagerException
    {
        /// <summary>
        /// Exception wrapper class for the AuthenticationException structure of the SDK.
        /// </summary>
        /// <param name="ex">AuthenticationException structure of the native SDK</param>
        internal unsafe AuthenticationException(ObrotroAuthManagerSDK.AuthenticationException* ex) : base((ObrotroAuthManagerSDK.AuthManagerException*)(ex))
        {            
        }

        /// <summary>
        /// Initializes a new instance of the AuthenticationException class with information about the the AuthManager that threw the exception.
        /// </summary>
        /// <param name="amResult">Failure reasons for AuthManager operation. AuthManagerexceptions are not CLS compliant.</param>
        public AuthenticationException(AuthManagerResult amResult) : base(amResult)
        {
        }
    }
}
