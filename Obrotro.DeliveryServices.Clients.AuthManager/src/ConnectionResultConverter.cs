/*
 * Maps a native failure code to ConnectionResult for ConnectionException.ReasonForFailure, through
 * a table built once in the static constructor from every enum member.
 */
using System;
using System.Collections.Generic;
using ObrotroAuthManagerSDK;


namespace Obrotro.DeliveryServices.Clients.AuthManager
{
    /// <summary>
    /// This class is used to convert between the native SDK results and their C# wrapper equivalents.
    /// </summary>
    class ConnectionResultConverter
    {
        private static Dictionary<int, ConnectionResult> m_lookupTable;

        static ConnectionResultConverter()
        {
            m_lookupTable = new Dictionary<int, ConnectionResult>();

            foreach (ConnectionResult item in Enum.GetValues(typeof(ConnectionResult)))
            {
                m_lookupTable.Add((int)item, item);

            }
        }

        public static ConnectionResult Convert(int errorCode)
        {
            // A code with no member, e.g. 0xFEF7 from an authentication failure, becomes
            // Unexpected; 0xFFFD maps to NotInitialised.
            ConnectionResult result = ConnectionResult.Unexpected;
            if (m_lookupTable.ContainsKey(errorCode))
            {
                result = m_lookupTable[errorCode];
            }

            return result;
        }

    }
}
