using System;
using Obrotro.DeliveryServices.Clients.AuthManager.SdkInternal;
using ObrotroAuthManagerSDK;


namespace Obrotro.DeliveryServices.Clients.AuthManager
{
    /// <summary>
    /// AuthManagerException is the base exception containing the reasons for AuthManager failures.
    /// </summary>
    public class AuthManagerException : Exception
    {
        /// <summary>
        /// Result and message surfaced to callers; m_Message stays null when a constructor does not
        /// set it.
        /// </summary>
        AuthManagerResult m_Result;
        String m_Message;

        protected AuthManagerException()
        {

        }

        /// <summary>
        /// Negative native codes wrap round through the uint cast, so they never match a member and
        /// become Unexpected.
        /// </summary>
        internal AuthManagerException(int amResult)
        {
            m_Result = ConvertResult((uint)amResult);
        }

        /// <summary>
        /// Exception wrapper class for the AuthManagerException structure of the SDK.
        /// </summary>
        /// <param name="ex">AuthManagerException structure of the native SDK</param>
        internal unsafe AuthManagerException(ObrotroAuthManagerSDK.AuthManagerException* ex)
        {
            // The native result is read as unsigned so it compares with the uint-based
            // AuthManagerResult.
            AuthManagerResult amResult = ConvertResult((uint)ex->result);

            m_Result = amResult;
            // A Description on the result takes priority over the native message text.
            m_Message = ConvertMessage(amResult, ex->message);
        }

        /// <summary>
        ///  Initializes a new instance of the AuthManagerException class with information about the error using AuthManagerStatus
        /// </summary>
        /// <param name="amResult">Failure reasons for AuthManager operation. Exception parameters with signature (int, char*) 
        /// are not exposed as CLS compliant parameters.
        /// </param>
        /// <param name="message">Error message from the AuthManager that provide description on the failures.</param>
        internal unsafe AuthManagerException(int amResult, char* message)
        {
            // Same unsigned conversion as the native-exception constructor, so both paths map
            // codes the same way.
            AuthManagerResult amResultConverted = ConvertResult((uint)amResult);

            m_Result = amResultConverted;
            m_Message = ConvertMessage(amResultConverted, message);
        }

        /// <summary>
        /// Initializes a new instance of the AuthManagerException class with information about the error using AuthManagerStatus
        /// </summary>
        /// <param name="amResult">Failure reasons for AuthManager operation. AuthManagerexceptions are not CLS compliant.</param>
        /// <param name="message">Error message from the AuthManager that provide description on the failures.</param>
        public AuthManagerException(AuthManagerResult amResult, String message)
        {
            m_Result = amResult;
            m_Message = message;
        }

        /// <summary>
        ///  Initializes a new instance of the AuthManagerException class with information about the error using AuthManagerStatus
        /// </summary>
        /// <param name="amResult">Failure reasons for AuthManager operation. AuthManagerexceptions are not CLS compliant.</param>
        public AuthManagerException(AuthManagerResult amResult)
        {
            m_Result = amResult;
        }

        public AuthManagerResult Result
        {
            get
            {
                return m_Result;
            }
        }

        /// <summary>
        /// Returns only the stored message, not the base Exception text, so it is null when no
        /// message was given.
        /// </summary>
        public override string Message
        {
            get
            {
                return m_Message;
            }
        }

        /// <summary>
        /// Unknown native codes map to Unexpected rather than an undeclared enum value.
        /// </summary>
        private AuthManagerResult ConvertResult(uint amResult)
        {
            return EnumEx.ConvertToAuthManagerResult(amResult, AuthManagerResult.Unexpected);
        }

        /// <summary>
        /// Falls back to the native null-terminated message only when the result has no Description
        /// text; message must then be a valid pointer.
        /// </summary>
        private unsafe string ConvertMessage(AuthManagerResult amResult, char* message)
        {
            string authManagerResultDescription = EnumEx.GetEnumDescription(amResult);

            return !String.IsNullOrEmpty(authManagerResultDescription) ?
                authManagerResultDescription : new string(message);
        }
    }
}
