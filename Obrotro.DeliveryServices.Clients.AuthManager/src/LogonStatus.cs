/*
 * Logon states; Connection.IsLoggedOnToAuthService counts all three LoggedOn values as logged on.
 */
namespace Obrotro.DeliveryServices.Clients.AuthManager
{
    public enum LogonStatus : uint
    {
        LoggedOff = 0,
        LoggedOn = 1,
        LoggedOnRouteUndecided = 2,
        LoggedOnWithoutRoute = 3,
        Unknown = 0xFFFFFFFF
    }
}
