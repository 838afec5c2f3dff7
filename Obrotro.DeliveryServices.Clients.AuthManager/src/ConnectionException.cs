using ObrotroAuthManagerSDK;


namespace Obrotro.DeliveryServices.Clients.AuthManager
{
    /// <summary>
    /// Connection failure carrying both the AuthManagerResult and a ConnectionResult reason.
    /// </summary>
    public class ConnectionException : AuthManagerException
    {
        ConnectionResult m_result;

        private ConnectionException()
        {

        }

        /// <summary>
        ///  Initializes a new instance of the AuthManagerException class with information about the error
        /// </summary>
        /// <param name="error">Failure reasons for the IConnection. ConnectionException errors are not CLS compliant.</param>
        /// <param name="message">Error message from the AuthManager that provide description on the failures.</param>
        public ConnectionException(AuthManagerResult error, string message) : base(error, message)
        {
            // Casts the number across enums unchecked; a value with no matching ConnectionResult
            // member stays an unnamed value.
            m_result = (ConnectionResult)error;
        }

        /// <summary>
        /// Initializes a new instance of the AuthManagerException class with information about the error
        /// </summary>
        /// <param name="error">Failure reasons for the IConnection. ConnectionException errors are not CLS compliant.</param>
        public ConnectionException(AuthManagerResult error) : base(error)
        {
            m_result = (ConnectionResult) error;
        }


        /// <summary>
        /// Initializes a new instance of the AuthManagerException class with information about the error
        /// </summary>
        /// <param name="error">Failure reasons for the IConnection. ConnectionException errors are not CLS compliant.</param>
        public ConnectionException(ConnectionResult error) : base((AuthManagerResult)error)
        {
            // Base Result gets the same numeric value reinterpreted as AuthManagerResult.
            m_result = error;
        }

        // used internally because we don't want the property on the IConnection interface.
        internal ConnectionException(int errorCode) : base(errorCode)
        {
            // Unlike the casting constructors, this one maps unknown codes to Unexpected.
            m_result = ConnectionResultConverter.Convert(errorCode);
        }

        /// <summary>
        /// Returns the reason for connection failure.
        /// </summary>
        public ConnectionResult ReasonForFailure
        {
            get
            {
                return m_result;
            }
        }
    }
}
