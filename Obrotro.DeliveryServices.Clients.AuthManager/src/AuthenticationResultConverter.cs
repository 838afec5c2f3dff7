/*
 * Maps native authentication result codes to AuthenticationResult through a table built once from
 * every enum member. Connection.GenerateTrampolineUrl uses it on the code that comes back from the
 * native call.
 */
using System;
using System.Collections.Generic;
using ObrotroAuthManagerSDK;


namespace Obrotro.DeliveryServices.Clients.AuthManager
{
    /// <summary>
    /// Converts the native SDK AuthenticationResult to the equivalent C# enumeration.
    /// </summary>
    class AuthenticationResultConverter
    {
        private static Dictionary<int, AuthenticationResult> m_lookupTable;

        static AuthenticationResultConverter()
        {
            m_lookupTable = new Dictionary<int, AuthenticationResult>();

            foreach (AuthenticationResult item in Enum.GetValues(typeof(AuthenticationResult)))
            {
                m_lookupTable.Add((int)item, item);
            }
        }

        public static AuthenticationResult Convert(int code)
        {
            AuthenticationResult result = AuthenticationResult.Unknown;
            // A code with no member, e.g. 22, falls back to Unknown rather than being cast to an
            // undefined value; 14 maps to UnsupportedGateway.
            if (m_lookupTable.ContainsKey(code))
            {
                result = m_lookupTable[code];
            }

            return result;
        }

    }
}
