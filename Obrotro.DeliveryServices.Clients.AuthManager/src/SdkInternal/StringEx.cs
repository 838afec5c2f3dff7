using System.Text;


namespace Obrotro.DeliveryServices.Clients.AuthManager.SdkInternal
{
    /// <summary>
    /// String helpers used inside the SDK.
    /// </summary>
    class StringEx
    {
        /// <summary>
        /// Hyphenates the words with camel case.
        /// </summary>
        /// <example>"ZipCode" becomes "Zip-Code"</example>
        /// <param name="str">The STR.</param>
        internal static string HyphenateCamelCaseWords(string str)
        {
            var sb = new StringBuilder(str);

            // Length is read again on each pass, so an inserted hyphen is included; after the
            // insert, sb[i] is '-' and is not upper case, so the loop cannot repeat.
            for (var i = 0; i < sb.Length; i++)
            {
                // Only a lower-to-upper change splits, so "HTTPHeader" stays whole and "ZipCode"
                // becomes "Zip-Code".
                if (i > 0 && char.IsUpper(sb[i]) && char.IsLower(sb[i - 1]))
                {
                    sb.Insert(i, "-");
                }
            }

            return sb.ToString();
        }
    }
}
