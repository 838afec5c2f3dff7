using System;

namespace Obrotro.DeliveryServices.Clients.AuthManager
{
    /// <summary>
    /// Flags may be combined, e.g. 0x30 means both CertificateDateInvalid and
    /// CertificateCommonNameInvalid. Test for a reason with a bitwise AND, not equality. The top
    /// bit, 0x80000000, is the internal channel error and fits only because the base type is uint.
    /// Values come from native trust failure bits, so changing one breaks the mapping.
    /// </summary>
    [FlagsAttribute]
    public enum HttpsTrustFailureReasons : uint
    {
        /// <summary>
        /// An internal error occurred in the secure channel.
        /// </summary>
        InternalSecurityChannelError = 0x80000000,

        /// <summary>
        /// The certificate is not valid for the requested usage.
        /// </summary>
        CertificateWrongUsage = 0x40,

        /// <summary>
        /// The SSL certificate has expired.
        /// </summary>
        CertificateDateInvalid = 0x20,

        /// <summary>
        /// The SSL certificate has an invalid subject such as a domain mismatch for the site.
        /// </summary>
        CertificateCommonNameInvalid = 0x10,

        /// <summary>
        /// A certificate chain processed, but terminated in a root certificate which is not trusted 
        /// by the HTTP client.
        /// </summary>
        InvalidCertificateAuthority = 0x8,

        /// <summary>
        /// A trust provider certificate has been revoked.
        /// </summary>
        CertificateRevoked = 0x4,

        /// <summary>
        /// A trust provider has failed to trust the subject certificate.
        /// </summary>
        InvalidCertificate = 0x2,

        /// <summary>
        /// Revocation checking couldn't retrieve information regarding the underlying causes the SSL certificate has been 
        /// reported invalid; unable to confirm the server's identity beyond doubt.
        /// </summary>
        CertificateRevocationCheckingFailed = 0x1
    }
}
