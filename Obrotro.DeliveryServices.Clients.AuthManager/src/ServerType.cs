/*
 * Server kinds; ConvertToServerInfo fills GatewayInfo only for Gateway.
 */
namespace Obrotro.DeliveryServices.Clients.AuthManager
{
    public enum ServerType : uint
    {
        Gateway = 2,
        // StoreFront.
        Storefront = 1,

        Unknown = 0
    }
}
