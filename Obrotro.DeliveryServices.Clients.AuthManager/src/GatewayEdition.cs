/*
 * Gateway editions by native code; GatewayInfo defaults to Enterprise.
 */
namespace Obrotro.DeliveryServices.Clients.AuthManager
{
    public enum GatewayEdition : uint
    {
        Enterprise = 2,
        Advanced = 1,
        Standard = 0
    }
}
