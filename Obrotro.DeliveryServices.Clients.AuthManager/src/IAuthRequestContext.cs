using System;

namespace Obrotro.DeliveryServices.Clients.AuthManager
{
    /// <summary>
    /// A request context created by a connection; Dispose releases it.
    /// </summary>
    public interface IAuthRequestContext : IDisposable
    {
    }
}
