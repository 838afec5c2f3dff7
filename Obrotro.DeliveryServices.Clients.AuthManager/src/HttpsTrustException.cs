using System;
using ObrotroAuthManagerSDK;


namespace Obrotro.DeliveryServices.Clients.AuthManager
{
    /// <summary>
    /// This exception is thrown when a request performed has a trust failure. More information about
    /// the reasons for failures are availabe in this exception class.
    /// </summary>
    public class HttpsTrustException : HttpException
    {
        /// <summary>
        /// Holds the trust failure flags, possibly several combined.
        /// </summary>
        private HttpsTrustFailureReasons m_Reasons;

        /// <summary>
        /// Initializes an instance of the Exception with the specified reasons for failure.
        /// </summary>
        /// <param name="amResult">Error status the exception needs to be initialised with.</param>
        /// <param name="trustFailureFlags">Reason for the trust failure.</param>
        public HttpsTrustException(AuthManagerResult amResult, System.UInt32 trustFailureFlags)
            : base(amResult)
        {
            // Cast unchecked, so bits that match no named flag are kept in Reasons.
            m_Reasons = (HttpsTrustFailureReasons)trustFailureFlags;
        }

        /// <summary>
        /// Reasons for the failure to validate SSL certificate.
        /// </summary>
        /// <value>Returns a flag enum of reasons for trust failure</value>
        public HttpsTrustFailureReasons Reasons
        {
            get { return this.m_Reasons; }
        }
    }
}
