/*
 * Maps the native window status code from Connection's status callback to WindowStatus: 1 is
 * Shown, 2 is Hidden, and any other code, including -1, is Unknown.
 */
using System;
using ObrotroAuthManagerSDK;


namespace Obrotro.DeliveryServices.Clients.AuthManager
{
    class WindowStatusConverter
    {
        public static WindowStatus Convert(int status)
        {
            WindowStatus windowStatus = WindowStatus.Unknown;

            if (status == (int)WindowStatus.Shown)
            {
                windowStatus = WindowStatus.Shown;
            }
            else if (status == (int)WindowStatus.Hidden)
            {
                windowStatus = WindowStatus.Hidden;
            }

            return windowStatus;
        }
    }
}
