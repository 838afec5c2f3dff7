/*
 * Maps a native logon status code to LogonStatus through a table built once from every enum
 * member. A code with no member, e.g. 7, becomes Unknown, which Connection.IsLoggedOnToAuthService
 * then treats as not logged on.
 */
using System;
using System.Collections.Generic;
using ObrotroAuthManagerSDK;


namespace Obrotro.DeliveryServices.Clients.AuthManager
{
    class LogonStatusConverter
    {
        private static Dictionary<int, LogonStatus> m_lookupTable;

        static LogonStatusConverter()
        {
            m_lookupTable = new Dictionary<int, LogonStatus>();
            foreach (LogonStatus item in Enum.GetValues(typeof(LogonStatus)))
            {
                m_lookupTable.Add((int)item, item);
            }


        }

        public static LogonStatus Convert(int code)
        {
            LogonStatus status = LogonStatus.Unknown;
            if (m_lookupTable.ContainsKey(code))
            {
                status = m_lookupTable[code];

            }

            return status;
        }

    }
}
