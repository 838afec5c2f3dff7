/*
 * Window states; WindowStatusConverter maps any code except 1 and 2 to Unknown.
 */
namespace Obrotro.DeliveryServices.Clients.AuthManager
{
    public enum WindowStatus : uint
    {
        Unknown = 0xFFFFFFFF,
        Hidden = 2,
        Shown = 1
    }
}
