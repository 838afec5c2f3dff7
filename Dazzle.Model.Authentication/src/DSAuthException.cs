/*
 * DSAuthException carries the Auth Manager AuthenticationResult of a failed authentication, and
 * its message is built either from that result or from the inner exception's message.
 */
using System;
using Obrotro.DeliveryServices.Clients.AuthManager;

namespace Dazzle.Model.Authentication
{
    public class DSAuthException : Exception
    {
        public AuthenticationResult  AuthenticationResult { get; private set; }

        public DSAuthException(AuthenticationResult authenticationResult) : base("Authentication result is " + authenticationResult)
        {
            AuthenticationResult = authenticationResult;
        }

        /// <summary>
        /// The message reads innerException.Message, so innerException must not be null.
        /// </summary>
        public DSAuthException(AuthenticationResult authenticationResult,  Exception innerException) : base( "Exception during authentication: " + innerException.Message, innerException)
        {
            AuthenticationResult = authenticationResult;
        }
    }
}
